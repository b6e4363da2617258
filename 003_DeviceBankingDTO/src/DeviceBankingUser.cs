/*
 * Public fields for a user name, a full name and a lock flag that starts false.
 */
namespace DeviceBanking.DTO
{
	public class DeviceBankingUser
	{
		public string UserName;
		public string FullName;
		public bool Locked;
	}
}
