/*
 * Same request shape as the template-based payment, but keyed by PictureId, and it reuses
 * SubmitPaymentPayFromBankAccount for the funding account.
 */
namespace DeviceBanking.DTO
{	
	public class AlliedBillPaySubmitPicturePayment {
		public string PictureId {
			get;
			set;
		}

		public string DeliveryOptionId {
			get;
			set;
		}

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
