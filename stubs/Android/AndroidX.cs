// Stand-in for the AndroidX support libraries (Xamarin.AndroidX bindings: Fragment, AppCompat, RecyclerView, Core,
// Biometric, and the namespaces the code only imports). Fragment transactions run the fragment lifecycle and put the
// fragment's view into its container.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AndroidX.Fragment.App
{
	public class Fragment : Java.Lang.Object
	{
		public Fragment() { }

		public FragmentActivity Activity { get; internal set; }
		public Context Context => Activity;
		public Resources Resources => Activity?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to a context.");
		public FragmentManager FragmentManager { get; internal set; }
		public FragmentManager ChildFragmentManager => childManager ??= new FragmentManager(Activity, this);
		FragmentManager childManager;
		public Fragment ParentFragment { get; internal set; }
		public View View { get; internal set; }
		public int Id { get; internal set; }
		public string Tag { get; internal set; }
		public bool IsAdded { get; internal set; }
		public bool IsHidden { get; internal set; }
		public bool IsResumed { get; internal set; }
		/// <summary>
		/// Unlike AndroidX, which also requires the view to be attached to a window, this stub
		/// checks only the added and hidden flags and the view's visibility.
		/// </summary>
		public bool IsVisible => IsAdded && !IsHidden && View != null && View.Visibility == ViewStates.Visible;
		public Bundle Arguments { get; set; }

		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnHiddenChanged(bool hidden) { }
		public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

		public string GetString(int resId) => Resources.GetString(resId);
		public void StartActivity(Intent intent) => Activity.StartActivity(intent);
		public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityForResult(this, intent, requestCode);
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager supportFragmentManager;
		readonly Dictionary<int, Fragment> resultFragments = new Dictionary<int, Fragment>();

		public FragmentManager SupportFragmentManager => supportFragmentManager ??= new FragmentManager(this, null);

		internal void StartActivityForResult(Fragment fragment, Intent intent, int requestCode)
		{
			resultFragments[requestCode] = fragment;
			StartActivityForResult(intent, requestCode);
		}

		/// <summary>Hands a result to the fragment that asked for it, else to the activity.</summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
		{
			if (resultFragments.Remove(requestCode, out var fragment))
				fragment.OnActivityResult(requestCode, (int)resultCode, data);
			else
				base.OnActivityResult(requestCode, resultCode, data);
		}
	}

	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		readonly Fragment parent;
		readonly List<Fragment> fragments = new List<Fragment>();
		readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
		readonly Stack<FragmentTransaction> backStack = new Stack<FragmentTransaction>();
		int nextCommitId;

		internal FragmentManager(FragmentActivity activity, Fragment parent) { this.activity = activity; this.parent = parent; }

		public IList<Fragment> Fragments => fragments.AsReadOnly();
		public int BackStackEntryCount => backStack.Count;

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		public Fragment FindFragmentById(int id) => fragments.FindLast(f => f.Id == id);
		public Fragment FindFragmentByTag(string tag) => tag == null ? null : fragments.FindLast(f => f.Tag == tag);

		internal int Enqueue(FragmentTransaction transaction)
		{
			pending.Add(transaction);
			// the UI thread runs committed transactions after the code that committed them
			Android.OS.Looper.MainLooper?.Post(() => ExecutePendingTransactions());
			// AndroidX's commit returns the back stack entry id only when AddToBackStack was
			// called, and a negative number otherwise; this stub returns a running count for every
			// commit.
			return nextCommitId++;
		}

		/// <summary>Adds a fragment a layout names (&lt;fragment&gt;); its view takes the tag's place.</summary>
		internal View AddFromLayout(Fragment fragment, int id, string tag) => AddFragment(fragment, id, tag, true);

		/// <summary>Runs the committed transactions; the UI thread does this after the code that committed them.</summary>
		public bool ExecutePendingTransactions()
		{
			bool any = false;
			while (pending.Count > 0 && (activity == null || !activity.IsDestroyed))
			{
				var transaction = pending[0];
				pending.RemoveAt(0);
				Execute(transaction, false);
				any = true;
			}
			return any;
		}

		/// <summary>Undoes the last transaction put on the back stack; false when there is none.</summary>
		public bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (backStack.Count == 0)
				return false;
			Execute(backStack.Pop(), true);
			return true;
		}

		internal void Execute(FragmentTransaction transaction, bool reverse)
		{
			var ops = new List<FragmentTransaction.Op>(transaction.Ops);
			if (reverse)
				ops.Reverse();
			foreach (var op in ops)
			{
				var cmd = op.Cmd;
				if (reverse)
					cmd = cmd == FragmentTransaction.Command.Add ? FragmentTransaction.Command.Remove
						: cmd == FragmentTransaction.Command.Remove ? FragmentTransaction.Command.Add
						: cmd == FragmentTransaction.Command.Hide ? FragmentTransaction.Command.Show
						: cmd == FragmentTransaction.Command.Show ? FragmentTransaction.Command.Hide : cmd;
				switch (cmd)
				{
					case FragmentTransaction.Command.Add: AddFragment(op.Fragment, op.ContainerId, op.Tag); break;
					case FragmentTransaction.Command.Replace:
						foreach (var f in fragments.FindAll(f => f.Id == op.ContainerId))
							RemoveFragment(f);
						AddFragment(op.Fragment, op.ContainerId, op.Tag);
						break;
					case FragmentTransaction.Command.Remove: RemoveFragment(op.Fragment); break;
					case FragmentTransaction.Command.Hide: SetHidden(op.Fragment, true); break;
					case FragmentTransaction.Command.Show: SetHidden(op.Fragment, false); break;
				}
			}
			if (transaction.BackStackName != null && !reverse)
				backStack.Push(transaction);
		}

		View FindContainer(int containerId) => parent != null ? parent.View?.FindViewById(containerId) : activity.FindViewById(containerId);

		View AddFragment(Fragment fragment, int containerId, string tag, bool fromLayout = false)
		{
			if (fragments.Contains(fragment))
				throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment.GetType().Name);
			fragments.Add(fragment);
			fragment.Activity = activity;
			fragment.FragmentManager = this;
			fragment.ParentFragment = parent;
			fragment.Id = containerId;
			fragment.Tag = tag;
			fragment.IsAdded = true;
			fragment.IsHidden = false;
			fragment.OnCreate(null);
			var container = containerId == 0 || fromLayout ? null : FindContainer(containerId) as ViewGroup;
			if (containerId != 0 && container == null && !fromLayout)
				throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + containerId.ToString("x") + " for fragment " + fragment.GetType().Name);
			var inflater = LayoutInflater.From(activity);
			inflater.Fragment = fragment;
			var view = fragment.OnCreateView(inflater, container, null);
			fragment.View = view;
			if (view != null)
			{
				fragment.OnViewCreated(view, null);
				container?.AddView(view);
			}
			// This stub always runs an added fragment through OnStart and OnResume, whatever state
			// the activity is in, unlike AndroidX, which moves it only as far as its host's
			// current state.
			fragment.OnStart();
			fragment.OnResume();
			fragment.IsResumed = true;
			return view;
		}

		void RemoveFragment(Fragment fragment)
		{
			if (!fragments.Remove(fragment))
				return;
			if (fragment.IsResumed)
				fragment.OnPause();
			fragment.IsResumed = false;
			fragment.OnStop();
			if (fragment.View != null)
			{
				(fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View);
				fragment.OnDestroyView();
				fragment.View = null;
			}
			fragment.OnDestroy();
			fragment.IsAdded = false;
		}

		void SetHidden(Fragment fragment, bool hidden)
		{
			if (fragment.IsHidden == hidden)
				return;
			fragment.IsHidden = hidden;
			if (fragment.View != null)
				fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			fragment.OnHiddenChanged(hidden);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		internal enum Command { Add, Replace, Remove, Hide, Show }
		internal readonly struct Op
		{
			public Op(Command cmd, Fragment fragment, int containerId, string tag) { Cmd = cmd; Fragment = fragment; ContainerId = containerId; Tag = tag; }
			public readonly Command Cmd;
			public readonly Fragment Fragment;
			public readonly int ContainerId;
			public readonly string Tag;
		}

		readonly FragmentManager manager;
		internal readonly List<Op> Ops = new List<Op>();
		bool committed;

		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		internal string BackStackName { get; private set; }
		public int EnterAnimation { get; private set; }
		public int ExitAnimation { get; private set; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op_(Command.Add, fragment, containerViewId, tag);
		public FragmentTransaction Add(Fragment fragment, string tag) => Op_(Command.Add, fragment, 0, tag);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op_(Command.Replace, fragment, containerViewId, null);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op_(Command.Replace, fragment, containerViewId, tag);
		public FragmentTransaction Remove(Fragment fragment) => Op_(Command.Remove, fragment, 0, null);
		public FragmentTransaction Hide(Fragment fragment) => Op_(Command.Hide, fragment, 0, null);
		public FragmentTransaction Show(Fragment fragment) => Op_(Command.Show, fragment, 0, null);
		public FragmentTransaction AddToBackStack(string name) { BackStackName = name ?? ""; return this; }
		/// <summary>
		/// This stub only stores the animation ids and never plays an animation when the
		/// transaction runs, unlike AndroidX.
		/// </summary>
		public FragmentTransaction SetCustomAnimations(int enter, int exit) { EnterAnimation = enter; ExitAnimation = exit; return this; }

		/// <summary>Schedules the transaction; it runs when the manager executes its pending transactions.</summary>
		public int Commit()
		{
			CheckCommit();
			return manager.Enqueue(this);
		}

		/// <summary>
		/// This is the same as Commit here because this stub never checks for saved state; in
		/// AndroidX only Commit throws once the activity's state has been saved.
		/// </summary>
		public int CommitAllowingStateLoss() => Commit();

		public void CommitNow()
		{
			CheckCommit();
			// AndroidX's CommitNow throws when AddToBackStack was called; this stub instead runs
			// the transaction and then pushes it on the back stack.
			manager.Execute(this, false);
		}

		void CheckCommit()
		{
			if (committed)
				throw new Java.Lang.IllegalStateException("commit already called");
			committed = true;
		}

		FragmentTransaction Op_(Command cmd, Fragment fragment, int containerId, string tag)
		{
			if (fragment == null)
				throw new Java.Lang.IllegalArgumentException("fragment is null");
			Ops.Add(new Op(cmd, fragment, containerId, tag));
			return this;
		}
	}
}

namespace Java.Lang
{
	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message) { }
	}
}

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }

	public class AppCompatDialog : Android.App.Dialog
	{
		public AppCompatDialog(Context context) : base(context) { }
	}

	public class AlertDialog : AppCompatDialog
	{
		public readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
		protected AlertDialog(Context context) : base(context) { }
		public string Message { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			bool cancelable = true;
			readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context) { this.context = context; }
			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[DialogClickEventArgs.ButtonPositive] = (text, handler); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons[DialogClickEventArgs.ButtonNegative] = (text, handler); return this; }

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context) { Message = message };
				dialog.SetTitle(title);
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
}

namespace AndroidX.AppCompat.View
{
	internal static class AppCompatViewNamespace { }
}

namespace AndroidX.AppCompat.Widget
{
	internal static class AppCompatWidgetNamespace { }
}

namespace AndroidX.Biometric
{
	public class BiometricManager : Java.Lang.Object
	{
		public const int BiometricSuccess = 0;
		public const int BiometricErrorNoneEnrolled = 11;
		public const int BiometricErrorNoHardware = 12;

		/// <summary>Whether the device has a fingerprint reader and a finger enrolled; the host sets these.</summary>
		public static bool HasHardware, HasEnrolled;

		BiometricManager() { }
		public static BiometricManager From(Context context) => new BiometricManager();
		/// <summary>
		/// This stub ignores the authenticators argument, so the result comes only from the static
		/// HasHardware and HasEnrolled flags and not from the device.
		/// </summary>
		public int CanAuthenticate(int authenticators) => !HasHardware ? BiometricErrorNoHardware : !HasEnrolled ? BiometricErrorNoneEnrolled : BiometricSuccess;

		public static class Authenticators
		{
			public const int BiometricStrong = 15;
			public const int BiometricWeak = 255;
		}
	}
}

namespace AndroidX.ConstraintLayout.Widget
{
	public class Constraints : ViewGroup
	{
		public Constraints(Context context) : base(context) { }
	}
}

namespace AndroidX.Core.App
{
	internal static class CoreAppNamespace { }
}

namespace AndroidX.Core.Content
{
	public class ContextCompat : Java.Lang.Object
	{
		public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
	}
}

namespace AndroidX.Core.Hardware.Fingerprint
{
	internal static class FingerprintNamespace { }
}

namespace AndroidX.Core.View
{
	public class ViewCompat : Java.Lang.Object
	{
		internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Android.Views.View, ColorStateList> Tints = new System.Runtime.CompilerServices.ConditionalWeakTable<Android.Views.View, ColorStateList>();
		/// <summary>
		/// This stub only records the tint in a weak table for GetBackgroundTintList; unlike
		/// AndroidX, it never applies the tint to the view's background.
		/// </summary>
		public static void SetBackgroundTintList(Android.Views.View view, ColorStateList tint) => Tints.AddOrUpdate(view, tint);
		public static ColorStateList GetBackgroundTintList(Android.Views.View view) => Tints.TryGetValue(view, out var tint) ? tint : null;
	}
}

namespace AndroidX.Core.Widget
{
	public class CompoundButtonCompat : Java.Lang.Object
	{
		public static void SetButtonTintList(CompoundButton button, ColorStateList tint) { button.ButtonTintList = tint; }
	}
}

namespace AndroidX.RecyclerView.Widget
{
	public class RecyclerView : ViewGroup
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		Adapter adapter;
		readonly List<ItemDecoration> decorations = new List<ItemDecoration>();

		public RecyclerView(Context context) : base(context) { }

		public bool HasFixedSize { get; set; }
		public LayoutManager Layout { get; private set; }
		public IList<ItemDecoration> ItemDecorations => decorations.AsReadOnly();

		public Adapter GetAdapter() => adapter;
		/// <summary>Setting or notifying the adapter creates and binds a row per item (the list shows them all).</summary>
		public void SetAdapter(Adapter adapter)
		{
			if (this.adapter != null)
				this.adapter.DataSetChanged -= OnDataSetChanged;
			this.adapter = adapter;
			if (adapter != null)
				adapter.DataSetChanged += OnDataSetChanged;
			BindRows();
		}

		void OnDataSetChanged(object sender, EventArgs e) => BindRows();

		void BindRows()
		{
			RemoveAllViews();
			// Unlike AndroidX, which creates holders only for visible rows and recycles them, this
			// stub creates and binds a new holder for every item on each change.
			for (int i = 0; adapter != null && i < adapter.ItemCount; i++)
			{
				var row = adapter.CreateAndBind(this, i).ItemView;
				(row.Parent as ViewGroup)?.RemoveView(row);
				AddView(row);
			}
		}
		/// <summary>
		/// This stub only stores the layout manager, which takes no part in placing the rows,
		/// unlike AndroidX, where it measures and positions them.
		/// </summary>
		public void SetLayoutManager(LayoutManager layout) { Layout = layout; }
		public void AddItemDecoration(ItemDecoration decor) { decorations.Add(decor); }

		public abstract class Adapter : Java.Lang.Object
		{
			/// <summary>Raised by NotifyDataSetChanged, so the recycler view showing the adapter rebinds its rows.</summary>
			public event EventHandler DataSetChanged;
			public abstract int ItemCount { get; }
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			public virtual int GetItemViewType(int position) => 0;
			public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);

			/// <summary>Creates and binds the row holder for a position.</summary>
			public ViewHolder CreateAndBind(ViewGroup parent, int position)
			{
				var holder = OnCreateViewHolder(parent, GetItemViewType(position));
				holder.AbsoluteAdapterPosition = position;
				OnBindViewHolder(holder, position);
				return holder;
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder(Android.Views.View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
			public Android.Views.View ItemView { get; }
			public int AbsoluteAdapterPosition { get; internal set; } = -1;
		}

		public abstract class LayoutManager : Java.Lang.Object { }

		public abstract class ItemDecoration : Java.Lang.Object { }
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public LinearLayoutManager(Context context) { }
	}

	public class DividerItemDecoration : RecyclerView.ItemDecoration
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;
		public DividerItemDecoration(Context context, int orientation) { Orientation = orientation; }
		public int Orientation { get; }
	}
}

namespace AndroidX.Transitions
{
	internal static class TransitionsNamespace { }
}

namespace AndroidX.ViewPager.Widget
{
	public class ViewPager : ViewGroup
	{
		public ViewPager(Context context) : base(context) { }
	}
}
