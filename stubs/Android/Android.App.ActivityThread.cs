// Stand-in for Android's activity manager (android.app.ActivityThread and the system's task stack): creates activities
// from intents on the UI thread, keeps the back stack, runs the lifecycle, delivers results and binds services.
// Intents for other apps (browser, dialer, store, camera) go to the host, which plays those apps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public sealed class ActivityThread
	{
		readonly List<Activity> stack = new List<Activity>();
		readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
		readonly Dictionary<IServiceConnection, (Service Service, Intent Intent)> connections = new Dictionary<IServiceConnection, (Service, Intent)>();

		/// <summary>The running app's activity manager; the host creates it.</summary>
		public static ActivityThread Current { get; private set; }

		public ActivityThread(Looper looper)
		{
			Looper = looper;
			Current = this;
		}

		public Looper Looper { get; }
		/// <summary>The intents for other apps, in order; the host reads them.</summary>
		public readonly List<Intent> ExternalIntents = new List<Intent>();
		/// <summary>Every activity started, in order; the host reads them.</summary>
		public readonly List<Type> Launched = new List<Type>();
		/// <summary>Answers an intent for another app that was started for a result (a photo...); null means cancelled.</summary>
		public Func<Intent, (Result Code, Intent Data)?> ExternalResult;
		/// <summary>The activities from the bottom of the back stack to the top (UI thread only).</summary>
		public IReadOnlyList<Activity> Stack => stack;
		public Activity Top => stack.LastOrDefault();

		internal static ActivityThread Require() => Current ?? throw new NotImplementedException("Starting activities, services and the UI thread need the host.");

		public void Post(Action action) => Looper.Post(action);

		internal void StartActivity(Activity caller, Intent intent, int requestCode)
		{
			if (intent.ComponentType == null)
			{
				lock (ExternalIntents)
					ExternalIntents.Add(intent);
				if (requestCode >= 0 && caller != null)
					Post(() =>
					{
						var answer = ExternalResult?.Invoke(intent);
						caller.PerformActivityResult(requestCode, answer?.Code ?? Result.Canceled, answer?.Data);
					});
				return;
			}
			Post(() => Launch(caller, intent, requestCode));
		}

		/// <summary>Starts the activity an intent names on top of the stack: the old top pauses, the new one is created,
		/// started and resumed, then the old top stops (and finishes if it has no history).</summary>
		public void Launch(Activity caller, Intent intent, int requestCode)
		{
			var previous = Top;
			if (previous != null && previous.IsResumed)
				previous.PerformPause();
			var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
			activity.Intent = intent;
			activity.NoHistory = intent.ComponentType.GetCustomAttribute<ActivityAttribute>()?.NoHistory ?? false;
			if (requestCode >= 0)
			{
				activity.ResultTo = caller;
				activity.RequestCode = requestCode;
			}
			stack.Add(activity);
			lock (Launched)
				Launched.Add(intent.ComponentType);
			activity.PerformCreate(null);
			if (!activity.IsFinishing)
			{
				activity.PerformStart();
				activity.PerformResume();
			}
			if (previous != null && stack.Contains(previous) && previous != Top)
			{
				previous.PerformStop();
				if (previous.NoHistory)
					previous.Finish();
			}
		}

		internal void Finish(Activity activity) => Post(() => Remove(activity));

		void Remove(Activity activity)
		{
			int i = stack.IndexOf(activity);
			if (i < 0)
				return;
			bool top = i == stack.Count - 1;
			if (activity.IsResumed)
				activity.PerformPause();
			stack.RemoveAt(i);
			if (activity.ResultTo != null && stack.Contains(activity.ResultTo))
				activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
			if (top && Top != null && !Top.IsResumed && !Top.IsFinishing)
			{
				Top.PerformStart();
				Top.PerformResume();
			}
			activity.PerformStop();
			activity.PerformDestroy();
		}

		/// <summary>The back key: the top activity decides (by default it finishes).</summary>
		public void Back() => Top?.OnBackPressed();

		internal bool BindService(Intent intent, IServiceConnection connection)
		{
			var type = intent.ComponentType;
			if (type == null || !typeof(Service).IsAssignableFrom(type))
				return false;
			Post(() =>
			{
				if (!services.TryGetValue(type, out var service))
					services[type] = service = (Service)Activator.CreateInstance(type);
				connections[connection] = (service, intent);
				var binder = service.OnBind(intent);
				connection.OnServiceConnected(new ComponentName(Application.Context?.PackageName, type.FullName), binder);
			});
			return true;
		}

		internal void UnbindService(IServiceConnection connection) => Post(() =>
		{
			if (connections.Remove(connection, out var bound) && !connections.Values.Any(c => c.Service == bound.Service))
			{
				bound.Service.OnUnbind(bound.Intent);
				services.Remove(bound.Service.GetType());
			}
		});
	}
}
