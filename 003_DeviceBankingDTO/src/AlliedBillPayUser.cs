/*
 * Models a bill pay user record. AlliedBillPayUser holds identity, status flags and settings,
 * while Roles, PhoneNumbers and Links each wrap an Id and a Values list. No class here has a
 * constructor, so every nested object and list starts null and every bool starts false.
 */
using System;
using System.Collections.Generic;

namespace DeviceBanking.DTO
{	
	public class Roles {
		public string Id {
			get;
			set;
		}

		public List<string> Values {
			get;
			set;
		}
	}

	public class PhoneNumbers {
		public string Id {
			get;
			set;
		}

		public List<string> Values {
			get;
			set;
		}
	}

	/// <summary>
	/// href and rel are lower-case, so code that matches members by name must use these exact
	/// spellings.
	/// </summary>
	public class Link {
		public string Id {
			get;
			set;
		}

		public string href {
			get;
			set;
		}

		public string rel {
			get;
			set;
		}
	}

	public class Links {
		public string Id {
			get;
			set;
		}

		public List<Link> Values {
			get;
			set;
		}
	}

	public class AlliedBillPayUser {
		/// <summary>
		/// dollarSignId and Id are distinct properties, and nothing here keeps them in step.
		/// </summary>
		public string dollarSignId {
			get;
			set;
		}

		public string Id {
			get;
			set;
		}

		public string UserName {
			get;
			set;
		}

		public Roles Roles {
			get;
			set;
		}

		public PhoneNumbers PhoneNumbers {
			get;
			set;
		}

		public string FinancialInstitutionId {
			get;
			set;
		}

		public string Domain {
			get;
			set;
		}

		public string CustomerId {
			get;
			set;
		}

		public bool HasGoogleAuth {
			get;
			set;
		}

		public bool IsEnrolled {
			get;
			set;
		}

		public string EmailAddress {
			get;
			set;
		}

		public bool IsLockedOut {
			get;
			set;
		}

		public Links Links {
			get;
			set;
		}

		/// <summary>
		/// FirstName, LastName and Password are typed object while FullName is a string, so callers
		/// must cast before treating them as text.
		/// </summary>
		public object FirstName {
			get;
			set;
		}

		public object LastName {
			get;
			set;
		}

		public string FullName {
			get;
			set;
		}

		public object Password {
			get;
			set;
		}

		public string DisplayUserName {
			get;
			set;
		}

		public string ForeignKey {
			get;
			set;
		}

		public string TimeZone {
			get;
			set;
		}

		public bool IsUserTeller {
			get;
			set;
		}

		public bool IsDemo {
			get;
			set;
		}

		public bool IsForcePasswordChange {
			get;
			set;
		}

		public bool IsUserFIAdmin {
			get;
			set;
		}

		public bool IsPasswordExpired {
			get;
			set;
		}

		public object GPinKeyMask {
			get;
			set;
		}

		public bool PinEnabled {
			get;
			set;
		}

		public bool IsSSO {
			get;
			set;
		}

		public object CurrentTheme {
			get;
			set;
		}

		public string LimitId {
			get;
			set;
		}

		public bool IsPictureTipsHidden {
			get;
			set;
		}
	}

}
