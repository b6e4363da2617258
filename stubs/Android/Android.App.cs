// Stand-in for the Android framework's application layer (Mono.Android: Android.App, Android.Content, Android.Content.PM,
// Android.Content.Res, Android.OS, Android.Net, Android.Provider). Only the members the app uses; plain working state.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android
{
	public sealed class Manifest : Java.Lang.Object
	{
		public sealed class Permission : Java.Lang.Object
		{
			public const string Camera = "android.permission.CAMERA";
			public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}

	/// <summary>The framework's own resources (android.R).</summary>
	public sealed class Resource : Java.Lang.Object
	{
		public sealed class Attribute : Java.Lang.Object
		{
			public const int StateEnabled = 16842910;
		}

		public sealed class Color : Java.Lang.Object
		{
			public const int Transparent = 17170445;
		}
	}
}

namespace Android.App
{
	public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public string Label { get; set; }
		public string Theme { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
	}

	public abstract class ActionBar : Java.Lang.Object { }

	public class Application : ContextWrapper
	{
		/// <summary>The application-wide context; the host sets it when the app starts.</summary>
		public static Context Context { get; set; }
	}

	public class Activity : ContextThemeWrapper
	{
		View contentView;
		ScreenOrientation requestedOrientation = ScreenOrientation.Unspecified;

		public Activity() { }

		public Intent Intent { get; set; }
		public Application Application => Application.Context as Application;
		public Window Window { get; } = new Window();
		public IWindowManager WindowManager { get; } = new WindowManagerImpl();
		public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this);
		FragmentManager fragmentManager;
		public LayoutInflater LayoutInflater => LayoutInflater.From(this);
		public View ContentView => contentView;
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed { get; private set; }
		/// <summary>Between OnResume and OnPause: the activity the user sees.</summary>
		public bool IsResumed { get; private set; }
		/// <summary>Set from [Activity(NoHistory = true)]: the activity finishes once another one covers it.</summary>
		public bool NoHistory { get; internal set; }
		/// <summary>The activity that asked for this one's result, and its request code.</summary>
		internal Activity ResultTo;
		internal int RequestCode = -1;
		public Result ResultCode { get; private set; } = Result.Canceled;
		public Intent ResultData { get; private set; }
		public ScreenOrientation RequestedOrientation
		{
			get { return requestedOrientation; }
			set { requestedOrientation = value; }
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
		public virtual void OnBackPressed() { Finish(); }
		public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
		public virtual void OnLowMemory() { }
		public virtual void OnWindowFocusChanged(bool hasFocus) { }
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			ActivityThread.Current?.Finish(this);
		}

		// The lifecycle calls the activity manager makes.
		internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
		internal void PerformStart() => OnStart();
		internal void PerformResume()
		{
			OnResume();
			IsResumed = true;
		}
		internal void PerformPause()
		{
			IsResumed = false;
			OnPause();
		}
		internal void PerformStop() => OnStop();
		internal void PerformDestroy()
		{
			IsDestroyed = true;
			OnDestroy();
			// the dialogs it showed close with it
			lock (Dialog.Showing)
				foreach (var dialog in Dialog.Showing.FindAll(d => d.Context == this))
					dialog.Hide();
		}
		internal virtual void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
		internal void PerformRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) => OnRequestPermissionsResult(requestCode, permissions, grantResults);

		public void SetResult(Result resultCode) { ResultCode = resultCode; }
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
		public virtual void SetContentView(View view) { contentView = view; }
		public virtual void SetContentView(int layoutResId) { SetContentView(LayoutInflater.Inflate(layoutResId, null)); }
		public View FindViewById(int id) => contentView?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => contentView?.FindViewById<T>(id);
		public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.Require().StartActivity(this, intent, requestCode);

		/// <summary>The user grants every permission asked for; the answer arrives on the UI thread.</summary>
		public void RequestPermissions(string[] permissions, int requestCode)
		{
			lock (GrantedPermissions)
				GrantedPermissions.UnionWith(permissions);
			var granted = Array.ConvertAll(permissions, p => Permission.Granted);
			ActivityThread.Require().Post(() => PerformRequestPermissionsResult(requestCode, permissions, granted));
		}

		public void RunOnUiThread(Action action)
		{
			// With no main looper, this stub throws NotImplementedException. On Android, an app
			// always has a main looper, so the action always runs or is posted.
			var looper = Looper.MainLooper ?? throw new NotImplementedException("The UI thread needs the host.");
			if (looper.IsCurrentThread)
				action();
			else
				looper.Post(action);
		}
	}

	public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }

	/// <summary>Framework FragmentManager: keeps the framework dialog fragments by tag.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager(Activity activity) { Activity = activity; }
		internal Activity Activity { get; }
		internal readonly Dictionary<string, DialogFragment> Tagged = new Dictionary<string, DialogFragment>();
		public Java.Lang.Object FindFragmentByTag(string tag) => tag != null && Tagged.TryGetValue(tag, out var f) ? f : null;
	}

	/// <summary>Framework (non-AndroidX) dialog fragment.</summary>
	public class DialogFragment : Java.Lang.Object
	{
		FragmentManager manager;
		string tag;
		public Activity Activity { get; private set; }
		public Context Context => Activity;
		public Dialog Dialog { get; private set; }
		public bool RetainInstance { get; set; }
		public DialogFragmentStyle Style { get; private set; }
		public int Theme { get; private set; }
		public View View { get; private set; }

		public virtual void OnAttach(Activity activity) { Activity = activity; }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public void SetStyle(DialogFragmentStyle style, int theme) { Style = style; Theme = theme; }

		/// <summary>Attaches the fragment to the manager's activity and shows its view as a dialog.</summary>
		public void Show(FragmentManager manager, string tag)
		{
			this.manager = manager;
			this.tag = tag;
			if (tag != null)
				manager.Tagged[tag] = this;
			ActivityThread.Require().Post(() =>
			{
				OnAttach(manager.Activity);
				OnCreate(null);
				// as on Android, the dialog is made before the view, so OnCreateView can set its title
				Dialog = new Dialog(manager.Activity);
				Dialog.ContentView = View = OnCreateView(LayoutInflater.From(manager.Activity), null, null);
				Dialog.Show();
				OnResume();
			});
		}

		public void Dismiss()
		{
			if (tag != null && manager != null)
				manager.Tagged.Remove(tag);
			if (Dialog != null && Dialog.IsShowing)
				OnPause();
			Dialog?.Dismiss();
		}
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context) { Context = context; }
		protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		/// <summary>The dialogs on screen, oldest first; the host shows them over the activity.</summary>
		public static readonly List<Dialog> Showing = new List<Dialog>();

		public Context Context { get; }
		public bool IsShowing { get; private set; }
		public bool Cancelable { get; private set; } = true;
		public string Title { get; private set; }
		/// <summary>The dialog's own view, if it has one.</summary>
		public View ContentView { get; set; }

		public virtual void Show()
		{
			IsShowing = true;
			lock (Showing)
			{
				Showing.Remove(this);
				Showing.Add(this);
			}
		}

		public virtual void Dismiss() => Hide();
		public virtual void Cancel() { Dismiss(); }

		public void Hide()
		{
			IsShowing = false;
			lock (Showing)
				Showing.Remove(this);
		}
		public void SetCancelable(bool flag) { Cancelable = flag; }
		public void SetTitle(string title) { Title = title; }
		public virtual void OnBackPressed()
		{
			if (Cancelable)
				Cancel();
		}
	}

	public class AlertDialog : Dialog
	{
		public const int ThemeDeviceDefaultDark = 4;

		/// <summary>The buttons by <see cref="DialogClickEventArgs.Which"/> (-1 positive, -2 negative, -3 neutral).</summary>
		public readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

		protected internal AlertDialog(Context context) : base(context) { }
		protected AlertDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public string Message { get; private set; }
		public string[] Items { get; internal set; }
		public EventHandler<DialogClickEventArgs> ItemsHandler { get; internal set; }
		public View View { get => ContentView; internal set => ContentView = value; }

		public void SetMessage(string message) { Message = message; }
		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) { Buttons[DialogClickEventArgs.ButtonPositive] = (text, handler); }
		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) { Buttons[DialogClickEventArgs.ButtonNegative] = (text, handler); }
		public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler) { Buttons[DialogClickEventArgs.ButtonNeutral] = (text, handler); }

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			bool cancelable = true;
			string[] items;
			EventHandler<DialogClickEventArgs> itemsHandler;
			View view;
			readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context) { this.context = context; }
			/// <summary>
			/// In this stub the theme id is ignored. Android builds the dialog with that theme.
			/// </summary>
			public Builder(Context context, int themeResId) { this.context = context; }

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetMessage(int messageId) { message = context.Resources.GetString(messageId); return this; }
			public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
			public Builder SetView(View view) { this.view = view; return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { this.items = items; itemsHandler = handler; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[DialogClickEventArgs.ButtonPositive] = (text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[DialogClickEventArgs.ButtonNegative] = (text, handler); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[DialogClickEventArgs.ButtonNeutral] = (text, handler); return this; }

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context) { Items = items, ItemsHandler = itemsHandler, View = view };
				dialog.SetTitle(title);
				dialog.SetMessage(message);
				dialog.SetCancelable(cancelable);
				foreach (var b in buttons)
					dialog.Buttons[b.Key] = b.Value;
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }

		public static ProgressDialog Show(Context context, string title, string message)
		{
			var dialog = new ProgressDialog(context);
			dialog.SetTitle(title);
			dialog.SetMessage(message);
			dialog.Show();
			return dialog;
		}
	}

	public class DatePickerDialog : AlertDialog
	{
		public new const int ThemeDeviceDefaultDark = AlertDialog.ThemeDeviceDefaultDark;
		readonly EventHandler<DateSetEventArgs> callBack;

		public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
		{
			this.callBack = callBack;
			DatePicker = new Android.Widget.DatePicker(context);
			DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
		}

		public Android.Widget.DatePicker DatePicker { get; }

		/// <summary>What the positive button does: hands the picked date to the callback.</summary>
		public void SetDate()
		{
			var d = DatePicker.DateTime;
			callBack?.Invoke(this, new DateSetEventArgs(DatePicker, d.Year, d.Month - 1, d.Day));
			Dismiss();
		}

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
			public Android.Widget.DatePicker View { get; }
			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
		}
	}

	public class TimePickerDialog : AlertDialog
	{
		readonly EventHandler<TimeSetEventArgs> callBack;

		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
		{
			this.callBack = callBack;
			HourOfDay = hourOfDay;
			Minute = minute;
			Is24HourView = is24HourView;
		}

		public int HourOfDay { get; private set; }
		public int Minute { get; private set; }
		public bool Is24HourView { get; }

		public void UpdateTime(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }

		/// <summary>What the positive button does: hands the picked time to the callback.</summary>
		public void SetTime()
		{
			callBack?.Invoke(this, new TimeSetEventArgs(HourOfDay, Minute));
			Dismiss();
		}

		public class TimeSetEventArgs : EventArgs
		{
			public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
			public int HourOfDay { get; }
			public int Minute { get; }
		}
	}

	public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

	public sealed class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
		public string Id { get; }
		public string Name { get; }
		public NotificationImportance Importance { get; }
		public string Description { get; set; }
	}

	public class NotificationManager : Java.Lang.Object
	{
		public readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
		public void CreateNotificationChannel(NotificationChannel channel) { Channels[channel.Id] = channel; }
	}

	public abstract class Service : ContextWrapper
	{
		protected Service() { }
		protected Service(IntPtr javaReference, JniHandleOwnership transfer) { }
		public abstract IBinder OnBind(Intent intent);
		public virtual bool OnUnbind(Intent intent) => false;
	}
}

namespace Android.App.AppSearch
{
	internal static class AppSearchNamespace { }
}

namespace Android.App.Assist
{
	public class AssistStructure : Java.Lang.Object { }
}

namespace Android.Content
{
	public enum Bind { AutoCreate = 1 }

	public interface IDialogInterface : IJavaObject { }

	public interface IDialogInterfaceOnClickListener : IJavaObject
	{
		void OnClick(IDialogInterface dialog, [GeneratedEnum] int which);
	}

	public interface IServiceConnection : IJavaObject
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public class DialogClickEventArgs : EventArgs
	{
		public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
		public string PackageName { get; }
		public string ClassName { get; }
	}

	public class ClipData : Java.Lang.Object
	{
		ClipData(string label, string text) { Label = label; Text = text; }
		public string Label { get; }
		public string Text { get; }
		public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
	}

	public class ClipboardManager : Java.Lang.Object
	{
		public ClipData PrimaryClip { get; set; }
	}

	public sealed class ContentValues : Java.Lang.Object
	{
		public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		public void Put(string key, string value) { Values[key] = value; }
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// In this stub the context is ignored and only the class is kept. Android takes the
		/// target's package from this context.
		/// </summary>
		public Intent(Context packageContext, Type type) { ComponentType = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; private set; }
		public string Type { get; private set; }
		/// <summary>The class of the activity or service the intent names explicitly.</summary>
		public Type ComponentType { get; }

		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent PutExtra(string name, bool value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
		public Intent PutExtra(string name, Java.Lang.Object value) { Extras[name] = value; return this; }
		public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;
		public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.Extras[ExtraIntent] = target;
			chooser.Extras[ExtraTitle] = title;
			return chooser;
		}
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string ClipboardService = "clipboard";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string NotificationService = "notification";
		public const string VibratorService = "vibrator";
		public const string PowerService = "power";
		public const string WindowService = "window";

		static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

		/// <summary>The system services, one of each per process as on a device.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (services)
			{
				if (!services.TryGetValue(name, out var service))
				{
					switch (name)
					{
						case ClipboardService: service = new ClipboardManager(); break;
						case ConnectivityService: service = new Android.Net.ConnectivityManager(); break;
						case InputMethodService: service = new Android.Views.InputMethods.InputMethodManager(); break;
						case NotificationService: service = new Android.App.NotificationManager(); break;
						case VibratorService: service = new Vibrator(); break;
						case PowerService: service = new PowerManager(); break;
						case "fingerprint": service = new Android.Hardware.Fingerprints.FingerprintManager(); break;
						// WindowService has a constant but no case here, so this stub returns null
						// for it. Android returns the window manager for that name.
						default: return null;
					}
					services[name] = service;
				}
				return service;
			}
		}

		public virtual Resources Resources => Resources.App;
		public virtual Context ApplicationContext => Android.App.Application.Context ?? this;
		/// <summary>
		/// With no other application context set, this stub uses the class's namespace as the
		/// package name. Android returns the package name from the app's manifest.
		/// </summary>
		public virtual string PackageName => Android.App.Application.Context is ContextWrapper app && app != this ? app.PackageName : GetType().Namespace;
		public virtual PackageManager PackageManager { get; } = new PackageManager();
		public virtual Java.IO.File CacheDir => new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(DataDir, "cache")).FullName);
		public virtual Java.IO.File FilesDir => new Java.IO.File(System.IO.Path.Combine(DataDir, "files"));
		/// <summary>The app's private data folder on the device; the host may set it.</summary>
		public virtual string DataDir => DataDirectory ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data", PackageName ?? "app");
		public static string DataDirectory { get; set; }
		public virtual Java.Util.Concurrent.IExecutor MainExecutor => new MainThreadExecutor();

		/// <summary>The permissions the user has granted the app.</summary>
		public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
		public virtual Permission CheckSelfPermission(string permission) => GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
		public virtual void StartActivity(Intent intent) => Android.App.ActivityThread.Require().StartActivity(this as Android.App.Activity, intent, -1);
		public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags) => Android.App.ActivityThread.Require().BindService(service, conn);
		public virtual void UnbindService(IServiceConnection conn) => Android.App.ActivityThread.Require().UnbindService(conn);

		sealed class MainThreadExecutor : Java.Lang.Object, Java.Util.Concurrent.IExecutor
		{
			public void Execute(Java.Lang.IRunnable command) => Looper.MainLooper.Post(command.Run);
		}
		public string GetString(int resId) => Resources.GetString(resId);
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper() { }
		/// <summary>
		/// In this stub the base context is only stored, and every call runs the Context members
		/// above. Android's ContextWrapper passes its calls on to the base context.
		/// </summary>
		public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
		public Context BaseContext { get; }
	}
}

namespace Java.Util.Concurrent
{
	public interface IExecutor : IJavaObject
	{
		void Execute(Java.Lang.IRunnable command);
	}
}

namespace Java.Lang
{
	public interface IRunnable : Android.Runtime.IJavaObject
	{
		void Run();
	}
}

namespace Android.Views
{
	public class ContextThemeWrapper : ContextWrapper { }
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenLayout = 256, ScreenSize = 1024, SmallestScreenSize = 2048 }

	public enum Permission { Denied = -1, Granted = 0 }

	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, Sensor = 4 }

	[Flags]
	public enum PackageInfoFlags : long { MatchDefaultOnly = 65536 }

	public class ResolveInfo : Java.Lang.Object { }

	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureCameraFlash = "android.hardware.camera.flash";
		public const string FeatureFace = "android.hardware.biometrics.face";
		public const string FeatureFingerprint = "android.hardware.fingerprint";

		/// <summary>The features this device has; the host sets them.</summary>
		public static readonly HashSet<string> SystemFeatures = new HashSet<string>();
		/// <summary>The apps on the device that handle an intent; none unless the host adds a resolver.</summary>
		public static Func<Intent, IList<ResolveInfo>> Resolver;

		public bool HasSystemFeature(string name) => SystemFeatures.Contains(name);
		public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) => Resolver?.Invoke(intent) ?? new List<ResolveInfo>();
	}
}

namespace Android.Content.Res
{
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	[Flags]
	public enum UiMode { TypeNormal = 1, TypeMask = 15, NightNo = 16, NightYes = 32, NightMask = 48 }

	public class ColorStateList : Java.Lang.Object
	{
		public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
		public int[][] States { get; }
		public int[] Colors { get; }
		public int DefaultColor => Colors.Length > 0 ? Colors[Colors.Length - 1] : 0;
		public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { (int)color });
	}

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; set; } = Orientation.Portrait;
		public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
	}

	/// <summary>The app's resources by id; the values are loaded from the app's resource files (Resources.Loader.cs).</summary>
	public partial class Resources : Java.Lang.Object
	{
		public readonly Dictionary<int, string> Strings = new Dictionary<int, string>();
		public readonly Dictionary<int, bool> Booleans = new Dictionary<int, bool>();
		public readonly Dictionary<int, float> Dimensions = new Dictionary<int, float>();
		public readonly Dictionary<int, Android.Graphics.Color> Colors = new Dictionary<int, Android.Graphics.Color>();

		public Configuration Configuration { get; } = new Configuration();
		public Android.Util.DisplayMetrics DisplayMetrics
		{
			get
			{
				var metrics = new Android.Util.DisplayMetrics();
				new Android.Views.Display().GetMetrics(metrics);
				return metrics;
			}
		}

		public string GetString(int id) => Strings.TryGetValue(id, out var s) ? s : throw new NotFoundException(id);
		public bool GetBoolean(int id) => Booleans.TryGetValue(id, out var b) ? b : throw new NotFoundException(id);
		public int GetDimensionPixelSize(int id) => Dimensions.TryGetValue(id, out var d) ? (int)Math.Round(d) : throw new NotFoundException(id);
		public Android.Graphics.Drawables.Drawable GetDrawable(int id) => LoadDrawable(id);

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(int id) : base("Resource ID #0x" + id.ToString("x")) { }
		}
	}
}

namespace Android.OS
{
	public sealed class Bundle : Java.Lang.Object
	{
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
	}

	public interface IBinder : IJavaObject { }

	public class Binder : Java.Lang.Object, IBinder { }

	public enum BuildVersionCodes { O = 26, Q = 29, R = 30, Tiramisu = 33 }

	public class Build : Java.Lang.Object
	{
		/// <summary>The device's model name.</summary>
		public static string Model { get; set; } = System.Environment.MachineName;

		public class VERSION : Java.Lang.Object
		{
			public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
			public static string Release { get; set; } = "13";
		}
	}

	public sealed class CancellationSignal : Java.Lang.Object
	{
		public bool IsCanceled { get; private set; }
		public void Cancel() { IsCanceled = true; }
	}

	public abstract class CountDownTimer : Java.Lang.Object
	{
		System.Threading.Timer timer;
		DateTime end;
		protected CountDownTimer(long millisInFuture, long countDownInterval) { MillisInFuture = millisInFuture; CountDownInterval = countDownInterval; }
		public long MillisInFuture { get; }
		public long CountDownInterval { get; }
		public abstract void OnTick(long millisUntilFinished);
		public abstract void OnFinish();

		public CountDownTimer Start()
		{
			lock (this)
			{
				timer?.Dispose();
				end = DateTime.UtcNow.AddMilliseconds(MillisInFuture);
				timer = new System.Threading.Timer(_ => Tick(), null, 0, CountDownInterval);
			}
			return this;
		}

		void Tick()
		{
			var left = (long)(end - DateTime.UtcNow).TotalMilliseconds;
			lock (this)
			{
				if (timer == null)
					return;
				if (left <= 0)
				{
					timer.Dispose();
					timer = null;
				}
			}
			// the callbacks run on the UI thread, as the timer's handler does on a device
			Action call = left <= 0 ? (Action)OnFinish : () => OnTick(left);
			if (Looper.MainLooper != null)
				Looper.MainLooper.Post(call);
			else
				call();
		}

		public void Cancel()
		{
			lock (this)
			{
				timer?.Dispose();
				timer = null;
			}
		}
	}

	public class Environment : Java.Lang.Object
	{
		public static string DirectoryDownloads => "Download";
		/// <summary>The device's shared storage root.</summary>
		public static string ExternalStorageDirectory { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-storage");
		/// <summary>
		/// This stub creates the folder. Android only returns the path, and the caller must create
		/// the folder if it is missing.
		/// </summary>
		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(ExternalStorageDirectory, type)).FullName);
	}


	public enum WakeLockFlags { Partial = 1 }

	public sealed class PowerManager : Java.Lang.Object
	{
		public static PowerManager FromContext(Context context) => (PowerManager)context.GetSystemService(Context.PowerService);
		/// <summary>
		/// In this stub the level and the tag are ignored. Android uses the level to decide what
		/// the lock keeps awake.
		/// </summary>
		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

		public sealed class WakeLock : Java.Lang.Object
		{
			int count;
			bool referenceCounted = true;
			public bool IsHeld => count > 0;
			public void SetReferenceCounted(bool value) { referenceCounted = value; }
			public void Acquire() { count = referenceCounted ? count + 1 : 1; }
			/// <summary>
			/// In this stub, releasing a reference-counted lock that is not held does nothing.
			/// Android throws a RuntimeException for an under-locked wake lock.
			/// </summary>
			public void Release() { if (count > 0) count = referenceCounted ? count - 1 : 0; }
		}
	}

	public class Vibrator : Java.Lang.Object
	{
		public long VibratedMillis { get; private set; }
		/// <summary>
		/// In this stub, Vibrate only adds the time to VibratedMillis. Android runs the device's
		/// vibration motor.
		/// </summary>
		public void Vibrate(long milliseconds) { VibratedMillis += milliseconds; }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
		public string Scheme => text.IndexOf(':') > 0 ? text.Substring(0, text.IndexOf(':')) : null;
		public override string ToString() => text;
		public override bool Equals(object obj) => obj is Uri u && u.text == text;
		public override int GetHashCode() => text.GetHashCode();
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
	}

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>
		/// This stub always returns an object, whose IsConnected asks the host machine's network
		/// state. Android returns null when there is no active network.
		/// </summary>
		public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
	}
}

namespace Android.Net.Http
{
	internal static class NetHttpNamespace { }
}

namespace Android.Provider
{
	public sealed class ContactsContract : Java.Lang.Object
	{
		public sealed class Directory : Java.Lang.Object { }
	}

	public sealed class MediaStore : Java.Lang.Object { }
}

namespace Android.Preferences
{
	internal static class PreferencesNamespace { }
}
