/*
 * Exposes a TimerService, whether it is bound, and a way to show the timeout.
 */
using Android.Content;
using Android.OS;

namespace AndroidMobileBanking
{
    public interface ITimerConnector
    {
        TimerService Service { get; set; }
        bool Bound { get; set; }
        void ShowTimeout();
    }
}
