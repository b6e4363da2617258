/*
 * Carries a decimal amount with the session id for an over-limit check.
 */
namespace DataAccess
{
	public class IsOverLimitRequest : InSessionRequest
	{
		public decimal Amount { get; set; }

		public IsOverLimitRequest(string sessionId, decimal amt) : base (sessionId)
		{
			Amount = amt;
		}
	}

}
