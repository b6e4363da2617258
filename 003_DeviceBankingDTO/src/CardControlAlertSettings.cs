/*
 * Public fields choosing alert channels, plus an int threshold that stays 0 until set.
 */
namespace DeviceBanking.DTO
{	
	public class CardControlAlertSettings
	{
		public bool primaryEmail;
		public bool secondaryEmail;
		public bool sms;
		public int highDollarThreshold;
	}
}
