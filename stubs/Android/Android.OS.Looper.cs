// Stand-in for Android's message loop (Mono.Android: Android.OS.Looper, Handler): the main looper is the app's UI
// thread, one thread that runs every posted action in order. Its SynchronizationContext makes `await` resume there.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
	public sealed class Looper : Java.Lang.Object
	{
		sealed class Message
		{
			public long When, Seq;
			public Action Action;
		}

		static readonly Stopwatch clock = Stopwatch.StartNew();
		[ThreadStatic] static Looper current;

		readonly object gate = new object();
		readonly List<Message> queue = new List<Message>();
		readonly Thread thread;
		long seq;
		int asyncVoids;
		bool running, quit;

		/// <summary>The app's UI thread; the host prepares it before the app starts.</summary>
		public static Looper MainLooper { get; private set; }
		/// <summary>What happens to an exception the UI thread does not catch (the app "crashes"); the host sets it.</summary>
		public static Action<Exception> UncaughtException;

		Looper(string name)
		{
			thread = new Thread(Loop) { Name = name, IsBackground = true };
			thread.Start();
		}

		public static Looper PrepareMainLooper() => MainLooper = new Looper("main");
		public static Looper MyLooper() => current;
		public bool IsCurrentThread => Thread.CurrentThread == thread;
		static long Now => clock.ElapsedMilliseconds;

		void Loop()
		{
			current = this;
			SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
			while (true)
			{
				Action action;
				lock (gate)
				{
					while (true)
					{
						if (quit)
							return;
						if (queue.Count > 0 && queue[0].When <= Now)
						{
							action = queue[0].Action;
							queue.RemoveAt(0);
							running = true;
							break;
						}
						Monitor.Wait(gate, queue.Count > 0 ? (int)Math.Max(1, queue[0].When - Now) : Timeout.Infinite);
					}
				}
				try
				{
					action();
				}
				catch (Exception e)
				{
					if (UncaughtException != null)
						UncaughtException(e);
					else
						Console.Error.WriteLine("FATAL EXCEPTION: main" + System.Environment.NewLine + e);
				}
				finally
				{
					lock (gate)
					{
						running = false;
						Monitor.PulseAll(gate);
					}
				}
			}
		}

		/// <summary>Queues an action to run on this looper's thread after a delay.</summary>
		public void Post(Action action, long delayMillis = 0)
		{
			lock (gate)
			{
				var m = new Message { When = Now + Math.Max(0, delayMillis), Seq = seq++, Action = action };
				int i = queue.Count;
				while (i > 0 && queue[i - 1].When > m.When)
					i--;
				queue.Insert(i, m);
				Monitor.PulseAll(gate);
			}
		}

		/// <summary>Drops the queued runs of an action.</summary>
		public void Remove(Action action)
		{
			lock (gate)
				queue.RemoveAll(m => m.Action == action);
		}

		/// <summary>True when the thread runs nothing, no async void method it started is still awaiting, and nothing is due within the given time.</summary>
		public bool IsIdle(long withinMillis)
		{
			lock (gate)
				return !running && Volatile.Read(ref asyncVoids) == 0 && (queue.Count == 0 || queue[0].When > Now + withinMillis);
		}

		/// <summary>Runs a function on this looper's thread and waits for its result (inline when already there).</summary>
		public T Invoke<T>(Func<T> func)
		{
			if (IsCurrentThread)
				return func();
			T result = default;
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { result = func(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				throw error;
			return result;
		}

		public void Quit()
		{
			lock (gate)
			{
				quit = true;
				Monitor.PulseAll(gate);
			}
		}

		sealed class LooperSynchronizationContext : SynchronizationContext
		{
			readonly Looper looper;
			public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
			public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => looper.Invoke(() => { d(state); return 0; });
			public override SynchronizationContext CreateCopy() => this;
			// an async void method (a click handler awaiting its worker) tells its start and end here
			public override void OperationStarted() => Interlocked.Increment(ref looper.asyncVoids);
			public override void OperationCompleted() => Interlocked.Decrement(ref looper.asyncVoids);
		}
	}

	public class Handler : Java.Lang.Object
	{
		readonly Looper looper;
		public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
		public Handler(Looper looper) { this.looper = looper ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"); }
		public Looper Looper => looper;

		public bool Post(Action action)
		{
			looper.Post(action);
			return true;
		}

		public bool PostDelayed(Action action, long delayMillis)
		{
			looper.Post(action, delayMillis);
			return true;
		}

		public void RemoveCallbacks(Action action) => looper.Remove(action);
	}
}
