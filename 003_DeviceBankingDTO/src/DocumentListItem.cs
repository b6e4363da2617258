/*
 * One document list entry: its ID and name, plus the account's ID, masked number and nickname.
 */
namespace DeviceBanking.DTO
{
	public class DocumentListItem
	{
		public int ID { get; set; }
		
		public string Name { get; set; }
		
		public int AccountID { get; set; }

		public string MaskedAccountNumber { get; set; }

		public string AccountNickName { get; set; }
	}
}
