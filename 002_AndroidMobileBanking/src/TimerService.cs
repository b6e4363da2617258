/*
 * Runs a session timeout callback on an Android Handler from a bound service. Clients bind, get
 * the service through TimeoutBinder.GetService, and call StartTimer with the action for the
 * current screen. ResetTimer reposts that action to fire at TransactionManager.Expiration, and
 * unbinding removes any pending post.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace AndroidMobileBanking
{
    [Service]
    public class TimerService : Service
    {
        private TimeoutBinder Binding;
        private Android.OS.Handler timeoutHandler;
        private Action OnTimeout;

		public TimerService() : base()
        {
            Binding = new TimeoutBinder(this);
        }

		/// <summary>
		/// This constructor is used when the runtime wraps an existing Java object, so it must
		/// create the binder too.
		/// </summary>
		public TimerService(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
            Binding = new TimeoutBinder(this);
        }

        public override IBinder OnBind(Intent intent)
        {
            return Binding;
        }

        public override bool OnUnbind(Intent intent)
        {
            if (timeoutHandler != null)
            {
                timeoutHandler.RemoveCallbacks(OnTimeout);
                timeoutHandler.Dispose();
            }
            return base.OnUnbind(intent);
        }

        /// <summary>
        /// The previous screen's pending callback is removed, then the new one is stored before
        /// ResetTimer, which posts it.
        /// </summary>
        public void StartTimer(Action onTimeout)
        {
            StopTimer();
            OnTimeout = onTimeout;
            ResetTimer();
        }

        public void StopTimer()
        {
            if (timeoutHandler != null)
                timeoutHandler.RemoveCallbacks(OnTimeout);
        }

        public void ResetTimer()
        {
            // The delay is the time left until Expiration. Example: 90 seconds ahead is
            // 900,000,000 ticks, and dividing by 10,000 ticks per millisecond gives 90,000 ms.
            long timeoutMilliseconds = (DataAccess.TransactionManager.Expiration.Ticks - DateTime.Now.Ticks) / TimeSpan.TicksPerMillisecond;

            // The Handler is created on the first reset, on the calling thread's looper. StopTimer
            // does nothing before that first reset.
            if (timeoutHandler == null)
                timeoutHandler = new Android.OS.Handler();
            // The pending post is removed before the new one is made, so each reset moves the
            // deadline later instead of adding a second callback.
            timeoutHandler.RemoveCallbacks(OnTimeout);
            timeoutHandler.PostDelayed(OnTimeout, timeoutMilliseconds);
        }
    }

    public class TimeoutBinder : Binder
    {
        private TimerService Service;

        public TimeoutBinder(TimerService serv)
        {
            Service = serv;
        }

        public TimerService GetService()
        {
            return Service;
        }
    }
}
