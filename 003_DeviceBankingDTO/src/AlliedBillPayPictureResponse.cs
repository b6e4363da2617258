/*
 * Holds the result of a bill picture submission as flat settable properties, nesting the Coupon,
 * DeliveryOptions, RawResponse, AlliedResponse and Responses objects. No member has logic, so
 * every value is exactly what a caller or deserializer assigned.
 */
using System;

namespace DeviceBanking.DTO
{	
	public class AlliedBillPayPictureResponse {
		public string PictureId {
			get;
			set;
		}

		public string Status {
			get;
			set;
		}

		public string Message {
			get;
			set;
		}

		/// <summary>
		/// Typed object, like ProcessingFinished, ProcessedOn and PaymentId, so a consumer must
		/// check the runtime type before using the value.
		/// </summary>
		public object ScanStatus {
			get;
			set;
		}

		public Coupon Coupon {
			get;
			set;
		}

		public int PictureSize {
			get;
			set;
		}

		/// <summary>
		/// Kept as a string, not a DateTime, so no parsing or format check happens here.
		/// </summary>
		public string CreatedOn {
			get;
			set;
		}

		public object ProcessingFinished {
			get;
			set;
		}

		public DeliveryOptions DeliveryOptions {
			get;
			set;
		}

		public string GreyScaleImageUri {
			get;
			set;
		}

		public string OriginalImageUri {
			get;
			set;
		}

		public string UserName {
			get;
			set;
		}

		public string Domain {
			get;
			set;
		}

		public object ProcessedOn {
			get;
			set;
		}

		public string ProcessingTime {
			get;
			set;
		}

		public RawResponse RawResponse {
			get;
			set;
		}

		public AlliedResponse AlliedResponse {
			get;
			set;
		}

		public Responses Responses {
			get;
			set;
		}

		public bool ResultedInPayment {
			get;
			set;
		}

		public object PaymentId {
			get;
			set;
		}

		public string Id {
			get;
			set;
		}

		public string EventSourceId {
			get;
			set;
		}

		public int Version {
			get;
			set;
		}

		public int InitialVersion {
			get;
			set;
		}
	}
}
