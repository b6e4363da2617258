/*
 * Carries a withdrawal-limit message and an integer LimitedDebitCount.
 */
namespace DeviceBanking.DTO
{
    public class TransferDebitLimitResponse
    {
        public string WithdrawalLimitText { get; set; }
        public int LimitedDebitCount { get; set; }
    }
}
