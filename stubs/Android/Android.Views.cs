// Stand-in for the Android view system (Mono.Android: Android.Views, Android.Views.InputMethods, Android.Views.Animations).
// Views keep their state in fields and raise their listeners as C# events; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Flags]
	public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }

	public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4 }

	public enum Keycode { DpadCenter = 23, VolumeUp = 24, VolumeDown = 25, Back = 4, Camera = 27, Enter = 66, Del = 67 }

	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

	[Flags]
	public enum MetaKeyStates { None = 0, ShiftOn = 1, ScrollLockOn = 4194304 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	[Flags]
	public enum SoftInput { StateHidden = 2, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

	public enum SurfaceType { Normal = 0, PushBuffers = 3 }

	public enum WindowFeatures { NoTitle = 1 }

	[Flags]
	public enum WindowManagerFlags { Fullscreen = 1024 }

	public abstract class InputEvent : Java.Lang.Object { }

	public class KeyEvent : InputEvent
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEvent(KeyEventActions action, Keycode code, char unicodeChar) : this(action, code) { UnicodeChar = unicodeChar; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		public char UnicodeChar { get; }
		/// <summary>
		/// The meta state is ignored in this stub: the character given to the constructor comes
		/// back for any meta state, unlike Android, which looks the character up in the key map for
		/// that meta state.
		/// </summary>
		public int GetUnicodeChar(MetaKeyStates metaState) => UnicodeChar;
	}

	public sealed class MotionEvent : InputEvent
	{
		public MotionEvent(MotionEventActions action, float rawX, float rawY) { Action = action; RawX = rawX; RawY = rawY; }
		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked => Action;
		public float RawX { get; }
		public float RawY { get; }
	}

	public interface IViewParent : IJavaObject
	{
		void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
	}

	public interface IViewManager : IJavaObject { }

	public interface IWindowManager : IViewManager
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display();
	}

	public sealed class Display : Java.Lang.Object
	{
		/// <summary>The screen of the device; the host may change it.</summary>
		public static int ScreenWidthPixels = 1080, ScreenHeightPixels = 2340;
		public static float ScreenDensity = 2.75f;

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = ScreenWidthPixels;
			outMetrics.HeightPixels = ScreenHeightPixels;
			outMetrics.Density = ScreenDensity;
		}

		/// <summary>
		/// In Android the real metrics also count the system bars and can be larger than those of
		/// GetMetrics; this stub gives the same numbers for both.
		/// </summary>
		public void GetRealMetrics(DisplayMetrics outMetrics) => GetMetrics(outMetrics);
	}

	public class Window : Java.Lang.Object
	{
		readonly HashSet<WindowFeatures> features = new HashSet<WindowFeatures>();
		public WindowManagerFlags Flags { get; private set; }
		public SoftInput SoftInputMode { get; private set; }
		/// <summary>
		/// This stub always accepts the feature and returns true, unlike Android, which throws when
		/// a feature is requested after content has been added.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId)
		{
			features.Add(featureId);
			return true;
		}
		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Flags = (Flags & ~mask) | (flags & mask); }
		public void SetSoftInputMode(SoftInput mode) { SoftInputMode = mode; }
	}

	public abstract class LayoutInflater : Java.Lang.Object
	{
		/// <summary>Builds the view tree of a layout resource; the loader of the app's layouts sets it.</summary>
		public static Func<LayoutInflater, int, ViewGroup, View> LayoutLoader;

		protected LayoutInflater(Context context) { Context = context; }
		public Context Context { get; }
		/// <summary>The fragment whose view this inflater builds: the fragments its layout names are that fragment's children.</summary>
		internal AndroidX.Fragment.App.Fragment Fragment { get; set; }

		public static LayoutInflater From(Context context) => new Inflater(context);
		public static LayoutInflater FromContext(Context context) => From(context);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			if (LayoutLoader == null)
				throw new InvalidOperationException("No layout loader is set.");
			var view = LayoutLoader(this, resource, root);
			if (attachToRoot && root != null && view != root)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		sealed class Inflater : LayoutInflater
		{
			public Inflater(Context context) : base(context) { }
		}
	}

	public class View : Java.Lang.Object
	{
		static int nextGeneratedId = 1;
		static View focused;

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public Context Context { get; }
		public Resources Resources => Context?.Resources;
		public int Id { get; set; } = -1;
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public float Alpha { get; set; } = 1;
		public bool IsFocused { get; private set; }
		public Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public TextAlignment TextAlignment { get; set; }
		public GravityFlags ForegroundGravity { get; private set; }
		public int[] Padding { get; private set; } = new int[4];
		public int ScrollX { get; private set; }
		public int ScrollY { get; private set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public int Left { get; set; }
		public int Top { get; set; }
		/// <summary>
		/// The token depends only on the context being an Activity in this stub; Android gives a
		/// token only while the view is attached to a window.
		/// </summary>
		public IBinder WindowToken => Context is Android.App.Activity ? windowToken : null;
		readonly Binder windowToken = new Binder();

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;

		public bool HasOnClickListeners => Click != null;
		/// <summary>Stand-in only: a key listener is set, so the phone types into the view key by key.</summary>
		public bool HasOnKeyListeners => KeyPress != null;

		public bool PerformClick()
		{
			if (Click == null)
				return false;
			Click(this, EventArgs.Empty);
			return true;
		}

		/// <summary>Delivers a key to the view's KeyPress listeners; true when one handled it.</summary>
		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			if (KeyPress == null)
				return false;
			var args = new KeyEventArgs(true, e);
			KeyPress(this, args);
			return args.Handled;
		}

		/// <summary>
		/// This stub takes the focus and returns true for any view; Android returns false and
		/// leaves the focus alone when the view is not focusable or not visible.
		/// </summary>
		public bool RequestFocus()
		{
			if (!IsFocused)
			{
				// as on a device, the view that had the focus loses it first
				focused?.ClearFocus();
				focused = this;
				IsFocused = true;
				FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
			}
			return true;
		}

		public void ClearFocus()
		{
			if (IsFocused)
			{
				IsFocused = false;
				if (focused == this)
					focused = null;
				FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
			}
		}

		public virtual bool OnTouchEvent(MotionEvent e) => false;

		/// <summary>
		/// The counter starts at 1 and is incremented before it is read, so the first id given here
		/// is 2, whereas Android hands out 1 first.
		/// </summary>
		public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref nextGeneratedId);

		/// <summary>
		/// An id of -1 matches any view whose Id was never set in this stub, unlike Android, where
		/// findViewById with NO_ID (-1) always gives null.
		/// </summary>
		public virtual View FindViewById(int id) => id == Id ? this : null;
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
		public void SetBackgroundResource(int resid) { Background = resid == 0 ? null : Android.Content.Res.Resources.App.GetDrawable(resid); }
		public void SetForegroundGravity(GravityFlags gravity) { ForegroundGravity = gravity; }
		public void SetPadding(int left, int top, int right, int bottom) { Padding = new[] { left, top, right, bottom }; }
		public void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
		public void DestroyDrawingCache() { }

		/// <summary>
		/// This stub only adds up Left and Top up the parent chain; Android also subtracts each
		/// parent's scroll offset and adds the window's position.
		/// </summary>
		public void GetLocationOnScreen(int[] location)
		{
			int x = 0, y = 0;
			for (View v = this; v != null; v = v.Parent as View)
			{
				x += v.Left;
				y += v.Top;
			}
			location[0] = x;
			location[1] = y;
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, KeyEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public KeyEvent Event { get; }
		}
	}

	public abstract class ViewGroup : View, IViewParent, IViewManager
	{
		readonly List<View> children = new List<View>();

		protected ViewGroup(Context context) : base(context) { }
		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public int ChildCount => children.Count;
		public bool DisallowInterceptTouchEvent { get; private set; }

		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

		public virtual void AddView(View child) => AddView(child, -1);

		public virtual void AddView(View child, int index)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent.");
			child.Parent = this;
			// An index past the end appends the child in this stub, where Android throws an
			// IndexOutOfBoundsException.
			if (index < 0 || index > children.Count)
				children.Add(child);
			else
				children.Insert(index, child);
		}

		public virtual void AddView(View child, LayoutParams @params)
		{
			child.LayoutParameters = @params;
			AddView(child);
		}

		public virtual void RemoveView(View view)
		{
			if (children.Remove(view))
				view.Parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in children)
				child.Parent = null;
			children.Clear();
		}

		public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

		public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
		{
			DisallowInterceptTouchEvent = disallowIntercept;
			Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
		}

		public override View FindViewById(int id)
		{
			if (id == Id)
				return this;
			foreach (var child in children)
			{
				var found = child.FindViewById(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }
			public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	public interface ISurfaceHolder : IJavaObject
	{
		void AddCallback(ISurfaceHolderCallback callback);
		void RemoveCallback(ISurfaceHolderCallback callback);
		void SetSizeFromLayout();
		void SetType(SurfaceType type);
	}

	public interface ISurfaceHolderCallback : IJavaObject
	{
		void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height);
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}

	public class SurfaceView : View
	{
		public SurfaceView(Context context) : base(context) { Holder = new SurfaceHolder(); }
		public ISurfaceHolder Holder { get; }

		/// <summary>
		/// The callbacks are stored but never called in this stub, so SurfaceCreated,
		/// SurfaceChanged and SurfaceDestroyed never arrive, and SetSizeFromLayout does nothing.
		/// </summary>
		sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
		{
			public readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
			public SurfaceType Type { get; private set; }
			public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);
			public void RemoveCallback(ISurfaceHolderCallback callback) => Callbacks.Remove(callback);
			public void SetSizeFromLayout() { }
			public void SetType(SurfaceType type) { Type = type; }
		}
	}
}

namespace Java.Lang
{
	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	[Flags]
	public enum ShowFlags { Implicit = 1, Forced = 2 }

	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

	/// <summary>The soft keyboard: whether it is shown.</summary>
	public sealed class InputMethodManager : Java.Lang.Object
	{
		public bool IsSoftInputShown { get; private set; }

		/// <summary>
		/// The window token and the flags are ignored in this stub: any call hides the keyboard,
		/// and the result only says whether it was shown.
		/// </summary>
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			var wasShown = IsSoftInputShown;
			IsSoftInputShown = false;
			return wasShown;
		}

		/// <summary>
		/// The show and hide flags are ignored in this stub; each call just flips the shown state.
		/// </summary>
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { IsSoftInputShown = !IsSoftInputShown; }
	}
}

namespace Android.Views.Animations
{
	internal static class AnimationsNamespace { }
}
