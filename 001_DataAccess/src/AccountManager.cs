/*
 * Keeps a process-wide static cache of the user's accounts, withdrawal accounts and history cycle
 * lists. Each list is filled from TransactionManager on first use, and filtered views are served
 * from it. The static constructor runs Reset so every list starts empty rather than null, and an
 * empty list means "not loaded yet" for each lazy fetch. UpdateAccountBalance finds the matching
 * cached Account and changes its balances in place. Calling Reset empties every cache, so the next
 * query fetches fresh data.
 */
using System;
using System.Collections.Generic;

using DeviceBanking.DTO;
using System.Text;
using System.Linq;

namespace DataAccess
{
	public static class AccountManager
	{
		/// <summary>
		/// Filled lazily by GetAvailHstCyclesByType: ShortHistCycles serves Demand, Share, BarClear
		/// and Vault accounts, and LongHistCycles serves every other type.
		/// </summary>
		static List<AvailHstCycleItem> ShortHistCycles;
		static List<AvailHstCycleItem> LongHistCycles;
		/// <summary>
		/// Full account list from the service; the view, deposit and withdraw getters filter this
		/// list rather than fetching separately.
		/// </summary>
		static List<Account> AccountList;
        /// <summary>
        /// Filled by its own service call in GetWithdrawalAccounts, independent of AccountList.
        /// </summary>
        static List<Account> WithdrawalAccounts;

        /// <summary>
        /// An empty list counts as not loaded, so a user with no accounts triggers a new fetch on
        /// every getter call.
        /// </summary>
        public static bool AccountsLoaded
        {
            get { return AccountList != null && AccountList.Count > 0; }
        }

	    static AccountManager()
	    {
	        // Ensures every cache is a non-null empty list before any static member runs.
	        Reset();
	    }

        /// <summary>
        ///  Gets accounts from web service and stores them in cache.
        /// </summary>
        static void GetAccounts()
        {
            AccountList = TransactionManager.GetAccounts(false);
        }

        public static List<Account> GetViewAccounts(bool forceRefresh = false)
        {
            // Only this getter accepts forceRefresh; the deposit and withdraw getters reuse
            // whatever is cached.
            if (!AccountsLoaded || forceRefresh)
            {
                GetAccounts();
            }
      
            // FindAll returns a new list, so callers can add or remove entries without changing
            // the cache's membership.
            return AccountList.FindAll(acct => acct.AllowView);
        }

        public static List<Account> GetDPAccounts ()
        {
            if (!AccountsLoaded)
            {
                GetAccounts();
            }

            // A deposit target must allow deposits and be neither closed, frozen nor dormant;
            // AllowDeposit alone is not enough.
            return AccountList.FindAll(acct => acct.AllowDeposit && !acct.Closed && !acct.Frozen && !acct.Dormant);
        }

        public static List<Account> GetWDAccounts()
        {
            if (!AccountsLoaded)
            {
                GetAccounts();
            }

            // Uses the same status filter as GetDPAccounts but tests AllowWithdraw; the source is
            // AccountList, not the separate WithdrawalAccounts cache.
            return AccountList.FindAll(acct => acct.AllowWithdraw && !acct.Closed && !acct.Frozen && !acct.Dormant);
        }

        /// <summary>
        ///  Search for specified account in the cache.
        /// </summary>
        /// <param name="number"></param>
        public static void UpdateAccountBalance(string number, int type, double difference, bool isAvailable = false)
        {
            //  get linked account
            Account linkedAcct = AccountList.FirstOrDefault(a => a.Number.ToString () == number && (int)a.Type == type);

            // The match compares Number as text and Type cast to int: number "1234" with type 2
            // picks the cached account whose Number prints as 1234 and whose Type value is 2. With
            // no match, linkedAcct is null and UpdateBalance changes nothing.
            UpdateBalance(linkedAcct, difference, isAvailable);
        }

        public static void UpdateAccountBalance(Account account, double difference, bool isAvailable)
        {
            //  get linked account
            Account linkedAcct = AccountList.FirstOrDefault(a => a.Equals (account));

            // Matching goes through Account.Equals, and the cached instance found that way is the
            // one updated, not the argument.
            UpdateBalance(linkedAcct, difference, isAvailable);
        }

        /// <summary>
        /// Applies a signed change. With RealTimeBal 500 and difference -120, RealTimeBal becomes
        /// 380. AvailBal also drops by 120, but only when isAvailable is true.
        /// </summary>
        public static void UpdateBalance(Account account, double difference, bool isAvailable)
        {
            //  update available and account balance
            if (account != null)
            {
                TransactionManager.LogInfo("Updating account balances...");
                if (isAvailable)
                {
                    TransactionManager.LogInfo("Updating Avail Bal: Old=" + account.AvailBal.ToString() + ", Change=" + difference.ToString());
                    account.AvailBal += difference;
                }

                // The old value is logged before the change, so the log shows both the prior
                // balance and the delta.
                TransactionManager.LogInfo("Updating Balance: Old=" + account.RealTimeBal.ToString() + ", Change=" + difference.ToString());
                account.RealTimeBal += difference;
            }
        }

		public static List<AvailHstCycleItem> GetAvailHstCycles (int acctId)
		{
            // Looks up the cached account by ID and uses its Type to choose between the short and
            // long cycle lists.
            return GetAvailHstCyclesByType(((AccountsItem)AccountList.Find(a => a.ID == acctId)).Type);
		}

		public static List<AvailHstCycleItem> GetAvailHstCyclesByType (DeviceBanking.DTO.AcctType type)
		{
            try
            {
                switch (type)
                {
                    case AcctType.Demand:
                    case AcctType.Share:
                    case AcctType.BarClear:
                    case AcctType.Vault:
                        // Empty means not fetched yet, so a fetch that returned an empty list is
                        // repeated on the next call.
                        if (ShortHistCycles.Count == 0)
                            ShortHistCycles = TransactionManager.GetHistoryCyclesByType(WebCommAccountType.ONE_LINE);

                        // Every caller receives the same cached list instance.
                        return ShortHistCycles;
                    
                    default:
                        if (LongHistCycles.Count == 0)
                            LongHistCycles = TransactionManager.GetHistoryCyclesByType(WebCommAccountType.N_LINER);

                        return LongHistCycles;
                }
            }
            catch (Exception ex)
            {
                // Adds the account type to the logged exception to identify which lookup failed.
                var messages = new Dictionary<string, string>();
                messages.Add("Acct Type", type.ToString());
                TransactionManager.LogException(ex, messages);
            }

            // Reached only after an exception, so the caller gets null instead of a list.
            return null;
		}

        public static void GetAccountDetail(AccountsItem account)
		{
            // Writes the detail into the passed account's Summary; the call changes its argument
            // and returns nothing.
            account.Summary = TransactionManager.GetAccountDetail(account.Id.ToString());
		}

		/// <summary>
		/// Not cached; every call goes to TransactionManager.
		/// </summary>
		public static List<HistoryItem> GetAccountHistory(int id, int cycle)
		{
			return TransactionManager.GetAccountHistory(id, cycle);
		}
		
		public static void Reset()
		{
			// Fresh empty lists keep the Count checks in the getters valid and make each cache
			// refetch on its next use.
			ShortHistCycles = new List<AvailHstCycleItem>();
            LongHistCycles = new List<AvailHstCycleItem> ();
            AccountList = new List<Account>();
            WithdrawalAccounts = new List<Account>();
		}

        public static List<Account> GetWithdrawalAccounts(bool forceRefresh = false)
        {
            // refresh
            if ((WithdrawalAccounts == null || WithdrawalAccounts.Count == 0) || forceRefresh)
            {
                WithdrawalAccounts = TransactionManager.GetWithdrawalAccounts();
            }

            return WithdrawalAccounts;
        }

        /// <summary>
        /// Only strings that parse as a 64-bit integer are masked, keeping their last three
        /// characters: "123456789" becomes "XXXXXXX-789", while "ABC123" is returned unchanged.
        /// </summary>
        public static string MaskAccount(string account)
        {
            long num;
            if (Int64.TryParse(account, out num))
            {
                StringBuilder acctBuilder = new StringBuilder();
                acctBuilder.Append("XXXXXXX-");
                acctBuilder.Append(account.Substring(account.Length - 3));

                account = acctBuilder.ToString();
            }

            return account;
        }

        public static void LogAccount(AccountsItem acct, string message)
        {
            // Sends the GetAcctDetail text to the info log; LogAccountError sends the same text to
            // the error log.
            TransactionManager.LogInfo(GetAcctDetail(acct, message));
        }

        public static void LogAccountError(AccountsItem acct, string error)
        {
            TransactionManager.LogError(GetAcctDetail(acct, error));
        }

        /// <summary>
        /// Each call builds one block: a "- Account -" header, the optional message, then title,
        /// type, id, three balances and the three permission flags, each on its own line.
        /// </summary>
        public static string GetAcctDetail(AccountsItem acct, string message)
        {
            StringBuilder deets = new StringBuilder();
            // build string
            deets.AppendLine("- Account -");
            // Blank or whitespace messages are skipped, so no empty line follows the header.
            if (!string.IsNullOrWhiteSpace(message))
            {
                deets.AppendLine(message);
            }
            deets.AppendLine("Acct: " + acct.Title);
            deets.AppendLine("Type: " + acct.Type.ToString());
            deets.AppendLine("Acct Id: " + acct.Id.ToString());
            deets.AppendLine("Avail Bal: " + acct.AvailBalance.ToString());
            deets.AppendLine("Memo Bal: " + acct.Balance.ToString());
            deets.AppendLine("Deposit Bal: " + acct.DepositBalance.ToString());
            deets.AppendLine("View: " + acct.AllowView.ToString());
            deets.AppendLine("Deposit: " + acct.AllowDeposit.ToString());
            deets.AppendLine("Withdraw: " + acct.AllowWithdraw.ToString());

            return deets.ToString();
        }
	}
}
