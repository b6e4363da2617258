/*
 * One side of a transfer: amount, formatted and raw account number and type, and the party's name
 * and email.
 */
namespace DeviceBanking.DTO
{
	public class P2PTransaction
	{
		public decimal Amount;
		public string FormattedAccountNumber;
		public string FormattedAccountType;
		public string Name;
		public string Email; // can be mobileemail
		public string AccountNumber;
		public AcctType AccountType;
	}
}
