/*
 * Result of a password reset: a success flag and a message.
 */
namespace DeviceBanking.DTO
{	
	public class ResetPasswordResponse
	{
		public bool Success;
		public string Message;
	}
}
