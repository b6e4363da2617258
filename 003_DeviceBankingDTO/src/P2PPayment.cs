/*
 * A person-to-person payment made of two P2PTransaction legs, plus date, status, description and
 * SecretCode.
 */
using System;

namespace DeviceBanking.DTO
{
	public class P2PPayment
	{
		public long ID;
		public P2PTransaction WithdrawalTransaction;
		public P2PTransaction DepositTransaction;
		public DateTime? DraftedDate;
		public string Status;
		public string Description;
		public string SecretCode; // answer to secret question, if used

		/// <summary>
		/// Creates both legs up front so callers can fill their fields directly.
		/// </summary>
		public P2PPayment()
		{
			this.WithdrawalTransaction = new P2PTransaction();
			this.DepositTransaction = new P2PTransaction();
		}
	}
}
