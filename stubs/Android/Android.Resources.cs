// Stand-in for Android's resource table and layout inflater (aapt's compiled resources, android.view.LayoutInflater):
// the values come from the app's Resources folder (copied beside the app assembly), the ids from the app's
// generated designer class, so the numbers match the ones the code was compiled with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Content.Res
{
	public partial class Resources
	{
		/// <summary>
		/// Load fills the shared Resources from the designer's int fields and the values XML, then
		/// installs LayoutXml as the inflater's loader, which turns layout files into views by
		/// reflection.
		/// </summary>
		static readonly Dictionary<string, string> designerTypes = new Dictionary<string, string>
		{
			{ "Animation", "anim" }, { "Boolean", "bool" }, { "Color", "color" }, { "Dimension", "dimen" },
			{ "Drawable", "drawable" }, { "Id", "id" }, { "Layout", "layout" }, { "String", "string" },
		};

		/// <summary>The app's resources, which every context shares.</summary>
		public static Resources App { get; } = new Resources();

		/// <summary>The resource folder the values and layouts are read from.</summary>
		public string Directory { get; private set; }
		readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		readonly Dictionary<int, string> names = new Dictionary<int, string>();

		/// <summary>The id of a resource ("id", "name"), or 0.</summary>
		public int GetIdentifier(string name, string type) => ids.TryGetValue(type + "/" + name.Replace('.', '_'), out var id) ? id : 0;
		/// <summary>The name of a resource id ("name" without its type), or null.</summary>
		public string GetResourceEntryName(int id) => names.TryGetValue(id, out var n) ? n.Substring(n.IndexOf('/') + 1) : null;

		/// <summary>Reads the ids from the app's designer class and the values from its Resources folder.</summary>
		public void Load(Type designer, string directory)
		{
			Directory = directory;
			foreach (var nested in designer.GetNestedTypes())
				if (designerTypes.TryGetValue(nested.Name, out var type))
					foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
					{
						var id = (int)f.GetValue(null);
						ids[type + "/" + f.Name] = id;
						names[id] = type + "/" + f.Name;
					}
			var values = Path.Combine(directory, "values");
			var raw = new List<(string Type, string Name, string Value)>();
			if (System.IO.Directory.Exists(values))
				foreach (var file in System.IO.Directory.GetFiles(values, "*.xml"))
					foreach (var e in XDocument.Load(file).Root.Elements())
					{
						var name = (string)e.Attribute("name");
						var type = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
						if (name != null && type != null)
							raw.Add((type == "dimension" ? "dimen" : type, name, e.Value));
					}
			foreach (var (type, name, value) in raw)
			{
				var id = GetIdentifier(name, type);
				if (id == 0)
					continue;
				var v = Resolve(value, raw);
				switch (type)
				{
					case "string": Strings[id] = Unescape(v); break;
					case "bool": Booleans[id] = v.Trim() == "true"; break;
					case "dimen": Dimensions[id] = ToPixels(v); break;
					case "color":
						// Colours in the #RGB and #ARGB forms, which Android resources allow, fail
						// ParseColor here and are dropped with no entry.
						try { Colors[id] = Android.Graphics.Color.ParseColor(v.Trim()); }
						catch (ArgumentException) { }
						break;
				}
			}
			LayoutInflater.LayoutLoader = (inflater, resource, root) => new LayoutXml(this, inflater).Inflate(resource, root);
		}

		/// <summary>A drawable by id: a &lt;shape&gt; file is a GradientDrawable of its solid colour, any other one is known by its id.</summary>
		Android.Graphics.Drawables.Drawable LoadDrawable(int id)
		{
			var name = GetResourceEntryName(id);
			var file = name == null || Directory == null ? null
				: System.IO.Directory.GetDirectories(Directory, "drawable*").Select(d => Path.Combine(d, name + ".xml")).FirstOrDefault(File.Exists);
			var root = file == null ? null : XDocument.Load(file).Root;
			if (root?.Name.LocalName != "shape")
				return new Android.Graphics.Drawables.ResourceDrawable(id);
			var shape = new Android.Graphics.Drawables.GradientDrawable();
			// Only a solid #hex colour is read from a shape; corners, strokes, gradients and a
			// solid colour given as a reference are ignored, where Android draws them all.
			var color = (string)root.Element("solid")?.Attribute(XName.Get("color", "http://schemas.android.com/apk/res/android"));
			if (color != null && color.StartsWith("#"))
				shape.SetColor(Android.Graphics.Color.ParseColor(color));
			return shape;
		}

		/// <summary>Follows @type/name references to their values.</summary>
		static string Resolve(string value, List<(string Type, string Name, string Value)> raw)
		{
			for (int depth = 0; depth < 10 && value.StartsWith("@") && value.Contains('/'); depth++)
			{
				var type = value.Substring(1, value.IndexOf('/') - 1);
				var name = value.Substring(value.IndexOf('/') + 1);
				var found = raw.FirstOrDefault(r => r.Type == type && r.Name == name);
				if (found.Name == null)
					break;
				value = found.Value;
			}
			return value;
		}

		static string Unescape(string s)
		{
			s = s.Trim();
			if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"')
				s = s.Substring(1, s.Length - 2);
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					sb.Append(s[i] == 'n' ? '\n' : s[i] == 't' ? '\t' : s[i]);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		/// <summary>"16dp", "14sp", "3px" as pixels on this screen.</summary>
		internal float ToPixels(string value)
		{
			value = value.Trim();
			var unit = new string(value.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
			float.TryParse(value.Substring(0, value.Length - unit.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out var number);
			// The units pt, in and mm, which Android converts, come back unscaled, and sp uses
			// Density rather than a font-scaled density.
			return unit == "dp" || unit == "dip" || unit == "sp" ? number * DisplayMetrics.Density : number;
		}
	}
}

namespace Android.Views
{
	/// <summary>The attributes of a layout element, handed to views made from XML.</summary>
	public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		internal XmlAttributeSet(XElement element) { Element = element; }
		public XElement Element { get; }
		public string GetAttributeValue(string ns, string name) => (string)Element.Attribute(XName.Get(name, ns ?? ""));
	}

	/// <summary>Builds a view tree from a layout file: views by tag, ids, texts, visibility and the fragments it names.</summary>
	sealed class LayoutXml
	{
		const string AndroidNs = "http://schemas.android.com/apk/res/android";
		const string AppNs = "http://schemas.android.com/apk/res-auto";
		static Dictionary<string, Type> types;
		static readonly string[] frameworkNamespaces = { "Android.Widget", "Android.Views", "Android.Webkit" };

		readonly Android.Content.Res.Resources res;
		readonly Context context;
		readonly AndroidX.Fragment.App.Fragment owner;

		public LayoutXml(Android.Content.Res.Resources res, LayoutInflater inflater) { this.res = res; context = inflater.Context; owner = inflater.Fragment; }

		public View Inflate(int resource, ViewGroup root)
		{
			var name = res.GetResourceEntryName(resource) ?? throw new Android.Content.Res.Resources.NotFoundException(resource);
			var file = Path.Combine(res.Directory, "layout", name + ".xml");
			if (!File.Exists(file))
				file = System.IO.Directory.GetDirectories(res.Directory, "layout*").Select(d => Path.Combine(d, name + ".xml")).FirstOrDefault(File.Exists)
					?? throw new Android.Content.Res.Resources.NotFoundException(resource);
			var element = XDocument.Load(file).Root;
			if (element.Name.LocalName == "merge")
			{
				foreach (var child in element.Elements())
					root.AddView(Create(child, root));
				return root;
			}
			return Create(element, root);
		}

		string Attr(XElement e, string name) => (string)e.Attribute(XName.Get(name, AndroidNs));

		string Text(string value)
		{
			if (value != null && value.StartsWith("@string/"))
			{
				var id = res.GetIdentifier(value.Substring(8), "string");
				return res.Strings.TryGetValue(id, out var s) ? s : value;
			}
			return value;
		}

		int Id(string value)
		{
			if (value == null || !value.Contains("id/"))
				return -1;
			var id = res.GetIdentifier(value.Substring(value.IndexOf('/') + 1), "id");
			return id == 0 ? -1 : id;
		}

		View Create(XElement e, ViewGroup parent)
		{
			var tag = e.Name.LocalName;
			View view;
			if (tag == "include")
			{
				var layout = (string)e.Attribute("layout");
				view = Inflate(res.GetIdentifier(layout.Substring(layout.IndexOf('/') + 1), "layout"), parent);
				// Only the include's id is carried over; Android also applies the include's
				// layout_width, layout_height and visibility.
				if (Id(Attr(e, "id")) != -1)
					view.Id = Id(Attr(e, "id"));
				return view;
			}
			if (tag == "fragment" || Attr(e, "name") != null && tag.EndsWith("FragmentContainerView"))
				return CreateFragment(e);
			if (tag == "view")
				tag = (string)e.Attribute("class");
			var type = Resolve(tag, e.HasElements);
			view = Construct(type, e);
			Apply(view, e, parent);
			if (view is ViewGroup group)
				foreach (var child in e.Elements().Where(c => c.Name.LocalName != "requestFocus"))
					group.AddView(Create(child, group));
			return view;
		}

		View CreateFragment(XElement e)
		{
			var activity = context as AndroidX.Fragment.App.FragmentActivity
				?? throw new InvalidOperationException("A <fragment> needs a FragmentActivity to inflate.");
			var type = Resolve(Attr(e, "name") ?? Attr(e, "class"), false);
			var fragment = (AndroidX.Fragment.App.Fragment)Activator.CreateInstance(type);
			var id = Id(Attr(e, "id"));
			var manager = owner != null ? owner.ChildFragmentManager : activity.SupportFragmentManager;
			var view = manager.AddFromLayout(fragment, id, Attr(e, "tag")) ?? new FrameLayout(context);
			if (view.Id == -1)
				view.Id = id;
			return view;
		}

		static Type Resolve(string name, bool container)
		{
			if (types == null)
			{
				var all = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] list;
					try { list = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException ex) { list = ex.Types.Where(t => t != null).ToArray(); }
					foreach (var t in list.Where(t => t.FullName != null && !t.IsAbstract))
						all[t.FullName.Replace('+', '.')] = t;
				}
				types = all;
			}
			if (types.TryGetValue(name, out var type))
				return type;
			var simple = name.Substring(name.LastIndexOf('.') + 1);
			if (simple.StartsWith("AppCompat"))
				simple = simple.Substring(9);
			if (simple.EndsWith("Compat"))
				simple = simple.Substring(0, simple.Length - 6);
			foreach (var ns in frameworkNamespaces)
				if (types.TryGetValue(ns + "." + simple, out type))
					return type;
			// a library view the stand-in does not declare: the framework view its name ends with
			foreach (var known in new[] { "EditText", "TextView", "ImageView", "ImageButton", "Button", "ScrollView", "RadioButton", "CheckBox", "Switch" })
				if (simple.EndsWith(known))
					return types["Android.Widget." + known];
			// An unknown tag falls back to a plain FrameLayout or View, where Android's inflater
			// throws.
			return container ? typeof(FrameLayout) : typeof(View);
		}

		View Construct(Type type, XElement e)
		{
			var attrs = new XmlAttributeSet(e);
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			if (ctor != null)
				return (View)ctor.Invoke(new object[] { context, attrs });
			ctor = type.GetConstructor(new[] { typeof(Context) });
			if (ctor != null)
				return (View)ctor.Invoke(new object[] { context });
			if (type == typeof(Spinner))
				return new Spinner(context, Attr(e, "spinnerMode") == "dialog" ? SpinnerMode.Dialog : SpinnerMode.Dropdown);
			ctor = type.GetConstructors().First(c => c.GetParameters().FirstOrDefault()?.ParameterType == typeof(Context));
			return (View)ctor.Invoke(ctor.GetParameters().Select((p, i) => i == 0 ? context : p.ParameterType == typeof(IAttributeSet) ? attrs
				: p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
		}

		/// <summary>
		/// A missing width or height becomes wrap_content, where Android throws, and pixel sizes
		/// are truncated instead of rounded as Android does: 15dp at density 1.5 is 22.5, giving 22
		/// here and 23 there.
		/// </summary>
		int Size(string value) => value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
			: value == null || value == "wrap_content" ? ViewGroup.LayoutParams.WrapContent : (int)res.ToPixels(value);

		void Apply(View view, XElement e, ViewGroup parent)
		{
			int width = Size(Attr(e, "layout_width")), height = Size(Attr(e, "layout_height"));
			view.LayoutParameters = parent is LinearLayout ? new LinearLayout.LayoutParams(width, height)
				: parent is RelativeLayout ? new RelativeLayout.LayoutParams(width, height)
				: new ViewGroup.MarginLayoutParams(width, height);
			view.Id = Id(Attr(e, "id"));
			var visibility = Attr(e, "visibility");
			if (visibility != null)
				view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (Attr(e, "enabled") == "false")
				view.Enabled = false;
			if (Attr(e, "tag") != null)
				view.Tag = Attr(e, "tag");
			var background = Attr(e, "background");
			if (background != null && background.StartsWith("#"))
				view.SetBackgroundColor(Android.Graphics.Color.ParseColor(background.Length == 4 ? "#" + string.Concat(background.Skip(1).Select(c => new string(c, 2))) : background));
			else if (background != null && background.StartsWith("@drawable/"))
				view.SetBackgroundResource(res.GetIdentifier(background.Substring(10), "drawable"));
			if (view is TextView text)
			{
				if (Attr(e, "text") != null)
					text.Text = Text(Attr(e, "text"));
				if (Attr(e, "hint") != null)
					text.Hint = Text(Attr(e, "hint"));
				var input = Attr(e, "inputType") ?? "";
				if (input.Contains("Password"))
					text.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
				else if (input.StartsWith("number"))
					text.InputType = Android.Text.InputTypes.ClassNumber | (input.Contains("Decimal") ? Android.Text.InputTypes.NumberFlagDecimal : 0);
				else if (input == "phone")
					text.InputType = Android.Text.InputTypes.ClassPhone;
			}
			if (view is CompoundButton button && Attr(e, "checked") == "true")
				button.Checked = true;
			if (view is LinearLayout linear && !(view is RadioGroup))
				linear.Orientation = Attr(e, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
			if (view is RadioGroup radios && Attr(e, "orientation") == "horizontal")
				radios.Orientation = Orientation.Horizontal;
			var src = Attr(e, "src") ?? (string)e.Attribute(XName.Get("srcCompat", AppNs));
			if (view is ImageView image && src != null && src.StartsWith("@drawable/"))
				image.SetImageResource(res.GetIdentifier(src.Substring(10), "drawable"));
		}
	}
}
