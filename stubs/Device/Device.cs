// Stand-in phone: hosts the app on the Android stand-in (stubs/Android). It prepares the UI thread, the app's
// resources and data folder, trusts the bank server's certificate as a user CA, starts the launcher activity and
// plays the user: each command acts on the screen as a finger would, waits until the app is idle and returns
// what the screen shows (the visible views, list rows, dialogs, toasts and intents for other apps).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Phone
{
	public sealed class Device
	{
		static readonly object setupLock = new object();
		static Looper looper;
		static ActivityThread system;
		static Android.Content.Res.Resources res;
		static readonly List<string> crashes = new List<string>();
		static int httpInFlight;

		readonly Assembly app;
		int toastsSeen, intentsSeen, launchedSeen;
		string nextPhoto;
		static string nextFile; // the file picker is process-wide, as the phone is

		/// <summary>The phone with the app installed; its private data lives in dataDir (a fresh temp folder when null).</summary>
		public Device(string dataDir = null)
		{
			app = typeof(AndroidMobileBanking.LoadingSplashActivity).Assembly;
			var baseDir = AppContext.BaseDirectory;
			var manifest = Path.Combine(baseDir, "AndroidManifest.xml");
			PackageName = File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") : app.GetName().Name;
			DataDir = Path.GetFullPath(dataDir ?? Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N").Substring(0, 8), PackageName));
			lock (setupLock)
			{
				if (looper != null)
					return;
				// the app's private folder is the phone user's home: .NET's documents folder (DataAccess's log) is in it,
				// and so is the user's certificate store
				Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
				System.Environment.SetEnvironmentVariable("HOME", DataDir);
				Context.DataDirectory = DataDir;
				// the phone's locale
				System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
				Android.OS.Environment.ExternalStorageDirectory = Path.Combine(DataDir, "sdcard");
				res = Android.Content.Res.Resources.App;
				res.Load(app.GetType("_Microsoft.Android.Resource.Designer.ResourceConstant"), Path.Combine(baseDir, "Resources"));
				Application.Context = new PhoneApplication(PackageName);
				Android.Gms.Common.GoogleApiAvailabilityLight.ServicesInstalled = true;
				// a phone with a fingerprint reader and a finger enrolled
				AndroidX.Biometric.BiometricManager.HasHardware = AndroidX.Biometric.BiometricManager.HasEnrolled = true;
				// the phone's own apps: a dialer, a browser and a map app
				Android.Content.PM.PackageManager.Resolver = intent => new[] { "tel", "http", "https", "geo" }.Contains(intent.Data?.Scheme)
					? new List<Android.Content.PM.ResolveInfo> { new Android.Content.PM.ResolveInfo() } : new List<Android.Content.PM.ResolveInfo>();
				Looper.UncaughtException = e => { lock (crashes) crashes.Add(e.GetType().Name + ": " + e.Message); Console.WriteLine(e); };
				DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
				looper = Looper.PrepareMainLooper();
				system = new ActivityThread(looper);
			}
			system.ExternalResult = AnswerExternal;
			Plugin.Media.CrossMedia.Camera = options => TakePhoto();
			Android.Hardware.Camera.Shoot = () => { var f = TakePhoto(); return f == null ? null : File.ReadAllBytes(f); };
			Microsoft.Maui.Storage.FilePicker.Picker = options => { var f = nextFile; nextFile = null; return f; };
		}

		public string PackageName { get; }
		public string DataDir { get; }

		/// <summary>Trusts the bank server, points the app at it and starts the launcher activity; returns the first idle screen.</summary>
		public string Start(string serverUrl)
		{
			var crt = Path.Combine(AppContext.BaseDirectory, "bankserver.crt");
			if (File.Exists(crt))
				using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
				{
					store.Open(OpenFlags.ReadWrite);
					store.Add(X509CertificateLoader.LoadCertificateFromFile(crt));
				}
			DataAccess.SettingsManager.OptimusAddress = serverUrl.TrimEnd('/') + "/Optimus/Optimus.svc";
			if (system.Top != null)
				Quit();
			var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			return Act(() => system.Launch(null, new Intent(Application.Context, launcher), -1));
		}

		/// <summary>Runs one command line; the result is the screen after it (or a usage note).</summary>
		public string Run(string line)
		{
			var args = Split(line);
			if (args.Count == 0)
				return Screen();
			string Arg(int i) => i < args.Count ? args[i] : throw new ArgumentException("missing argument");
			int? Index(int i) => i < args.Count && int.TryParse(args[i], out var n) ? n : (int?)null;
			try
			{
				switch (args[0].ToLowerInvariant())
				{
					case "screen": return Screen();
					case "wait":
						if (Index(1) is int seconds)
							Thread.Sleep(seconds * 1000); // a person waits out a timer the app set (Task.Delay) before looking
						return Wait();
					case "tap":
						int? row = args.Count > 2 ? Index(args.Count - 1) : null;
						return Tap(string.Join(" ", args.Skip(1).Take(args.Count - (row == null ? 1 : 2))), row ?? 0);
					case "type": return Type(Arg(1), string.Join(" ", args.Skip(2)));
					case "check": return Check(Arg(1), args[args.Count - 1] == "on", args.Count > 3 ? Index(2) ?? 0 : 0);
					case "pick": return Pick(Arg(1), Index(2) ?? throw new ArgumentException("pick ID N"));
					case "date": return Date(DateTime.ParseExact(Arg(1), "yyyy-MM-dd", null));
					case "time": return Time(TimeSpan.Parse(Arg(1)));
					case "dialog": return Dialog(string.Join(" ", args.Skip(1)));
					case "back": return Back();
					case "camera": return Camera(Arg(1));
					case "file": return PickFile(Arg(1));
					case "fileinput": return Act(() => (Find(Arg(1), 0, out _) as Android.Webkit.WebView ?? throw new ArgumentException(Arg(1) + " is no web view")).PressFileInput());
					case "fingerprint": return Fingerprint(Arg(1) == "ok");
					case "swipe": return Swipe(args.Skip(1).ToArray());
					case "focus": return Act(() => system.Top?.OnWindowFocusChanged(Arg(1) == "on"));
					case "newtoken": Firebase.Messaging.FirebaseMessaging.Instance.RenewToken(); return Wait();
					case "quit": Quit(); return "";
					default: return "commands: screen, tap ID [N], type ID TEXT, swipe ID ID..., check ID [N] on|off, pick ID N, date YYYY-MM-DD, time HH:MM, dialog BUTTON, back, camera FILE, file FILE, fileinput ID, fingerprint ok|fail, focus on|off, newtoken, wait [SECONDS], quit";
				}
			}
			catch (ArgumentException e)
			{
				return "? " + e.Message + System.Environment.NewLine + Screen();
			}
		}

		public string Tap(string key, int n = 0) => Act(() =>
		{
			var view = Find(key, n, out var index);
			if (!view.Enabled)
				return;
			switch (view)
			{
				case ExpandableListView groups when index >= 0:
					var (g, c) = groups.RowPositions[index];
					if (c < 0)
						groups.PerformGroupClick(groups.GetChildAt(index), g);
					else
						groups.GetChildAt(index).PerformClick();
					break;
				case AdapterView list when index >= 0:
					list.PerformItemClick(list.GetChildAt(index), index, index);
					break;
				case RecyclerView recycler when index >= 0:
					recycler.GetChildAt(index).PerformClick();
					break;
				default:
					Click(view);
					break;
			}
		});

		public string Type(string key, string text) => Act(() =>
		{
			var view = Find(key, 0, out _, v => v is EditText && v.Enabled) as EditText;
			if (view == null || !view.Enabled)
				throw new ArgumentException(key + " is no text field");
			view.RequestFocus();
			text = Keyboard(view.InputType, text);
			if (!view.HasOnKeyListeners)
			{
				view.Text = text;
				return;
			}
			// A field that listens to keys gets them one by one: deletes for the old text, then each character.
			for (int i = view.Text.Length; i > 0; i--)
				Key(view, Keycode.Del, '\0');
			foreach (char ch in text)
				Key(view, 0, ch);
		});

		/// <summary>What the keyboard of a field's input type can type of a text: a number field digits (and one point when
		/// decimal), a phone field digits and dial signs, other fields everything.</summary>
		static string Keyboard(InputTypes type, string text)
		{
			var kind = type & (InputTypes)0xF;
			if (kind != InputTypes.ClassNumber && kind != InputTypes.ClassPhone)
				return text;
			var typed = new StringBuilder();
			foreach (char ch in text)
				if (char.IsAsciiDigit(ch) || kind == InputTypes.ClassPhone && "#*+-(),/N. ;".Contains(ch)
					|| ch == '.' && (type & InputTypes.NumberFlagDecimal) != 0 && !typed.ToString().Contains('.'))
					typed.Append(ch);
			return typed.ToString();
		}

		static void Key(TextView view, Keycode code, char ch)
		{
			bool handled = view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, code, ch));
			view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, code, ch));
			if (!handled)
				view.Text = ch == '\0' ? view.Text.Substring(0, Math.Max(0, view.Text.Length - 1)) : view.Text + ch;
		}

		public string Check(string key, bool on, int n = 0) => Act(() =>
		{
			var view = Find(key, n, out _, v => v is CompoundButton) as CompoundButton ?? throw new ArgumentException(key + " is no check box or switch");
			if (view.Checked != on && view.Enabled)
				view.PerformClick();
		});

		public string Pick(string key, int n) => Act(() =>
		{
			var view = Find(key, 0, out _);
			switch (view)
			{
				case Spinner spinner: spinner.SetSelection(n); break;
				case RadioGroup radios: radios.Check(Children(radios).OfType<RadioButton>().ElementAt(n).Id); break;
				case AdapterView list: list.PerformItemClick(list.GetChildAt(n), n, n); break;
				case RecyclerView recycler: recycler.GetChildAt(n).PerformClick(); break;
				default: throw new ArgumentException(key + " is no list");
			}
		});

		public string Date(DateTime date) => Act(() =>
		{
			var picker = TopDialog() as DatePickerDialog ?? throw new ArgumentException("no date picker open");
			picker.DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
			picker.SetDate();
		});

		public string Time(TimeSpan time) => Act(() =>
		{
			var picker = TopDialog() as TimePickerDialog ?? throw new ArgumentException("no time picker open");
			picker.UpdateTime(time.Hours, time.Minutes);
			picker.SetTime();
		});

		/// <summary>Presses a button (or list item) of the top dialog by its text.</summary>
		public string Dialog(string button) => Act(() =>
		{
			var dialog = TopDialog() ?? throw new ArgumentException("no dialog open");
			bool Is(string text) => string.Equals(text?.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase);
			var buttons = Buttons(dialog);
			var match = buttons.FirstOrDefault(b => Is(b.Text));
			if (match.Text != null)
			{
				dialog.Dismiss();
				match.Handler?.Invoke(dialog, new DialogClickEventArgs(match.Which));
				return;
			}
			if (dialog is Android.App.AlertDialog alert && alert.Items != null && Array.FindIndex(alert.Items, Is) is int i && i >= 0)
			{
				dialog.Dismiss();
				alert.ItemsHandler?.Invoke(dialog, new DialogClickEventArgs(i));
				return;
			}
			if (dialog is DatePickerDialog date && (Is("ok") || Is("cancel")))
			{
				if (Is("ok")) date.SetDate(); else date.Dismiss();
				return;
			}
			if (dialog is TimePickerDialog time && (Is("ok") || Is("cancel")))
			{
				if (Is("ok")) time.SetTime(); else time.Dismiss();
				return;
			}
			if (dialog.ContentView != null)
			{
				Click(Find(button, 0, out _));
				return;
			}
			throw new ArgumentException("the top dialog has no button " + button);
		});

		/// <summary>The back key: it closes a cancelable dialog, else the top activity handles it.</summary>
		public string Back() => Act(() =>
		{
			var dialog = TopDialog();
			if (dialog != null)
				dialog.OnBackPressed();
			else
				system.Back();
		});

		/// <summary>The image file the camera returns next.</summary>
		public string Camera(string file)
		{
			nextPhoto = Path.GetFullPath(file);
			// the camera is this phone's, also when another Device was made since (one test process, several phones)
			Plugin.Media.CrossMedia.Camera = options => TakePhoto();
			Android.Hardware.Camera.Shoot = () => { var f = TakePhoto(); return f == null ? null : File.ReadAllBytes(f); };
			return Screen();
		}

		/// <summary>The file the file picker returns next.</summary>
		public string PickFile(string file)
		{
			nextFile = Path.GetFullPath(file);
			return Screen();
		}

		public string Fingerprint(bool match) => Act(() =>
		{
			if (Android.Hardware.Biometrics.BiometricPrompt.Showing != null)
				Android.Hardware.Biometrics.BiometricPrompt.Showing.Answer(match);
			else if (Android.Hardware.Fingerprints.FingerprintManager.Listening != null)
				Android.Hardware.Fingerprints.FingerprintManager.Listening.Answer(match);
			else
				throw new ArgumentException("nothing is asking for a fingerprint");
		});

		/// <summary>A finger drawn over the views named, in order: down on the first, through each, up on the last.</summary>
		public string Swipe(params string[] keys) => Act(() =>
		{
			if (keys.Length == 0)
				throw new ArgumentException("swipe ID ID...");
			var views = keys.Select(k => Find(k, 0, out _)).ToList();
			foreach (var root in new[] { TopDialog()?.ContentView, system.Top?.ContentView }.Where(r => r != null))
				Place(root, 0, 0);
			MotionEvent At(MotionEventActions action, View v)
			{
				var p = new int[2];
				v.GetLocationOnScreen(p);
				return new MotionEvent(action, p[0] + v.Width / 2f, p[1] + v.Height / 2f);
			}
			// as on the phone, the touch goes to the view under the finger and up its parents until one takes the gesture
			var handler = views[0];
			while (handler != null && !handler.OnTouchEvent(At(MotionEventActions.Down, views[0])))
				handler = handler.Parent as View;
			if (handler == null)
				throw new ArgumentException("nothing takes a swipe on " + keys[0]);
			foreach (var v in views)
				handler.OnTouchEvent(At(MotionEventActions.Move, v));
			handler.OnTouchEvent(At(MotionEventActions.Up, views[^1]));
		});

		/// <summary>
		/// A plain layout pass for touches: views without a size get their layout size (48 px when it is not fixed),
		/// a linear layout stacks its children along its orientation and other groups put them at their top left.
		/// </summary>
		static (int, int) Place(View v, int left, int top)
		{
			v.Left = left;
			v.Top = top;
			int w = 0, h = 0;
			if (v is ViewGroup g)
			{
				bool across = g is LinearLayout l && l.Orientation == Orientation.Horizontal;
				foreach (var c in Children(g).Where(c => c.Visibility != ViewStates.Gone))
				{
					var (cw, ch) = Place(c, across ? w : 0, across ? 0 : h);
					w = across ? w + cw : Math.Max(w, cw);
					h = across ? Math.Max(h, ch) : h + ch;
				}
			}
			if (v.Width == 0 && v.Height == 0)
			{
				v.Width = v.LayoutParameters?.Width > 0 ? v.LayoutParameters.Width : Math.Max(w, 48);
				v.Height = v.LayoutParameters?.Height > 0 ? v.LayoutParameters.Height : Math.Max(h, 48);
			}
			return (v.Width, v.Height);
		}

		/// <summary>Closes the app: every activity finishes.</summary>
		public void Quit()
		{
			looper.Invoke(() =>
			{
				foreach (var a in system.Stack.Reverse())
					a.Finish();
				// a closed app leaves no dialog on the screen
				lock (Android.App.Dialog.Showing)
					Android.App.Dialog.Showing.Clear();
				return 0;
			});
			WaitIdle();
		}

		public string Wait()
		{
			WaitIdle();
			return Screen();
		}

		/// <summary>How long the screen must stay unchanged to count as idle (tests of quick screens may shorten it).</summary>
		public int QuietMillis { get; set; } = 700;

		/// <summary>Waits until the UI thread has nothing to do, no request is on the wire and the screen has stopped changing.</summary>
		public void WaitIdle(int timeoutMillis = 60000)
		{
			var clock = Stopwatch.StartNew();
			string last = null;
			long stableSince = 0;
			while (clock.ElapsedMilliseconds < timeoutMillis)
			{
				// a top activity with no view yet (the theme-only launcher) is still working on its own thread
				var (now, blank) = looper.Invoke(() => (Render(), system.Top != null && system.Top.ContentView == null));
				bool idle = looper.IsIdle(1000) && Volatile.Read(ref httpInFlight) == 0 && !blank;
				if (!idle || now != last)
				{
					last = now;
					stableSince = clock.ElapsedMilliseconds;
				}
				else if (clock.ElapsedMilliseconds - stableSince >= QuietMillis)
					return;
				Thread.Sleep(50);
			}
		}

		string Act(Action action)
		{
			looper.Invoke(() => { action(); return 0; });
			return Wait();
		}

		/// <summary>What the screen shows now, with the toasts, other apps' intents and crashes since the last look.</summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			lock (system.Launched)
			{
				if (system.Launched.Count - launchedSeen > 1)
					sb.AppendLine("screens: " + string.Join(" > ", system.Launched.Skip(launchedSeen).Select(t => t.Name)));
				launchedSeen = system.Launched.Count;
			}
			sb.Append(looper.Invoke(Render));
			lock (Toast.Shown)
			{
				foreach (var t in Toast.Shown.Skip(toastsSeen))
					sb.AppendLine("toast: " + t.Text);
				toastsSeen = Toast.Shown.Count;
			}
			lock (system.ExternalIntents)
			{
				foreach (var i in system.ExternalIntents.Skip(intentsSeen))
					sb.AppendLine("other app: " + i.Action + " " + (i.Data?.ToString() ?? i.Type ?? ""));
				intentsSeen = system.ExternalIntents.Count;
			}
			lock (crashes)
			{
				foreach (var c in crashes)
					sb.AppendLine("app crashed: " + c);
				crashes.Clear();
			}
			return sb.ToString();
		}

		string Render()
		{
			var sb = new StringBuilder();
			var top = system.Top;
			if (top == null)
				return "(home screen: the app is not running)" + System.Environment.NewLine;
			sb.AppendLine("== " + top.GetType().Name + " ==");
			if (top.ContentView != null)
				Dump(top.ContentView, 0, sb);
			List<Android.App.Dialog> dialogs;
			lock (Android.App.Dialog.Showing)
				dialogs = Android.App.Dialog.Showing.ToList();
			foreach (var d in dialogs)
			{
				sb.AppendLine("-- dialog" + (string.IsNullOrEmpty(d.Title) ? "" : ": " + d.Title) + " --");
				var message = d is Android.App.AlertDialog a ? a.Message : (d as AndroidX.AppCompat.App.AlertDialog)?.Message;
				if (!string.IsNullOrEmpty(message))
					sb.AppendLine("  " + message.Replace("\n", "\n  "));
				if (d is DatePickerDialog date)
					sb.AppendLine("  date picker: " + date.DatePicker.DateTime.ToString("yyyy-MM-dd"));
				if (d is TimePickerDialog time)
					sb.AppendLine("  time picker: " + time.HourOfDay.ToString("00") + ":" + time.Minute.ToString("00"));
				if (d is Android.App.AlertDialog withItems && withItems.Items != null)
					for (int i = 0; i < withItems.Items.Length; i++)
						sb.AppendLine("  [" + i + "] " + withItems.Items[i]);
				if (d.ContentView != null)
					Dump(d.ContentView, 1, sb);
				var buttons = Buttons(d);
				if (buttons.Count > 0)
					sb.AppendLine("  " + string.Join(" ", buttons.Select(b => "[" + b.Text + "]")));
			}
			return sb.ToString();
		}

		static List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons(Android.App.Dialog d)
		{
			var buttons = d is Android.App.AlertDialog a ? a.Buttons : (d as AndroidX.AppCompat.App.AlertDialog)?.Buttons;
			return buttons == null ? new List<(string, int, EventHandler<DialogClickEventArgs>)>()
				: buttons.OrderBy(b => b.Key == DialogClickEventArgs.ButtonNeutral ? 0 : b.Key == DialogClickEventArgs.ButtonNegative ? 1 : 2)
					.Select(b => (b.Value.Text, b.Key, b.Value.Handler)).ToList();
		}

		static Android.App.Dialog TopDialog()
		{
			lock (Android.App.Dialog.Showing)
				return Android.App.Dialog.Showing.LastOrDefault();
		}

		string Name(View v) => v.Id == -1 ? null : res.GetResourceEntryName(v.Id) ?? "#" + v.Id;

		/// <summary>The text a page shows: its markup without tags, scripts and styles, spaces collapsed, at most 300 characters.</summary>
		static string PageText(string html)
		{
			var text = System.Text.RegularExpressions.Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>|<[^>]*>", " ", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			text = System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(text), "\\s+", " ").Trim();
			return text.Length > 300 ? text.Substring(0, 300) + "..." : text;
		}

		static IEnumerable<View> Children(ViewGroup g)
		{
			for (int i = 0; i < g.ChildCount; i++)
				yield return g.GetChildAt(i);
		}

		static bool IsList(View v) => v is AdapterView || v is RecyclerView;

		/// <summary>One line per view that shows something or can be used; layout-only containers are left out.</summary>
		void Dump(View v, int depth, StringBuilder sb)
		{
			if (v.Visibility != ViewStates.Visible)
				return;
			var line = Describe(v);
			bool shown = line != null;
			if (shown)
				sb.Append(' ', depth * 2).AppendLine(line);
			if (IsList(v))
			{
				int i = 0;
				foreach (var row in Children((ViewGroup)v))
					sb.Append(' ', depth * 2 + 2).AppendLine("[" + i++ + "] " + RowText(row));
				return;
			}
			if (v is ViewGroup g)
				foreach (var child in Children(g))
					Dump(child, shown ? depth + 1 : depth, sb);
		}

		string Describe(View v)
		{
			var parts = new List<string> { v.GetType().Name };
			var name = Name(v);
			if (name != null)
				parts.Add(name);
			if (v is TextView t)
			{
				bool password = (t.InputType & Android.Text.InputTypes.TextVariationPassword) != 0 && t is EditText;
				if (t.Text.Length > 0)
					parts.Add("\"" + (password ? new string('•', t.Text.Length) : t.Text.Replace("\n", "\\n")) + "\"");
				else if (!string.IsNullOrEmpty(t.Hint))
					parts.Add("hint \"" + t.Hint + "\"");
				if (t is CompoundButton c)
					parts.Add(c.Checked ? "on" : "off");
				if (password)
					parts.Add("password");
			}
			else if (v is ImageView image)
			{
				if (image.Drawable is Android.Graphics.Drawables.ResourceDrawable r)
					parts.Add("image " + (res.GetResourceEntryName(r.ResourceId) ?? r.ResourceId.ToString()));
				else if (image.Drawable is Android.Graphics.Drawables.BitmapDrawable b && b.Bitmap != null)
					parts.Add("image " + b.Bitmap.Width + "x" + b.Bitmap.Height);
				else if (name == null && !v.HasOnClickListeners)
					return null;
			}
			else if (v is Android.Webkit.WebView web)
				parts.Add("url " + web.Url + (web.LoadedData != null ? " (" + web.LoadedData.Length + " chars) \"" + PageText(web.LoadedData) + "\"" : ""));
			else if (v is Com.Github.Barteksc.Pdfviewer.PDFView pdf)
				parts.Add("pdf " + (pdf.Document?.Length ?? 0) + " bytes");
			else if (v is Spinner spinner)
				parts.Add("selected " + spinner.SelectedItemPosition);
			else if (IsList(v))
				parts.Add(((ViewGroup)v).ChildCount + " rows");
			else if (v is ViewGroup && (name == null || name.StartsWith("#")) && !v.HasOnClickListeners)
				return null;
			else if (!(v is ViewGroup) && name == null && !v.HasOnClickListeners)
				return null;
			if (v.HasOnClickListeners && !(v is CompoundButton))
				parts.Add("(tap)");
			if (!v.Enabled)
				parts.Add("disabled");
			return string.Join(" ", parts);
		}

		static string RowText(View row)
		{
			var texts = new List<string>();
			var colours = new List<string>();
			void Collect(View v)
			{
				if (v.Visibility != ViewStates.Visible)
					return;
				if (v.Background is Android.Graphics.Drawables.GradientDrawable shape && shape.Color != 0)
					colours.Add("colour #" + (shape.Color & 0xffffff).ToString("x6"));
				if (v is CompoundButton c)
					texts.Add((c.Text.Length > 0 ? c.Text + " " : "") + (c.Checked ? "on" : "off"));
				else if (v is TextView t && t.Text.Length > 0)
					texts.Add(t.Text.Replace("\n", " "));
				else if (v is ViewGroup g)
					foreach (var child in Children(g))
						Collect(child);
			}
			Collect(row);
			return string.Join(" | ", texts.Concat(colours));
		}

		/// <summary>The visible views a key names (id name, #id, text or hint), only the top dialog's while one is open; for a list and N, the list and its row.</summary>
		View Find(string key, int n, out int row, Func<View, bool> prefer = null)
		{
			row = -1;
			var dialog = TopDialog();
			var root = dialog == null ? system.Top?.ContentView : dialog.ContentView ?? throw new ArgumentException("a dialog is open: dialog BUTTON or back");
			var matches = new List<View>();
			void Walk(View v)
			{
				if (v.Visibility != ViewStates.Visible)
					return;
				if (string.Equals(Name(v), key, StringComparison.OrdinalIgnoreCase) || key == "#" + v.Id || v.Id == -1 && v.GetType().Name == key
					|| v is ImageView i && i.Drawable is Android.Graphics.Drawables.ResourceDrawable r && string.Equals(res.GetResourceEntryName(r.ResourceId), key, StringComparison.OrdinalIgnoreCase)
					|| v is TextView t && (string.Equals(t.Text, key, StringComparison.OrdinalIgnoreCase) || t.Text.Length == 0 && string.Equals(t.Hint, key, StringComparison.OrdinalIgnoreCase)))
					matches.Add(v);
				if (v is ViewGroup g)
					foreach (var c in Children(g))
						Walk(c);
			}
			if (root != null)
				Walk(root);
			if (matches.Count == 0)
				throw new ArgumentException("no view " + key + (dialog == null ? " on screen" : " in the open dialog"));
			if (matches.Any(v => Name(v) == key))
				matches = matches.Where(v => Name(v) == key).ToList();
			if (prefer != null && matches.Any(prefer))
				matches = matches.Where(prefer).ToList();
			if (matches.Count == 1 && IsList(matches[0]))
			{
				if (n >= ((ViewGroup)matches[0]).ChildCount)
					throw new ArgumentException(key + " has no row " + n);
				row = n;
				return matches[0];
			}
			if (n >= matches.Count)
				throw new ArgumentException("no view " + key + " number " + n);
			return matches[n];
		}

		/// <summary>A finger on a view: its own click listener, a clickable view laid over it, else the list row it sits in, else the nearest clickable parent.</summary>
		static void Click(View view)
		{
			if (!view.HasOnClickListeners && view.Parent is RelativeLayout layout)
			{
				// a later sibling aligned from one view's top to another's bottom covers the views added between them
				var siblings = Children(layout).ToList();
				int at = siblings.IndexOf(view);
				var cover = siblings.Skip(at + 1).LastOrDefault(s => s.HasOnClickListeners && s.LayoutParameters is RelativeLayout.LayoutParams p
					&& p.Rules.TryGetValue(LayoutRules.AlignTop, out int top) && p.Rules.TryGetValue(LayoutRules.AlignBottom, out int bottom)
					&& siblings.FindIndex(c => c.Id == top) <= at && at <= siblings.FindIndex(c => c.Id == bottom));
				if (cover != null)
					view = cover;
			}
			for (View v = view, child = null; v != null; child = v, v = v.Parent as View)
			{
				if (child != null && v is AdapterView list && !(v is ExpandableListView))
				{
					int i = Children(list).ToList().IndexOf(child);
					list.PerformItemClick(child, i, i);
					return;
				}
				if (v.HasOnClickListeners)
				{
					if (v.Enabled)
						v.PerformClick();
					return;
				}
			}
		}

		string TakePhoto()
		{
			var photo = nextPhoto;
			nextPhoto = null;
			return photo;
		}

		(Android.App.Result, Intent)? AnswerExternal(Intent intent)
		{
			if (intent.Action != "android.media.action.IMAGE_CAPTURE")
				return null;
			var photo = TakePhoto();
			if (photo == null)
				return null;
			var data = new Intent();
			data.PutExtra("path", photo);
			return (Android.App.Result.Ok, data);
		}

		/// <summary>Splits a command line at spaces; "double quotes" keep spaces in one argument.</summary>
		static List<string> Split(string line)
		{
			var args = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, any = false;
			foreach (var c in line.Trim())
			{
				if (c == '"')
				{
					quoted = !quoted;
					any = true;
				}
				else if (c == ' ' && !quoted)
				{
					if (any)
						args.Add(sb.ToString());
					sb.Clear();
					any = false;
				}
				else
				{
					sb.Append(c);
					any = true;
				}
			}
			if (any)
				args.Add(sb.ToString());
			return args;
		}

		sealed class PhoneApplication : Application
		{
			readonly string package;
			public PhoneApplication(string package) { this.package = package; }
			public override string PackageName => package;
		}

		/// <summary>Counts the HTTP requests on the wire (the app's calls to the bank), so "idle" waits for their answers.</summary>
		sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public void OnNext(DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(this);
			}

			public void OnNext(KeyValuePair<string, object> e)
			{
				if (e.Key == "System.Net.Http.HttpRequestOut.Start")
					Interlocked.Increment(ref httpInFlight);
				else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
					Interlocked.Decrement(ref httpInFlight);
			}

			public void OnCompleted() { }
			public void OnError(Exception error) { }
		}
	}
}
