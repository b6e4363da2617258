/*
 * Describes a payment request built from a template: AlliedBillPaySubmitPayment names the
 * template, delivery option, date and amount, and nests a SubmitPaymentPayFromBankAccount for the
 * funding account.
 */
namespace DeviceBanking.DTO
{	
	public class SubmitPaymentPayFromBankAccount {
		public string RoutingNumber {
			get;
			set;
		}

		public string AccountNumber {
			get;
			set;
		}

		public double AvailableBalance {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}
	}

	public class AlliedBillPaySubmitPayment {
		public string TemplateId {
			get;
			set;
		}

		public string DeliveryOptionId {
			get;
			set;
		}

		/// <summary>
		/// A string, so the date format is whatever the caller writes.
		/// </summary>
		public string ScheduleForDate {
			get;
			set;
		}

		public double Amount {
			get;
			set;
		}

		public SubmitPaymentPayFromBankAccount PayFromBankAccount {
			get;
			set;
		}
	}

}
