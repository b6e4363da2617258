/*
 * Public string fields for the primary email, the secondary email and the SMS contact, null until
 * set.
 */
namespace DeviceBanking.DTO
{	
	public class CardControlContactInformation
	{
		public string PrimaryEmail;
		public string SecondaryEmail;
		public string SMS;
	}
}
