/*
 * Callback contract for a countdown: receives remaining seconds, then the final timeout.
 */
namespace AndroidMobileBanking
{
    public interface ITimeoutListener
    {
        void UpdateTimerText(long seconds);
        void OnTimeout();
    }
}
