/*
 * Result of an email change: a success flag, whether a confirmation code is still needed, and a
 * message.
 */
namespace DeviceBanking.DTO
{	
	public class ChangeEmailResponse
	{
		public bool Success;
		public bool NeedsConfirmationCode;
		public string Message;
	}
}
