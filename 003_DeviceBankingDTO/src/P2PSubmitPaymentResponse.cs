/*
 * Result of submitting a person-to-person payment: a success flag and a message.
 */
namespace DeviceBanking.DTO
{
	public class P2PSubmitPaymentResponse
	{
		public bool Success;
		public string Message;
	}
}
