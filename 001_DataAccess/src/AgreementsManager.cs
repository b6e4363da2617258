using DeviceBanking.DTO;
using System.Linq;

namespace DataAccess
{
    /// <summary>
    /// Class used to manage the user's banking and deposit agreements and enrollment
    /// </summary>
    public static class AgreementsManager
    {
        #region properties ===============================================================
        /// <summary>
        /// Holds the details of the User's Banking Agreement settings
        /// </summary>
        public static UserAgreement BankingAgreement { get; private set; }
        /// <summary>
        /// Holds the details of the User's Deposit Agreement settings
        /// </summary>
        public static UserAgreement DepositAgreement { get; private set; }
        /// <summary>
        /// Holds whether or not the user has accepted the Banking Agreement during this session
        /// </summary>
        public static bool BankingAgreementAccepted { get; set; }
        /// <summary>
        /// Holds whether or not the user has accepted the Deposit Agreement during this session
        /// </summary>
        public static bool DepositAgreementAccepted { get; set; }
        /// <summary>
        /// Holds whether or not the user has the option to enroll remotely
        /// </summary>
        public static bool RemoteEnrollEnabled { get; set; }
        /// <summary>
        /// Shows if Banking Access is turned on and the user has not accepted the agreements yet.
        /// </summary>
        public static bool UserAgreementRequired
        {
            get
            {
                // Dereferences BankingAgreement without a null check, so this throws until
                // GetUserAgreements has loaded it; check AgreementsLoaded first after Reset.
                return TransactionManager.AllowAccess
                    && BankingAgreement.AgreementRequired
                    && !BankingAgreement.Enrolled
                    && !BankingAgreementAccepted;
            }
        }
        /// <summary>
        /// Shows if Deposit Services are turned on and the user has not accepted the agreements yet.
        /// </summary>
        public static bool DepositAgreementRequired
        {
            get
            {
                // Dereferences DepositAgreement without a null check, so reading this before the
                // agreements are loaded throws.
                return TransactionManager.AllowDeposit
                    && DepositAgreement.AgreementRequired
                    && !DepositAgreement.Enrolled
                    && !DepositAgreementAccepted;
            }
        }

        /// <summary>
        /// Shows if user is enrolled for Banking and is awaiting approval
        /// </summary>
        public static bool UserAgreementPending
        {
            get
            {
                // Enrolled but not yet Approved counts as pending; this does not consult
                // TransactionManager.AllowAccess.
                return BankingAgreement.Enrolled
                    && !BankingAgreement.Approved;
            }
        }

        /// <summary>
        /// Shows if user is enrolled for Deposit and is awaiting approval
        /// </summary>
        public static bool DepositAgreementPending
        {
            get
            {
                return DepositAgreement.Enrolled
                    && !DepositAgreement.Approved;
            }
        }

        /// <summary>
        /// Shows if both the Banking and Deposit Agreements have been loaded from the web service
        /// </summary>
        public static bool AgreementsLoaded
        {
            get
            {
                // Both must be non-null; one missing agreement type in the service list makes the
                // whole load report failure.
                return BankingAgreement != null
                    && DepositAgreement != null;
            }
        }

        /// <summary>
        /// Shows if the user can automatically enroll in Banking (no agreement accepted required)
        /// </summary>
        public static bool AutoRegisterUser
        {
            get { return BankingAgreement.AutoRegisterUser; }
        }

        /// <summary>
        /// Shows if the user can automatically enroll in Deposit (no agreement accepted required)
        /// </summary>
        public static bool AutoRegisterDeposit
        {
            get { return DepositAgreement.AutoRegisterUser; }
        }

        /// <summary>
        /// Shows if the Deposit Agreement is set to be delayed
        /// </summary>
        public static bool DelayDepositAgreement
        {
            get { return DepositAgreement.Delay; }
        }
        #endregion

        #region constructors =============================================================
        /// <summary>
        /// Static constructor, resets the held state
        /// </summary>
        static AgreementsManager()
        {
            // Runs once per process; later sessions must call Reset explicitly to drop the
            // previous user's agreements.
            Reset();
        }
        #endregion

        #region methods ==================================================================
        /// <summary>
        /// Resets the properties the class is holding onto
        /// </summary>
        public static void Reset()
        {
            // RemoteEnrollEnabled is not cleared here and keeps its last loaded value across
            // Reset.
            BankingAgreement = null;
            DepositAgreement = null;
            BankingAgreementAccepted = false;
            DepositAgreementAccepted = false;
        }
        /// <summary>
        /// Retrieves the Banking and Deposit agreement settings
        /// </summary>
        /// <returns>TRUE if both agreements were successfully loaded; otherwise, FALSE</returns>
        public static bool GetUserAgreements()
        {
#pragma warning disable CS8604 // Possible null reference argument.
            // A failed call gives no list, which reads as an empty one.
            var list = TransactionManager.GetUserAgreements() ?? new List<UserAgreement>();

            // If the list holds duplicates of a type, only the first one is used.
            BankingAgreement = list.FirstOrDefault(ua => ua.Type == EnrollType.Banking);
            DepositAgreement = list.FirstOrDefault(ua => ua.Type == EnrollType.Deposit);
            // The remote-enroll flag is taken from whichever agreement comes first, not from a
            // specific type; an empty list leaves it as it was.
            if (list.Count > 0 && list[0] != null)
            {
                RemoteEnrollEnabled = list[0].AllowRemoteEnroll;
            }
            // Even when false, whichever agreement was found stays assigned and the other is null.
            return AgreementsLoaded;
#pragma warning restore CS8604 // Possible null reference argument.
        }

        /// <summary>
        /// Enrolls the user in the service specified if that service is allowed
        /// </summary>
        /// <returns>TRUE, if user is successfully enrolled; otherwise, FALSE</returns>
        public static bool EnrollUser(EnrollType type)
        {
            TransactionManager.LogInfo("Enrolling user in " + type.ToString());
            bool success;
            if (type == EnrollType.Both)
            {
                // A single combined service call is made only when both services are allowed;
                // otherwise each type is enrolled separately. The && short-circuits, so Deposit is
                // not attempted once Banking fails.
                success = (TransactionManager.AllowAccess
                    && TransactionManager.AllowDeposit ? TransactionManager.EnrollUser(type)
                    : (EnrollUser(EnrollType.Banking) && EnrollUser(EnrollType.Deposit)));
            }
            else if (type == EnrollType.Banking)
            {
                // A disallowed service reports failure without calling the service.
                success = (TransactionManager.AllowAccess ? TransactionManager.EnrollUser(type) : false);
            }
            else if (type == EnrollType.Deposit)
            {
                success = (TransactionManager.AllowDeposit ? TransactionManager.EnrollUser(type) : false);
            }
            else
            {
                success = false;
            }
            TransactionManager.LogInfo("Enrollment result = " + success.ToString());
            return success;
        }
        #endregion
    }
}
