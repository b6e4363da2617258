/*
 * Carries the fields for editing a payee: AlliedBillPayUpdatePayee holds names, account numbers,
 * notification email and memo, and nests an UpdatePayeePayToAddress for the mailing address.
 */
namespace DeviceBanking.DTO
{	
	public class UpdatePayeePayToAddress {
		public string Address1 {
			get;
			set;
		}

		public string Address2 {
			get;
			set;
		}

		public string City {
			get;
			set;
		}

		public string State {
			get;
			set;
		}

		public string PostalCode {
			get;
			set;
		}
	}

	public class AlliedBillPayUpdatePayee {
		public string PayToName {
			get;
			set;
		}

		public string DisplayName {
			get;
			set;
		}

		public string PayToAccountNumber {
			get;
			set;
		}

		public string NotificationEmail {
			get;
			set;
		}

		public string MemoField {
			get;
			set;
		}

		/// <summary>
		/// Stays null until assigned; nothing here creates it.
		/// </summary>
		public UpdatePayeePayToAddress PayToAddress {
			get;
			set;
		}

		public string PayFromAccountNumber {
			get;
			set;
		}

		public string PayFromRoutingNumber {
			get;
			set;
		}
	}

}
