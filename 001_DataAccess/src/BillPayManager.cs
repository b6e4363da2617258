/*
 * Keeps one shared bill-pay session: the user's credentials, the payment or transfer being built,
 * and cached lists of accounts, payees, and scheduled and past payments, all fetched through
 * TransactionManager. GetToken has to succeed first, because each later call sends the User it
 * fills in. The account and payee setters copy ids, names and numbers into CurrentPayment.
 * SubmitPayment, EditPayment and SubmitTransfer then add the credentials and send CurrentPayment
 * by ref. Account numbers are masked right after each fetch. Dates are either a plain processing
 * list or, for due-date institutions, a map from deliver-by date to processing date that follows
 * CurrentPayee.
 */
using DataAccess.wrBillPayService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DataAccess
{
    public class BillPayManager
    {
        #region Properties
        /// <summary>
        /// Holds the session credentials and product type. GetToken fills it and replaces it with
        /// an empty User when validation fails or throws, which makes TokenReceived false.
        /// </summary>
        private User User;

        /// <summary>
        /// True only when a User is loaded and its product is Business. The private setter writes
        /// Business for true and Consumer for false on the current User.
        /// </summary>
        public bool BusinessBillPay
        {
            get
            {
                return User != null
                    && User.Product == ProductTypes.Business;
            }
            private set
            {
                User.Product = value ? ProductTypes.Business : ProductTypes.Consumer;
            }
        }

        /// <summary>
        /// Needs both a non-empty token and a non-blank login, so a session that came back without
        /// an id never counts as received.
        /// </summary>
        public bool TokenReceived
        {
            get => User.Token != Guid.Empty
                && !string.IsNullOrWhiteSpace(User.Login);
        }

        public bool IsEditing;

        public Payment CurrentPayment = new Payment();
        public List<Payee> Payees = new List<Payee>();
        public List<Payment> ScheduledPayments = new List<Payment>();
        public List<Payment> HistoricPayments = new List<Payment>();
        public Payment SavedTransfer;
        public Payment SavedPayment;
        public Payment PaymentToStop;

        public Account _PayFromAccount;
        public Account PayFromAccount
        {
            get => _PayFromAccount;
            // Copies the account's id, name and number into CurrentPayment's From fields, so the
            // payment always follows the latest choice. The value must not be null.
            set
            {
                _PayFromAccount = value;
                CurrentPayment.From = value.Id;
                CurrentPayment.FromName = value.Name;
                CurrentPayment.FromNumber = value.Number;
            }
        }

        public Account _TransferToAccount;
        public Account TransferToAccount
        {
            get => _TransferToAccount;
            // Writes the same To fields that CurrentPayee writes, so whichever of the two is set
            // last decides the payment's destination.
            set
            {
                _TransferToAccount = value;
                CurrentPayment.To = _TransferToAccount.Id;
                CurrentPayment.ToName = _TransferToAccount.Name;
                CurrentPayment.ToNumber = _TransferToAccount.Number;
            }
        }

        /// <summary>
        /// Processing dates for institutions that are not due-date ones. LoadProcessDates fills
        /// them once, and Init keeps them.
        /// </summary>
        private List<DateTime> ProcessingDates;
        /// <summary>
        /// Maps each deliver-by date to the processing date that reaches it. LoadDeliveryDates
        /// builds it for one payee at a time.
        /// </summary>
        private Dictionary<DateTime, DateTime> DeliverByDates;

        /// <summary>
        /// For a due-date institution the chosen date is the arrival date. The setter then looks up
        /// its processing date in DeliverByDates, so the value must be one of its keys. Otherwise
        /// the value is the processing date itself. Example: picking a key whose mapped value is
        /// two days earlier sets EstimatedArrival to the key and Date to that earlier day.
        /// </summary>
        public DateTime PaymentDate
        {
            get
            {
                if (IsDueDateInstitution)
                {
                    return CurrentPayment.EstimatedArrival;
                }
                return CurrentPayment.Date;
            }
            set
            {
                if (IsDueDateInstitution)
                {
                    CurrentPayment.EstimatedArrival = value;
                    CurrentPayment.Date = DeliverByDates[value];
                }
                else
                {
                    CurrentPayment.Date = value;
                }
            }
        }
        public List<Account> PayFromAccounts { get; private set; }
        public List<Account> PayToAccounts { get; private set; }
        public List<Payment> Shortcuts { get; private set; }
        public List<RushOptions> RushOptionsList { get; private set; }
        public List<string> Disclosures { get; private set; }
        public bool IsDueDateInstitution { get; private set; }
        /// <summary>
        /// For due-date institutions every read calls LoadDeliveryDates, which fetches again if
        /// CurrentPayee has changed, and returns the deliver-by dates. Otherwise it returns the
        /// cached processing list.
        /// </summary>
        public List<DateTime> ProcessDates
        {
            get
            {
                if (IsDueDateInstitution)
                {
                    LoadDeliveryDates();
                    return DeliverByDates.Keys.ToList();
                }
                return ProcessingDates;
            }
        }
        /// <summary>
        /// The payee whose dates DeliverByDates currently holds. It is compared with CurrentPayee
        /// to decide whether to fetch again.
        /// </summary>
        private Payee CurrentDueDatePayee { get; set; }

        private Payee _CurrentPayee;
        public Payee CurrentPayee
        {
            get
            {
                return _CurrentPayee;
            }
            // Setting a payee copies its id, name and account into CurrentPayment's To fields.
            // Null clears the payee but leaves those fields as they were.
            set
            {
                _CurrentPayee = value;
                if (value != null)
                {
                    CurrentPayment.To = value.Id;
                    CurrentPayment.ToName = value.Name;
                    CurrentPayment.ToNumber = value.Account;
                }
            }
        }

        private static BillPayManager _instance;
        #endregion

        #region Constructors
        /// <summary>
        /// Built lazily under bp_lock, so threads reading it for the first time at the same moment
        /// share one instance.
        /// </summary>
        public static BillPayManager Instance
        {
            get
            {
                lock (bp_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new BillPayManager();
                    }
                    return _instance;
                }
            }
        }

        private static readonly object bp_lock = new object();

        /// <summary>
        /// Drops the shared instance. The next Instance read builds a new one through the
        /// constructor and Init.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
        }

        public BillPayManager()
        {
            Init();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Replaces the user and the rush options, and starts a blank saved payment and transfer.
        /// The date collections are created only when missing, so an existing instance keeps its
        /// cached dates.
        /// </summary>
        public void Init()
        {
            User = new User();
            RushOptionsList = new List<RushOptions>();
            if (ProcessingDates == null) ProcessingDates = new List<DateTime>();
            if (DeliverByDates == null) DeliverByDates = new Dictionary<DateTime, DateTime>();
            StartNewPayment();
            StartNewTransfer();
        }

        /// <summary>
        /// SavedPayment starts as a payment dated now; CurrentPayment is not touched.
        /// </summary>
        public void StartNewPayment()
        {
            SavedPayment = new Payment
            {
                Date = DateTime.Now,
                Type = PaymentType.Payment
            };
        }
        public void StartNewTransfer()
        {
            SavedTransfer = new Payment
            {
                Date = DateTime.Now,
                Type = PaymentType.Transfer
            };
        }

        /// <summary>
        /// Copies the session fields into User, then runs subscriber validation only when a login
        /// id came back. If there is no id, it returns false and the copied session fields stay in
        /// User.
        /// </summary>
        public bool GetToken()
        {
            try
            {
                var success = false;
                var session = TransactionManager.GetBillPayToken();
                User.Token = session.Token;
                User.Accepted = session.Accepted;
                User.Login = session.Id;
                BusinessBillPay = session.Business;
                if (!string.IsNullOrEmpty(session.Id))
                {
                    success = TransactionManager.SubscriberValidation(User);
                    if (!success)
                    {
                        User = new User();
                    }
                }
                return success;
            }
            catch
            {
                // Any exception, a null session included, leaves a fresh empty User.
                User = new User();
                return false;
            }
        }

        /// <summary>
        /// True when the service returns at least one disclosure.
        /// </summary>
        public bool GetDisclosures()
        {
            Disclosures = TransactionManager.GetBillPayDisclosures(User);
            return Disclosures.Count > 0;
        }

        /// <summary>
        /// Stamps the acceptance time on User and records the enrollment date before activating.
        /// The stamp stays even if activation fails.
        /// </summary>
        public bool ActivateMobileBillPay()
        {
            User.Accepted = DateTime.Now;
            TransactionManager.UpdateEnrollmentDate();
            return TransactionManager.ActivateMobileBillPay(User);
        }

        /// <summary>
        /// Fetches only when nothing is cached, and masks numbers right after the fetch so a cached
        /// list is never masked twice. An empty result is fetched again on the next call.
        /// </summary>
        public List<Account> GetPayFromAccounts()
        {
            if (PayFromAccounts == null || PayFromAccounts.Count == 0)
            {
                PayFromAccounts = TransactionManager.GetBillPayAccounts(User, AccountTypes.PayFrom);
                // Mask the accounts
                PayFromAccounts.ForEach(a => a.Number = MaskAccount(a.Number));
            }
            return PayFromAccounts;
        }

        public List<Account> GetPayToAccounts()
        {
            if (PayToAccounts == null || PayToAccounts.Count == 0)
            {
                PayToAccounts = TransactionManager.GetBillPayAccounts(User, AccountTypes.Outbound);
                // Mask the accounts
                PayToAccounts.ForEach(a => a.Number = MaskAccount(a.Number));
            }
            return PayToAccounts;
        }

        public List<Payee> FindPayees()
        {
            if (Payees == null || Payees.Count == 0)
            {
                Payees = TransactionManager.GetBillPayPayees(User);
                // Mask the accounts
                Payees.ForEach(p => p.Account = MaskAccount(p.Account));
            }
            return Payees;
        }

        /// <summary>
        /// Fetches again when the list is empty or forceRefresh is set. Each payment's from and to
        /// numbers are masked.
        /// </summary>
        public List<Payment> GetScheduled(bool forceRefresh = false)
        {
            if (ScheduledPayments.Count == 0 || forceRefresh)
            {
                ScheduledPayments = TransactionManager.GetScheduledPayments(User);
                ScheduledPayments.ForEach(sp => MaskPayment(sp));
            }
            return ScheduledPayments;
        }

        /// <summary>
        /// Keeps the last four characters behind "XXX-", so "123456789" becomes "XXX-6789". A value
        /// of four or fewer characters loses only its first character, so "1234" becomes "XXX-234".
        /// Null, empty and "NA" pass through unchanged.
        /// </summary>
        private string MaskAccount(string account)
        {
            if (!string.IsNullOrEmpty(account) && !account.Equals("NA"))
            {
                if (account.Length <= 4)
                {
                    account = account.Substring(1);
                }
                else
                {
                    account = account.Substring(account.Length - 4);
                }
                account = "XXX-" + account;
            }
            return account;
        }

        private void MaskPayment(Payment payment)
        {
            payment.FromNumber = MaskAccount(payment.FromNumber);
            payment.ToNumber = MaskAccount(payment.ToNumber);
        }

        /// <summary>
        /// Stamps User's login, token and product onto the payment. Because the payment goes by
        /// ref, the caller gets back whatever the service returns, masked only on success.
        /// </summary>
        public bool StopPayment(ref Payment pmt)
        {
            pmt.Login = User.Login;
            pmt.Token = User.Token;
            pmt.Product = User.Product;
            var success = TransactionManager.StopPayment(ref pmt);
            if (success)
            {
                MaskPayment(pmt);
            }
            return success;
        }

        /// <summary>
        /// Returns whether any shortcut is cached after the fetch.
        /// </summary>
        public bool GetShortcuts()
        {
            if (Shortcuts == null || Shortcuts.Count == 0)
            {
                Shortcuts = TransactionManager.GetBillPayShortcuts(User);
                Shortcuts.ForEach(p => MaskPayment(p));
            }
            return Shortcuts.Count > 0;
        }

        public List<Payment> GetPaymentHistory(bool forceRefresh = false)
        {
            if (HistoricPayments.Count == 0 || forceRefresh)
            {
                HistoricPayments = TransactionManager.GetPaymentHistory(User);
                HistoricPayments.ForEach(p => MaskPayment(p));
            }
            return HistoricPayments;
        }

        /// <summary>
        /// A non-due-date institution fetches processing dates once. An empty answer switches to
        /// delivery dates, which puts this instance on the due-date path.
        /// </summary>
        public bool LoadProcessDates()
        {
            bool showDates = false;
            if (ProcessingDates.Count == 0 && !IsDueDateInstitution)
            {
                var pdates = TransactionManager.GetBillPayProcessDates(User);
                if (pdates.Length > 0)
                {
                    ProcessingDates.AddRange(pdates);
                    showDates = true;
                }
                else
                {
                    // select the If Due Date dates
                    showDates = LoadDeliveryDates();
                }
            }
            else if (IsDueDateInstitution)
            {
                showDates = LoadDeliveryDates();
            }
            return showDates;
        }

        private bool LoadDeliveryDates()
        {
            // Set on every call, so once delivery dates are in use, PaymentDate and ProcessDates
            // take the due-date path for the rest of this instance's life.
            IsDueDateInstitution = true;
            // Dates are fetched when the payee changes or the last fetch returned no table; the
            // cached map is reused otherwise.
            if (CurrentPayee != null && CurrentPayee != CurrentDueDatePayee)
            {
                // A new map is built before the fetch. A null table leaves it empty and
                // CurrentDueDatePayee unchanged, so the next call tries again.
                DeliverByDates = new Dictionary<DateTime, DateTime>();
                var dddates = TransactionManager.GetDeliverByDates(User, CurrentPayee);
                if (dddates != null)
                {
                    CurrentDueDatePayee = CurrentPayee;
                    foreach (System.Data.DataRow row in dddates.Rows)
                    {
                        // Each row adds its DeliverByDate as the key and its ProcessDate as the
                        // value, both parsed from the row's text.
                        DeliverByDates.Add(DateTime.Parse(row["DeliverByDate"].ToString()), DateTime.Parse(row["ProcessDate"].ToString()));
                    }
                }                
            }
            return DeliverByDates.Count > 0;
        }

        public bool GetRushOptions()
        {
            bool success = true;
            // Options are fetched only when the payee has none cached; the payee returned
            // through the ref, with its flags, becomes CurrentPayee.
            if (CurrentPayee.RushOptions == RushOptions.None)
            {
                var payee = CurrentPayee;
                success = TransactionManager.GetDeliveryOptions(ref payee);
                CurrentPayee = payee;
            }
            // The list always starts with None, followed by each other flag set on the payee in
            // enum order; a payee with two flags set gives three entries. CurrentPayee must be
            // set.
            RushOptionsList.Clear();
            RushOptionsList.Add(RushOptions.None);
            foreach (RushOptions val in Enum.GetValues(typeof(RushOptions)))
            {
                if (CurrentPayee.RushOptions.HasFlag(val) && val != RushOptions.None)
                {
                    RushOptionsList.Add(val);
                }
            }
            return success;
        }

        /// <summary>
        /// The service fills CurrentPayment by ref; the payment is masked only on success.
        /// </summary>
        public bool GetLastPayment()
        {
            var success = TransactionManager.GetLastPayment(ref CurrentPayment);
            if (success)
            {
                MaskPayment(CurrentPayment);
            }
            return success;
        }

        /// <summary>
        /// Credentials are stamped on CurrentPayment before sending. The payment the service
        /// returns replaces it and is masked on success.
        /// </summary>
        public bool SubmitPayment()
        {
            CurrentPayment.Token = User.Token;
            CurrentPayment.Login = User.Login;
            CurrentPayment.Product = User.Product;
            var success = TransactionManager.SubmitPayment(ref CurrentPayment);
            if (success)
            {
                MaskPayment(CurrentPayment);
            }
            return success;
        }

        public bool EditPayment()
        {
            CurrentPayment.Token = User.Token;
            CurrentPayment.Login = User.Login;
            CurrentPayment.Product = User.Product;
            var success = TransactionManager.EditPayment(ref CurrentPayment);
            if (success)
            {
                MaskPayment(CurrentPayment);
            }
            return success;
        }

        /// <summary>
        /// Works like SubmitPayment, but sets the type to Transfer first.
        /// </summary>
        public bool SubmitTransfer()
        {
            CurrentPayment.Token = User.Token;
            CurrentPayment.Login = User.Login;
            CurrentPayment.Product = User.Product;
            CurrentPayment.Type = PaymentType.Transfer;
            var success = TransactionManager.SubmitTransfer(ref CurrentPayment);
            if (success)
            {
                MaskPayment(CurrentPayment);
            }
            return success;
        }

        /// <summary>
        /// Adds a space before each capital letter after the first character, so "PayFromAccount"
        /// becomes "Pay From Account" and "ABC" becomes "A B C".
        /// </summary>
        public string MakeReadable(string rawString)
        {
            StringBuilder newText = new StringBuilder();
            foreach (char c in rawString)
            {
                if (char.IsUpper(c) && newText.Length > 0)
                    newText.Append(" ");
                newText.Append(c);
            }
            return newText.ToString().Trim();
        }
        /// <summary>
        /// None becomes Standard. Every other value is matched by name, so the service enum must
        /// have a member with the same name.
        /// </summary>
        public DataAccess.wrBillPayService.RushOption ConvertRushOption(RushOptions opt)
        {
            if (opt == RushOptions.None)
            {
                return RushOption.Standard;
            }
            return (DataAccess.wrBillPayService.RushOption)Enum.Parse(typeof(DataAccess.wrBillPayService.RushOption), opt.ToString());
        }
        /// <summary>
        /// Turns the service value's ordinal n into 2 to the power n, so ordinal 0 gives 1 and
        /// ordinal 3 gives 8.
        /// </summary>
        public RushOptions ConvertRushOption(DataAccess.wrBillPayService.RushOption opt)
        {
            return (RushOptions)(int)Math.Pow(2, (int)opt);
        }
        #endregion
    }
}
