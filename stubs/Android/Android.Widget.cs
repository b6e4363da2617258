// Stand-in for the Android widget toolkit (Mono.Android: Android.Widget). Widgets keep their state (text, checked,
// adapter, selection, layout rules) in fields and raise their listeners as C# events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ToastLength { Short = 0, Long = 1 }

	public enum SpinnerMode { Dialog = 0, Dropdown = 1 }

	public enum LayoutRules
	{
		LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
		AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15
	}

	public class Toast : Java.Lang.Object
	{
		/// <summary>Every toast shown, in order; the host reads them.</summary>
		public static readonly List<Toast> Shown = new List<Toast>();

		Toast(Context context, string text, ToastLength duration) { Context = context; Text = text; Duration = duration; }
		public Context Context { get; }
		public string Text { get; }
		public ToastLength Duration { get; }
		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
		public void Show() { lock (Shown) Shown.Add(this); }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class AbsoluteLayout : ViewGroup
	{
		public AbsoluteLayout(Context context) : base(context) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Orientation Orientation { get; set; }
		public float WeightSum { get; set; }
		public GravityFlags Gravity { get; private set; }
		public void SetGravity(GravityFlags gravity) { Gravity = gravity; }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public GravityFlags Gravity { get; set; }
			public float Weight { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public new class LayoutParams : MarginLayoutParams
		{
			/// <summary>The rules by verb; the anchor view id, or -1 (true) for rules without an anchor.</summary>
			public readonly Dictionary<LayoutRules, int> Rules = new Dictionary<LayoutRules, int>();
			public LayoutParams(int width, int height) : base(width, height) { }
			public void AddRule(LayoutRules verb) { Rules[verb] = -1; }
			public void AddRule(LayoutRules verb, int subject) { Rules[verb] = subject; }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context) : base(context) { }
	}

	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public string Text
		{
			get { return text; }
			set
			{
				var old = text;
				text = value ?? "";
				foreach (var filter in Filters)
					if (filter is InputFilterAllCaps)
						text = text.ToUpperInvariant();
					else if (filter is InputFilterLengthFilter length && text.Length > length.Max)
						text = text.Substring(0, length.Max);
				// This stub reports the whole text as replaced, from 0, and has no
				// BeforeTextChanged; AfterTextChanged gets a null Editable, unlike Android, which
				// passes the editable text.
				TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
				AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(null));
			}
		}

		public string Hint { get; set; }
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public Color HintTextColor { get; private set; } = Color.Gray;
		public float TextSize { get; set; }
		public Typeface Typeface { get; set; }
		public TypefaceStyle TypefaceStyle { get; private set; }
		public GravityFlags Gravity { get; set; }
		public ImeAction ImeOptions { get; set; }
		public InputTypes InputType { get; set; } = InputTypes.ClassText;
		public PaintFlags PaintFlags { get; set; }
		public TextUtils.TruncateAt Ellipsize { get; set; }
		public bool AllCaps { get; private set; }
		public bool IncludeFontPadding { get; private set; } = true;
		public bool SingleLine { get; private set; }
		public int Lines { get; private set; }
		public int MinLines { get; private set; }
		public int MaxLines { get; private set; } = int.MaxValue;
		public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

		public void SetTextColor(Color color) { CurrentTextColor = color; }
		public void SetHintTextColor(Color color) { HintTextColor = color; }
		/// <summary>
		/// The unit is ignored in this stub, so TextSize keeps the raw number, whereas Android
		/// converts it to pixels (14 sp at density 2.75 reads back as 38.5).
		/// </summary>
		public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
		public void SetAllCaps(bool allCaps) { AllCaps = allCaps; }
		public void SetIncludeFontPadding(bool includePad) { IncludeFontPadding = includePad; }
		public void SetSingleLine(bool singleLine) { SingleLine = singleLine; }
		public void SetLines(int lines) { Lines = lines; MinLines = lines; MaxLines = lines; }
		public void SetMinLines(int minLines) { MinLines = minLines; }
		public void SetMaxLines(int maxLines) { MaxLines = maxLines; }
		public void SetHeight(int pixels) { Height = pixels; }
		public void SetRawInputType(InputTypes type) { InputType = type; }
		public void SetFilters(IInputFilter[] filters) { Filters = filters ?? new IInputFilter[0]; }

		/// <summary>Runs the IME action on the view, as the keyboard's action key does; true when a listener handled it.</summary>
		public bool OnEditorAction(ImeAction actionCode)
		{
			// With no listener this stub does nothing, where Android runs the default action, such
			// as moving the focus on Next or closing the keyboard on Done.
			if (EditorAction == null)
				return false;
			var args = new EditorActionEventArgs(true, actionCode, null);
			EditorAction(this, args);
			return args.Handled;
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public int SelectionStart { get; private set; }
		public void SetSelection(int index)
		{
			if (index < 0 || index > Text.Length)
				throw new Java.Lang.IndexOutOfBoundsException("setSelection " + index + " out of bounds");
			SelectionStart = index;
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
	}

	public interface ICheckable : IJavaObject
	{
		bool Checked { get; set; }
		void Toggle();
	}

	public abstract class CompoundButton : Button, ICheckable
	{
		bool isChecked;
		/// <summary>
		/// The toggle is added as a Click handler in this stub, so HasOnClickListeners is true for
		/// every compound button, unlike Android, where toggling is built into performClick.
		/// </summary>
		protected CompoundButton(Context context) : base(context) { Click += (s, e) => Toggle(); }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public ColorStateList ButtonTintList { get; set; }

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				(Parent as RadioGroup)?.OnChildChecked(this, value);
			}
		}

		public virtual void Toggle() { Checked = !Checked; }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		/// <summary>A checked radio button stays checked when tapped again.</summary>
		public override void Toggle()
		{
			if (!Checked)
				Checked = true;
		}
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

		public int CheckedRadioButtonId { get; private set; } = -1;

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		/// <summary>A radio button added without an id gets a generated one, as on a device.</summary>
		public override void AddView(View child, int index)
		{
			if (child is RadioButton && child.Id == -1)
				child.Id = GenerateViewId();
			base.AddView(child, index);
		}

		/// <summary>
		/// In this stub an id with no matching RadioButton clears the checked id, where Android
		/// keeps it, and Check(-1) leaves the checked button checked, where Android unchecks it.
		/// </summary>
		public void Check(int id)
		{
			var button = id == -1 ? null : FindViewById(id) as RadioButton;
			if (button != null)
				button.Checked = true;
			else
				SetChecked(-1);
		}

		internal void OnChildChecked(CompoundButton button, bool isChecked)
		{
			if (!isChecked)
				return;
			for (int i = 0; i < ChildCount; i++)
				if (GetChildAt(i) is RadioButton other && other != button)
					other.Checked = false;
			SetChecked(button.Id);
		}

		void SetChecked(int id)
		{
			if (CheckedRadioButtonId == id)
				return;
			CheckedRadioButtonId = id;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
		}

		public new class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
			public int CheckedId { get; }
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		public Drawable Drawable { get; private set; }
		public ScaleType ImageScaleType { get; private set; }
		public bool AdjustViewBounds { get; private set; }

		public void SetImageResource(int resId) { Drawable = resId == 0 ? null : new ResourceDrawable(resId); }
		public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
		public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(Resources, bm); }
		public void SetScaleType(ScaleType scaleType) { ImageScaleType = scaleType; }
		public void SetAdjustViewBounds(bool adjustViewBounds) { AdjustViewBounds = adjustViewBounds; }

		public sealed class ScaleType : Java.Lang.Object
		{
			readonly string name;
			ScaleType(string name) { this.name = name; }
			public override string ToString() => name;
			public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
			public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
			public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
			public static ScaleType FitEnd { get; } = new ScaleType("FIT_END");
			public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
	}

	public class DatePicker : FrameLayout
	{
		public DatePicker(Context context) : base(context) { }

		/// <summary>The picked date; Java months are 0-based in <see cref="UpdateDate"/>.</summary>
		public DateTime DateTime { get; private set; } = DateTime.Today;
		public long MinDate { get; set; }
		public long MaxDate { get; set; }

		public void UpdateDate(int year, int month, int dayOfMonth) { DateTime = new DateTime(year, month + 1, dayOfMonth); }
	}

	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter { }

	public interface ISpinnerAdapter : IAdapter { }

	public interface IFilterable : IJavaObject { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		/// <summary>Raised by NotifyDataSetChanged, so the list showing the adapter rebinds its rows.</summary>
		public event EventHandler DataSetChanged;

		protected BaseAdapter() { }
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
	}

	public class ArrayAdapter : BaseAdapter, IFilterable
	{
		protected readonly Context context;
		protected readonly int resource;
		protected readonly System.Collections.IList objects;

		public ArrayAdapter(Context context, int resource, System.Collections.IList objects) { this.context = context; this.resource = resource; this.objects = objects; }

		public int DropDownViewResource { get; private set; }
		public void SetDropDownViewResource(int resource) { DropDownViewResource = resource; }

		public override int Count => objects.Count;
		public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(objects[position]);
		public override long GetItemId(int position) => position;

		/// <summary>Inflates the row layout and sets its text (the row itself, or its first TextView) to the item.</summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
			var text = view as TextView ?? FirstTextView(view);
			if (text != null)
				text.Text = objects[position]?.ToString();
			return view;
		}

		static TextView FirstTextView(View view)
		{
			if (view is TextView t)
				return t;
			if (view is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					if (FirstTextView(g.GetChildAt(i)) is TextView found)
						return found;
			return null;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, (System.Collections.IList)(objects as System.Collections.IList ?? new List<T>(objects))) { }
	}

	public interface IExpandableListAdapter : IJavaObject
	{
		int GroupCount { get; }
		int GetChildrenCount(int groupPosition);
		Java.Lang.Object GetGroup(int groupPosition);
		Java.Lang.Object GetChild(int groupPosition, int childPosition);
		long GetGroupId(int groupPosition);
		long GetChildId(int groupPosition, int childPosition);
		bool HasStableIds { get; }
		View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		bool IsChildSelectable(int groupPosition, int childPosition);
	}

	public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
	{
		public event EventHandler DataSetChanged;
		public abstract int GroupCount { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract bool HasStableIds { get; }
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);
		public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context) : base(context) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		public IOnItemSelectedListener OnItemSelectedListener { get; set; }
		public int SelectedItemPosition { get; protected set; } = -1;
		protected abstract IAdapter RawAdapter { get; }

		/// <summary>
		/// This stub calls the listener at once, with a null view, on every call, even when the
		/// position does not change; Android calls it later and only when the selection changes.
		/// </summary>
		public virtual void SetSelection(int position)
		{
			SelectedItemPosition = position;
			if (position >= 0)
				OnItemSelectedListener?.OnItemSelected(this, null, position, RawAdapter?.GetItemId(position) ?? position);
			else
				OnItemSelectedListener?.OnNothingSelected(this);
		}

		/// <summary>Taps the item at a position, as a finger on its row does.</summary>
		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		public bool PerformItemLongClick(View view, int position, long id)
		{
			if (ItemLongClick == null)
				return false;
			var args = new ItemLongClickEventArgs(true, this, view, position, id);
			ItemLongClick(this, args);
			return args.Handled;
		}

		public interface IOnItemSelectedListener : IJavaObject
		{
			void OnItemSelected(AdapterView parent, View view, int position, long id);
			void OnNothingSelected(AdapterView parent);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		T adapter;
		protected AdapterView(Context context) : base(context) { }
		protected override IAdapter RawAdapter => Adapter;

		/// <summary>Setting or notifying the adapter makes a row view per item (the list shows them all).</summary>
		public virtual T Adapter
		{
			get { return adapter; }
			set
			{
				if (adapter is BaseAdapter old)
					old.DataSetChanged -= OnDataSetChanged;
				adapter = value;
				if (value is BaseAdapter now)
					now.DataSetChanged += OnDataSetChanged;
				BindRows();
			}
		}

		void OnDataSetChanged(object sender, EventArgs e) => BindRows();

		/// <summary>
		/// Every row is built at once and convertView is always null here, so no views are
		/// recycled, whereas Android makes only the visible rows and reuses them.
		/// </summary>
		void BindRows()
		{
			RemoveAllViews();
			for (int i = 0; adapter != null && i < adapter.Count; i++)
			{
				var row = adapter.GetView(i, null, this);
				if (row == null)
					continue;
				(row.Parent as ViewGroup)?.RemoveView(row);
				AddView(row);
			}
		}
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context context) : base(context) { }
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
	}

	public class ExpandableListView : ListView
	{
		readonly HashSet<int> expanded = new HashSet<int>();
		public ExpandableListView(Context context) : base(context) { }

		public IExpandableListAdapter ExpandableListAdapter { get; private set; }
		public event EventHandler<GroupClickEventArgs> GroupClick;

		public void SetAdapter(IExpandableListAdapter adapter)
		{
			if (ExpandableListAdapter is BaseExpandableListAdapter old)
				old.DataSetChanged -= OnGroupsChanged;
			ExpandableListAdapter = adapter;
			if (adapter is BaseExpandableListAdapter now)
				now.DataSetChanged += OnGroupsChanged;
			expanded.Clear();
			BindGroups();
		}

		public bool ExpandGroup(int groupPos) => Rebind(expanded.Add(groupPos));
		public bool CollapseGroup(int groupPos) => Rebind(expanded.Remove(groupPos));
		bool Rebind(bool changed)
		{
			if (changed)
				BindGroups();
			return changed;
		}

		void OnGroupsChanged(object sender, EventArgs e) => BindGroups();

		/// <summary>The row views: each group, followed by its children when it is expanded; the tag says which is which.</summary>
		public readonly List<(int Group, int Child)> RowPositions = new List<(int, int)>();

		bool binding, bindAgain;

		/// <summary>A group expanded while the rows are being bound (from GetGroupView) binds them again once this pass ends.</summary>
		void BindGroups()
		{
			if (binding)
			{
				bindAgain = true;
				return;
			}
			binding = true;
			try
			{
				do
				{
					bindAgain = false;
					RemoveAllViews();
					RowPositions.Clear();
					var a = ExpandableListAdapter;
					for (int g = 0; a != null && g < a.GroupCount; g++)
					{
						AddRow(a.GetGroupView(g, expanded.Contains(g), null, this), g, -1);
						if (expanded.Contains(g))
							for (int c = 0, n = a.GetChildrenCount(g); c < n; c++)
								AddRow(a.GetChildView(g, c, c == n - 1, null, this), g, c);
					}
				} while (bindAgain);
			}
			finally
			{
				binding = false;
			}
		}

		void AddRow(View row, int group, int child)
		{
			if (row == null)
				return;
			(row.Parent as ViewGroup)?.RemoveView(row);
			AddView(row);
			RowPositions.Add((group, child));
		}
		public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

		/// <summary>Taps a group header: its listeners decide, else the group expands or collapses.</summary>
		public bool PerformGroupClick(View view, int groupPosition)
		{
			if (GroupClick != null)
			{
				var args = new GroupClickEventArgs(true, this, view, groupPosition, ExpandableListAdapter?.GetGroupId(groupPosition) ?? groupPosition);
				GroupClick(this, args);
				if (args.Handled)
					return true;
			}
			if (!CollapseGroup(groupPosition))
				ExpandGroup(groupPosition);
			return false;
		}

		public class GroupClickEventArgs : EventArgs
		{
			public GroupClickEventArgs(bool handled, ExpandableListView parent, View clickedView, int groupPosition, long id) { Handled = handled; Parent = parent; ClickedView = clickedView; GroupPosition = groupPosition; Id = id; }
			public bool Handled { get; set; }
			public ExpandableListView Parent { get; }
			public View ClickedView { get; }
			public int GroupPosition { get; }
			public long Id { get; }
		}
	}

	public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner(Context context) : base(context) { }
		public override ISpinnerAdapter Adapter
		{
			get { return base.Adapter; }
			set
			{
				base.Adapter = value;
				SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
				// the spinner reports its first selection once it is laid out
				if (SelectedItemPosition == 0)
					Android.OS.Looper.MainLooper?.Post(() =>
					{
						if (Adapter == value && SelectedItemPosition == 0)
							OnItemSelectedListener?.OnItemSelected(this, GetChildAt(0), 0, value.GetItemId(0));
					});
			}
		}
	}

	public class Spinner : AbsSpinner
	{
		public Spinner(Context context, SpinnerMode mode) : base(context) { Mode = mode; }
		public SpinnerMode Mode { get; }
	}
}

namespace Java.Lang
{
	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException(string message) : base(message) { }
	}
}
