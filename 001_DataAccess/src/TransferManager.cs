/*
 * Holds one transfer being entered as process-wide static properties, so every caller shares that
 * single transfer. It also schedules, cancels, validates and logs transfers. The static
 * constructor and Reset supply the defaults, then callers fill the amount, accounts, dates and
 * recurrence and may check them with the two Verify methods. ScheduleTransfer submits a
 * ScheduledTransfer and, for same-day ones, adjusts cached balances from the static state. For
 * loan deposits, LoadLoanPaymentOptions fills LoanOptionsStrings and SetLoanPaymentType maps a
 * chosen index back to the enum.
 */
using DeviceBanking.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace DataAccess
{
    public static class TransferManager
    {
        public static bool AllowOneTimeTrsfs
        {
            get { return TransactionManager.SessionData.OneTimeTransfersEnabled; }
        }

        public static bool AllowScheduledTrsfs
        {
            get { return TransactionManager.SessionData.ScheduledTransfersEnabled; }
        }

        public static bool Recurring { get; set; }

        public static bool Notify { get; set; }

        public static WebCommInterval Frequency { get; set; }

        public static int FreqSpinnerPos { get; set; }

        public static int EndSpinnerPos { get; set; }

        public static int Count { get; set; }

        public static decimal Amount { get; set; }

        public static Account DepositAccount { get; set; }

        public static string Description { get; set; }

        public static Account WithdrawalAccount { get; set; }

        public static List<ScheduledTransfer> TransferList { get; set; }

        public static DateTime TransferDate { get; set; }

        public static DateTime EndDate { get; set; }

        public static string[] LoanOptionsStrings { get; set; }

        public static WebCommLoanOption LoanPaymentType { get; private set; }

        /// <summary>
        /// While a backing field is null, each get of its public property asks AccountManager again
        /// without storing the answer, and falls back to an empty list when AccountManager returns
        /// null.
        /// </summary>
        private static List<Account> _DPAccountList;
        private static List<Account> _WDAccountList;
        public static List<Account> DPAccountList
        {
            get { return _DPAccountList ?? AccountManager.GetDPAccounts() ?? new List<Account>(); }
            set { _DPAccountList = value; }
        }
        public static List<Account> WDAccountList
        {
            get { return _WDAccountList ?? AccountManager.GetWDAccounts() ?? new List<Account>(); }
            set { _WDAccountList = value; }
        }

        /// <summary>
        /// True only when at least one transfer kind is enabled and there is at least one deposit
        /// account and one withdrawal account. Reading it may fetch both lists from AccountManager.
        /// </summary>
        public static bool HasTransferPermissions
        {
            get { return (AllowOneTimeTrsfs || AllowScheduledTrsfs) && (DPAccountList.Count >= 1 && WDAccountList.Count >= 1); }
        }

        static TransferManager()
        {
            Reset();
        }

        /// <summary>
        /// CancelTransfer removes from TransferList, so that list must be non-null first; this
        /// method is one way it gets set.
        /// </summary>
        public static List<ScheduledTransfer> GetScheduledTransfers()
        {
            TransferList = TransactionManager.GetScheduledTransfers();
            return TransferList;
        }

        /// <summary>
        /// Submits the transfer on a thread-pool thread and returns at once; OnComplete then runs
        /// on that pool thread. Any numeric reply counts as success: "57" gives (true, "", "57"),
        /// while "0" gives (true, "", ""). A non-numeric reply text gives (false, text, text).
        /// Balance updates read the static Amount and accounts when the work item runs, not the
        /// transfer argument, so that state must still describe this transfer until then.
        /// </summary>
        public static void ScheduleTransfer(ScheduledTransfer transfer, Action<bool, string, string> OnComplete)
        {
            ThreadPool.QueueUserWorkItem(delete
                =>
                {
                    string errMessage = String.Empty;
                    string recordId = String.Empty;
                    bool success = false;

                    try
                    {
                        recordId = TransactionManager.ScheduleTransfer(transfer);
                        long tr = 0;
                        if (long.TryParse(recordId, out tr))
                        {
                            if (tr <= 0)
                                recordId = String.Empty;

                            success = true;

                            // Only same-day transfers adjust cached balances, because later ones
                            // have not moved money yet. Example: Amount 50 takes 50 off a Loan or
                            // Credit deposit account, adds 50 to any other deposit account,
                            // and subtracts 50 from the withdrawal account.
                            if (transfer.TranDate.Date == DateTime.Now.Date)
                            {
                                if (DepositAccount.Type == AcctType.Credit || DepositAccount.Type == AcctType.Loan)
                                    AccountManager.UpdateAccountBalance(DepositAccount, -1d * (double)Amount, true);
                                else
                                    AccountManager.UpdateAccountBalance(DepositAccount, 1d * (double)Amount, true);

                                AccountManager.UpdateAccountBalance(WithdrawalAccount, -1d * (double)Amount, true);
                            }
                        }
                        else
                        {
                            errMessage = recordId;
                            LogTransferError(transfer, "Transfer failed: " + errMessage);
                        }

                        if (OnComplete != null)
                            OnComplete(success, errMessage, recordId);
                    }
                    catch (Exception ex)
                    {
                        // With no callback, the exception is rethrown on the pool thread, where
                        // .NET ends the process on an unhandled exception. If OnComplete itself
                        // throws inside the try, it is called a second time from here with false.
                        if (OnComplete != null)
                        {
                            TransactionManager.LogException(ex);
                            LogTransferError(transfer, ex.Message);
                            OnComplete(false, ex.Message, String.Empty);
                        }
                        else
                            throw;
                    }
                }
            );

        }

        /// <summary>
        /// The item is removed from the local TransferList (matched with Equals) before the server
        /// is asked to cancel, so the list has already changed even if
        /// TransactionManager.CancelTransfer throws.
        /// </summary>
        public static void CancelTransfer(ScheduledTransfer transfer)
        {
            TransferList.Remove(transfer);
            TransactionManager.CancelTransfer(transfer);
            LogTransfer(transfer, "Cancelling...");
        }

        /// <summary>
        /// Only the fields below return to their defaults. The spinner positions, LoanPaymentType,
        /// TransferList and the cached account lists keep their values.
        /// </summary>
        public static void Reset()
        {
            TransactionManager.LogInfo("Resetting TransferManager...");

            Count = 0;
            Amount = 0;
            Recurring = false;
            Description = String.Empty;
            DepositAccount = null;
            WithdrawalAccount = null;
            EndDate = DateTime.Now.Date;
            TransferDate = DateTime.Now.Date;
            Frequency = WebCommInterval.OneTime;
            Notify = false;
            LoanOptionsStrings = null;
        }

        /// <summary>
        /// The loan line appears whenever LoanOptionsStrings is set. For recurring transfers, Count
        /// takes priority over EndDate: Count 3 prints "Ending after: 3 transfers." even when
        /// EndDate is later. With Count 0 and EndDate not after TransferDate, it prints "Continuing
        /// until cancelled." Amount is formatted as currency in the current culture.
        /// </summary>
        public static string GetDetails()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine("Amount: " + Amount.ToString("C"));
            if (LoanOptionsStrings != null)
                sb.AppendLine(MakeReadable(LoanPaymentType.ToString()));

            if (!Recurring)
                sb.AppendLine("Transfer Date: " + TransferDate.ToShortDateString());
            else
            {
                sb.AppendLine("Next Transfer: " + TransferDate.ToShortDateString());
                sb.AppendLine("Recurring: " + Frequency.ToString());
                
                if (Count > 0)
                    sb.AppendLine("Ending after: " + Count.ToString() + " transfers.");
                else if (EndDate > TransferDate)
                    sb.AppendLine("Ending on: " + EndDate.ToShortDateString());
                else
                    sb.AppendLine("Continuing until cancelled.");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Both accounts must already be set. The checks run in order (same account, amount, funds)
        /// and the first failure sets the message. Example: a Loan deposit account with DepositBal
        /// 100 and Amount 150 fails the amount check, while another deposit type with the same
        /// numbers passes it and only the withdrawal account's AvailBal limits the amount.
        /// DepositBal is used when present, otherwise RealTimeBal.
        /// </summary>
        public static bool VerifyAccountAndAmount(out string message)
        {
            message = String.Empty;

            var deptFunds = DepositAccount.DepositBal ?? DepositAccount.RealTimeBal;

            if (DepositAccount.Equals(WithdrawalAccount))
                message = "Withdrawal and Deposit accounts are the same.";
            // A Loan or Credit balance goes down with a deposit (see ScheduleTransfer), so only
            // there may the amount not exceed it.
            else if (Amount <= 0 || ((DepositAccount.Type == AcctType.Credit || DepositAccount.Type == AcctType.Loan) && (decimal)deptFunds - Amount < 0))
                message = "Please enter a valid amount for the transfer.";
            else if (Amount > (decimal)WithdrawalAccount.AvailBal)
                message = "Withdraw account does not have sufficient funds for this transfer.";

            var result = message == String.Empty;
            if (!result)
                LogTransferError(message);

            return result;
        }

        /// <summary>
        /// With today as the reference: a one-time transfer dated today passes; a recurring one
        /// dated today fails, since its first run must be tomorrow or later; any transfer dated
        /// yesterday fails. A one-time transfer's EndDate is never checked.
        /// </summary>
        public static bool VerifyDetails(out string message)
        {
            message = String.Empty;

            if (Recurring && TransferDate <= DateTime.Now.Date)
                message = "The first scheduled transfer must be in the future.";
            else if (TransferDate < DateTime.Now.Date)
                message = "Transfer date cannot be before today.";
            // EndDate keeps Reset's default of today when no end was chosen, and counts only for
            // a recurring series.
            else if (Recurring && EndDate != DateTime.Now.Date && EndDate < TransferDate)
                message = "End date cannot be before the first transfer date.";

            var result = message == String.Empty;
            if (!result)
                LogTransferError(message);

            return result;
        }

        /// <summary>
        /// Runs synchronously and then calls onComplete on the same thread. DepositAccount.Number
        /// must parse as a long, or long.Parse throws before anything is stored. When no options
        /// come back, the error is logged and LoanOptionsStrings becomes a one-element array
        /// holding an empty string.
        /// </summary>
        public static void LoadLoanPaymentOptions(Action onComplete)
        {
            var options = TransactionManager.GetLoanPaymentOptions(long.Parse(DepositAccount.Number), TransferDate);
            if (options == null)
            {
                AccountManager.LogAccountError(DepositAccount, "No Loan Payment Options were returned.");
            }

            LoanOptionsStrings = GetLoanPaymentStrings(options);

            if (onComplete != null)
                onComplete();
        }
        
        private static string[] GetLoanPaymentStrings(List<WebCommLoanOption> options)
        {
            if (options == null)
                return new string[] { string.Empty };

            var list = new List<string>();
            foreach (var opt in options)
            {
                list.Add(MakeReadable(opt.ToString()));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Puts a space before each capital letter and trims the leading one, so AbcDef becomes Abc
        /// Def. SetLoanPaymentType undoes this by removing the spaces.
        /// </summary>
        private static string MakeReadable(string rawString)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var c in rawString)
            {
                if (Char.IsUpper(c))
                    sb.Append(" ");
                sb.Append(c);
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// index must fall within LoanOptionsStrings. If the array is the single empty entry left
        /// by a null options reply, Enum.Parse receives an empty string and throws. Only a null or
        /// zero-length array sets the enum's zero value.
        /// </summary>
        public static WebCommLoanOption SetLoanPaymentType(int index)
        {
            if (LoanOptionsStrings != null && LoanOptionsStrings.Count() > 0)
            {
                var enumString = LoanOptionsStrings[index].Replace(" ", "");
                LoanPaymentType = (WebCommLoanOption)Enum.Parse(typeof(WebCommLoanOption), enumString);
            }
            else
            {
                LoanPaymentType = 0;
            }

            return LoanPaymentType;
        }


        /// <summary>
        /// Account numbers go through AccountManager.MaskAccount before logging, and End Date is
        /// printed only when the transfer has one.
        /// </summary>
        private static string GetTransferDetail(ScheduledTransfer trsf, string message)
        {
            StringBuilder sb = new StringBuilder();

            if (!String.IsNullOrWhiteSpace(message))
                sb.AppendLine(message);

            sb.AppendLine("- Scheduled Transfer -");
            sb.AppendLine("Amount = " + trsf.Amount.ToString());
            sb.AppendLine("From Acct = " + AccountManager.MaskAccount(trsf.FromAccount));
            sb.AppendLine("From Type = " + trsf.FromAccountType.ToString());
            sb.AppendLine("From Desc = " + trsf.FromDescription);
            sb.AppendLine("To Acct = " + AccountManager.MaskAccount(trsf.ToAccount));
            sb.AppendLine("To Type = " + trsf.ToAccountType.ToString());
            sb.AppendLine("To Desc = " + trsf.ToDescription);
            sb.AppendLine("Frequency = " +  trsf.Frequency.ToString());
            sb.AppendLine("Tran Date = " + trsf.TranDate.ToShortDateString());
            sb.AppendLine("Notify = " + trsf.Notify.ToString());
            sb.AppendLine("Loan Option = " + trsf.LoanPaymentOption.ToString());
            sb.AppendLine("Count = " + trsf.Count.ToString());
            if (trsf.EndDate != null)
                sb.AppendLine("End Date = " + trsf.EndDate.Value.ToShortDateString());

            return sb.ToString();
        }

        private static void LogTransferError(ScheduledTransfer transfer, string message)
        {
            LogTransferError(GetTransferDetail(transfer, message));
        }

        private static void LogTransferError(string error)
        {
            TransactionManager.LogError("Transfer Error: " + error);
        }

        private static void LogTransfer(ScheduledTransfer transfer, string message)
        {
            TransactionManager.LogInfo(GetTransferDetail(transfer, message));
        }
    }
}
