/*
 * One configured alert built from an eAlertTemplate, with chosen accounts, operator, amounts,
 * check number, note and delivery addresses.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	public class eAlertTrigger
	{
		public long ID { get; set; }
		
		public eAlertTemplate Template { get; set; }

		public List<Account> SelectedAccounts { get; set; }

		public bool AutoDelete { get; set; }

		/// <summary>
		/// These amounts are double while the template's defaults are decimal, so copying between
		/// them needs a conversion.
		/// </summary>
		public double Amount { get; set; }

		public double Amount2 { get; set; }

		public eAlertOperator Operator { get; set; }

		public int CheckNumber { get; set; }

		public string Note { get; set; }

		public string Email { get; set; }

		public string MobileEmail { get; set; }
	}
}
