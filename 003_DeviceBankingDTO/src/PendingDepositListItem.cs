/*
 * One row of a deposit list: date, account type, masked account number, custom text and decimal
 * amount.
 */
using System;

namespace DeviceBanking.DTO
{
	public class PendingDepositListItem
	{
		public DateTime Date { get; set; }

		public string AccountType { get; set; }

		public string MaskedAccountNumber { get; set; }

		public string CustomText { get; set; }

		public decimal Amount { get; set; }
	}
}
