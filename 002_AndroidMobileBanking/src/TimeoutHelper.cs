/*
 * Links a bound service to an ITimerConnector and runs a countdown that reports whole remaining
 * seconds to a listener. On connection the connector gets the service, is marked bound and has its
 * timer started with ShowTimeout. Disconnection stops that timer.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Uri = Android.Net.Uri;

namespace AndroidMobileBanking
{
    public class FragmentTimerConnection : Java.Lang.Object, IServiceConnection
    {
        ITimerConnector Parent;
		public FragmentTimerConnection(ITimerConnector activity)
        {
            Parent = activity;
        }

		/// <summary>
		/// With the connector detached, later connect and disconnect callbacks do nothing.
		/// </summary>
		public void Clean()
		{
			Parent = null;
		}

        public void OnServiceConnected(ComponentName className, IBinder binder)
        {
            if (Parent != null)
            {
                Parent.Service = ((TimeoutBinder)binder).GetService();
                Parent.Bound = true;
                Parent.Service.StartTimer(Parent.ShowTimeout);
            }
        }

        public void OnServiceDisconnected(ComponentName className)
        {
			if (Parent != null)
				if (Parent.Service != null)
					Parent.Service.StopTimer();
		}
    }

	public class Timer : CountDownTimer
	{
		ITimeoutListener listener;
		public long tMinus;

		public Timer(long time, long interval, ITimeoutListener listener) : base(time, interval)
		{
			this.listener = listener;
			// tMinus holds whole seconds, e.g. a time of 30000 gives 30.
			this.tMinus = time / 1000;
		}

		public void Stop()
		{
			// The listener is cleared before Cancel, so a tick or finish that still arrives is not
			// reported.
			this.listener = null;
			Cancel();
		}

		public override void OnTick(long millisUntilFinished)
		{
			if (listener != null)
				listener.UpdateTimerText((millisUntilFinished) / 1000);
			this.tMinus = millisUntilFinished / 1000;
		}

		public override void OnFinish()
		{
			if (listener != null)
				listener.OnTimeout();
		}
	}
}
