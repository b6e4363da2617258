/*
 * Holds a session's id, timeout and version numbers, plus a long list of flags that switch
 * features on or off and report account or device state. Every field is public and, apart from
 * SessionID, starts at its language default: false, 0, null or DateTime.MinValue.
 */
using System;

namespace DeviceBanking.DTO
{
   	public class SessionData
	{
		public string SessionID;
		public int Timeout;
		public int ServiceVersion;
		/// <summary>
		/// ServiceVersion and LowestSupportedVersion are separate ints, and nothing here compares
		/// them.
		/// </summary>
		public int LowestSupportedVersion;
		public bool DeviceInvalid;
		public bool DeviceDisabled;
		public bool DeviceBankingEnabled;
		public bool DisableViewAccounts;
		public bool OneTimeTransfersEnabled;
		public bool ScheduledTransfersEnabled;
		public bool MobileDepositEnabled;
		public decimal DepositLimit;
		public bool CreatePassword;
		public bool AutoPostDeposits;
		public bool BillPayEnabled;
		public bool LockedOut;
		public bool PasswordExpired;
		/// <summary>
		/// The currency format codes are plain ints, and this class holds no mapping for them.
		/// </summary>
		public int CurrencyNegativeFormat;
		public int CurrencyPositiveFormat;
		public bool UserAdministrationEnabled;
		public bool AuthorizeEnabled;
		public bool AlliedBillPayEnabled;
		public bool ShowDebitLimits;
		public string DeviceNickname;
		public bool CardControlEnabled;
		public bool DocumentsEnabled;
		public bool MoneyDesktopEnabled;
        public string MoneyDesktopDisplayName;
        public bool StatementsEnabled;
        public bool SecureMessagesEnabled;
        public bool eAlertsEnabled;
		public bool P2PEnabled;
        public string P2PDisplayName;
        public bool SnapBalanceEnabled;
		public bool OffersAndAgreementsEnabled;
        public bool ChangeAddressEnabled;
		public bool AlternativeP2PEnabled;
		public bool HideMobileDepositSwitch;
		public bool CardControlAlertsEnabled;
		public bool CardControlTravelMemosEnabled;
		public bool iPaySSOEnabled;
		public bool TwoStepVerificationEnabled;
		public bool TwoStepVerificationSetup;
		public DateTime NextProcessingDate;
		public bool BillPayContactInformationEnabled;
		public bool ChangeMobilePhoneEnabled;
		public bool ShowMobileAddressFields;
		public string TwilioTextNumber;

		/// <summary>
		/// Starts SessionID as an empty string rather than null.
		/// </summary>
		public SessionData()
		{
			SessionID = string.Empty;
		}

		/// <summary>
		/// Stores id as given, with no check, so a null id stays null.
		/// </summary>
		public SessionData(string id)
		{
			SessionID = id;
		}
	}
}
