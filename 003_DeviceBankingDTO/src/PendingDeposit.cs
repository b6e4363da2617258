/*
 * A deposit waiting to post, keyed by the Guid of its image.
 */
using System;

namespace DeviceBanking.DTO
{
	public class PendingDeposit
	{
		public Guid ImageKey;
		public string AccountTitle;
		public long AmountInCents;
		public string Memo;

		public PendingDeposit() { }

		/// <summary>
		/// Copies each argument straight into its field, with no check or scaling.
		/// </summary>
		public PendingDeposit(Guid id, string acctDesc, long amt, string memo)
		{
			ImageKey = id;
			AccountTitle = acctDesc;
			AmountInCents = amt;
			Memo = memo;
		}
	}
}
