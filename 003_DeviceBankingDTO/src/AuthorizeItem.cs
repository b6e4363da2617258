/*
 * Holds one authorization list entry as public fields: batch, type, dates, drafting user, count,
 * amount and parties, with isACH flagging its kind.
 */
using System;

namespace DeviceBanking.DTO
{	
	public class AuthorizeItem
	{
		public bool isACH;
		public long ID;
		public string BatchName;
		public string Type;
		public DateTime EffectiveDate;
		public DateTime DraftedDate;
		public string DraftedUser;
		public long TransactionCount;
		public decimal Amount;
		public string RecipientBank;
		public string FromAccount;
		public string PayTo;
	}
}
