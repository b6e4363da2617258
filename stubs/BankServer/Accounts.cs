// Stands in for the bank's services: accounts, history, check images, transfers (CoreWCF.svc) and
// mobile deposits (DepositWCF.svc, the image-processing service and the pending list).
using DeviceBanking.DTO;

namespace BankServer
{
	public partial class Bank
	{
		void RegisterAccounts()
		{
			On("C", "GetAccounts", c => c.U.Accounts);
			On("C", "GetWithdrawalAccounts", c => c.U.Accounts.Where(Usable).Where(a => a.AllowWithdraw).ToList());
			On("C", "GetAcctDetailActivity", c => AccountDetail(c.U, Acct(c, c.Str("AcctId"))));
			On("C", "UpdateAccountNicknames", c =>
			{
				foreach (var given in c.Get<List<Account>>("Accounts") ?? new List<Account>())
				{
					var a = c.U.Account(given.ID) ?? c.U.Account(given.Number);
					if (a == null)
						return false;
					a.NickName = given.NickName;
					a.IsHidden = given.IsHidden;
				}
				return true;
			});
			On("C", "GetAccountHistoryGrids", HistoryGrids);
			On("C", "GetAvailHstCyclesByType", c =>
			{
				var keys = c.Str("AccountType") == "ONE_LINE"
					? new[] { HistoryCycle.CurrentStatement, HistoryCycle.YearToDate, HistoryCycle.LifeToDate }
					: new[] { HistoryCycle.Last30Days, HistoryCycle.Last60Days, HistoryCycle.Last90Days, HistoryCycle.CurrentStatement, HistoryCycle.YearToDate };
				return keys.Select(k => new AccountHistCycle { Key = (int)k, Title = System.Text.RegularExpressions.Regex.Replace(k.ToString(), "(\\B[A-Z0-9])", " $1") }).ToList();
			});
			On("C", "GetImage", c =>
			{
				FindDoc(c.U, c.Str("DocId"));
				return new ImgResp { FrontImage = Files.Png(), RearImage = Files.Png(), FrontImages = new List<string> { Files.Png() }, BackImages = new List<string> { Files.Png() } };
			});
			On("C", "GetTransDocWithGroupName", c =>
			{
				var (acct, h) = FindDoc(c.U, c.Str("DocId"));
				return new List<TransactionDocument> { new TransactionDocument
				{
					DocumentID = Math.Abs((long)h.DocID.GetHashCode()), DescriptionText = h.Description1, Amount = (decimal)Math.Abs(h.Amount), IsDebit = h.Amount < 0,
					AccountNumber = acct.Number, ImageCount = 2, BatchId = h.Sequence, BatchNr = 1, SeqNr = h.Sequence, CheckNr = h.CheckNumber, TranCd = h.Code,
					ProcDt = h.PostingDate ?? DateTime.Today
				} };
			});
			On("C", "GetImgByTranDoc", c =>
			{
				var doc = c.Get<TransactionDocument>("TransDoc");
				if (doc == null || !c.U.History.Values.SelectMany(l => l).Any(h => h.DocID != "" && Math.Abs((long)h.DocID.GetHashCode()) == doc.DocumentID))
					throw new BankException("The document was not found.");
				return new ImgResp { FrontImage = Files.Png(), RearImage = Files.Png(), FrontImages = new List<string> { Files.Png() }, BackImages = new List<string> { Files.Png() } };
			});
			On("C", "GetBalances", c =>
			{
				var u = St.Users.FirstOrDefault(x => x.Devices.Contains(c.Str("DeviceID") ?? ""));
				if (u == null || !u.SnapBalances)
					throw new BankException("Quick balance is not turned on for this device.");
				return u.Accounts.Where(a => a.AllowView && !a.IsHidden).ToList();
			}, Anon);
			On("C", "TurnOnSnapBalances", c => c.U.SnapBalances = true);

			On("C", "GetScheduledTransfers", c => c.U.Transfers);
			On("C", "ScheduleTransfer", ScheduleTransfer);
			On("C", "CancelScheduledTransfer", c =>
			{
				var t = c.Get<ScheduledTransfer>("Transfer");
				if (t == null || c.U.Transfers.RemoveAll(x => x.Sequence == t.Sequence) == 0)
					throw new BankException("The transfer was not found.");
				return null;
			});
			On("C", "GetLoanPaymentOptions", c =>
			{
				var a = Acct(c, c.Long("AccountNum").ToString());
				return c.U.LoanOptions.TryGetValue(a.ID, out var o) ? o : new List<WebCommLoanOption> { WebCommLoanOption.RegularPayment };
			});
			On("C", "GetTransferDebitLimit", c =>
			{
				var a = Acct(c, c.Get<Account>("Account")?.Number);
				if (a.Type != AcctType.SAV)
					return new TransferDebitLimitResponse { WithdrawalLimitText = "", LimitedDebitCount = 0 };
				var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
				int used = c.U.History[a.ID].Count(h => h.Amount < 0 && h.CheckNumber == 0 && h.PostingDate >= month);
				return new TransferDebitLimitResponse
				{
					WithdrawalLimitText = "Savings accounts allow 6 transfers or withdrawals per month. You have made " + used + " this month.",
					LimitedDebitCount = used
				};
			});

			On("I", "SendUserInfo", c => string.Equals(c.Str("UserName"), c.U.UserName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(c.Str("BankName")));
			On("I", "SendPassword", c =>
			{
				bool ok = c.S.ImagePassword != Guid.Empty && c.Str("Password") == c.S.ImagePassword.ToString();
				if (ok)
					c.S.Images.Clear();
				return ok;
			});
			On("I", "SendImage", c =>
			{
				string side = c.Str("Side"), image = c.Str("Image");
				if (c.S.ImagePassword == Guid.Empty || string.IsNullOrEmpty(image) || !Convert.TryFromBase64String(image, new byte[image.Length], out _))
					return false;
				c.S.Images[side.Contains("Back") ? "Back" : "Front"] = image;
				return true;
			});
			On("D", "IsOverLimit", c => PendingTotal(c.U) + c.Get<decimal>("Amount") > c.U.Features.DepositLimit);
			On("D", "VerifyCheckImages", VerifyCheck);
			On("D", "Finalize", c =>
			{
				var deposits = c.Get<List<PendingDeposit>>("Deposits") ?? new List<PendingDeposit>();
				if (deposits.Count == 0 || deposits.Any(d => !c.S.Deposits.ContainsKey(d.ImageKey)))
					throw new BankException("The deposit was not verified.");
				if (PendingTotal(c.U) + deposits.Sum(d => d.AmountInCents) / 100m > c.U.Features.DepositLimit)
					return 2012;
				foreach (var d in deposits)
				{
					var v = c.S.Deposits[d.ImageKey];
					var a = c.U.Account(v.AccountNum);
					c.U.PendingDeposits.Add(new PendingDepositListItem
					{
						Date = DateTime.Now, AccountType = a.Type.ToString(), MaskedAccountNumber = a.MaskedNumber,
						CustomText = string.IsNullOrEmpty(d.Memo) ? "Pending review" : d.Memo, Amount = d.AmountInCents / 100m
					});
					c.S.Deposits.Remove(d.ImageKey);
				}
				c.S.Images.Clear();
				return 0;
			});
			On("C", "GetPendingDeposits", c => c.U.PendingDeposits);
			On("C", "GetDepositHelpText", c => St.DepositHelpText, Anon);
		}

		static bool Usable(Account a)
		{
			return !a.Closed && !a.Frozen && !a.Dormant;
		}

		static Account Acct(Call c, string idOrNumber)
		{
			return c.U.Account(idOrNumber ?? "") ?? throw new BankException("The account was not found.");
		}

		static (Account, AccountHist) FindDoc(UserData u, string docId)
		{
			foreach (var a in u.Accounts)
				foreach (var h in u.History[a.ID])
					if (!string.IsNullOrEmpty(docId) && h.DocID == docId)
						return (a, h);
			throw new BankException("The image was not found.");
		}

		static decimal PendingTotal(UserData u)
		{
			return u.PendingDeposits.Where(p => p.Date.Date == DateTime.Today).Sum(p => p.Amount);
		}

		static AccountSummary AccountDetail(UserData u, Account a)
		{
			var hist = u.History[a.ID];
			var lastIn = hist.FirstOrDefault(h => h.Amount > 0);
			var lastOut = hist.FirstOrDefault(h => h.Amount < 0);
			var balances = new SummarySection { Header = "Balances", Rows = new List<SummaryRow>
			{
				new SummaryRow { Title = "Current Balance", Data = a.RealTimeBal.ToString("C") },
				new SummaryRow { Title = "Available Balance", Data = a.AvailBal.ToString("C") },
				new SummaryRow { Title = "Account Number", Data = a.MaskedNumber }
			} };
			if (a.LoanPayoffAmount != null)
				balances.Rows.Add(new SummaryRow { Title = "Payoff Amount", Data = a.LoanPayoffAmount.Value.ToString("C") });
			var activity = new SummarySection { Header = "Activity", Rows = new List<SummaryRow>() };
			if (lastIn != null)
				activity.Rows.Add(new SummaryRow { Title = "Last Deposit", Date = lastIn.PostingDate, Data = lastIn.Amount.ToString("C") });
			if (lastOut != null)
				activity.Rows.Add(new SummaryRow { Title = "Last Withdrawal", Date = lastOut.PostingDate, Data = (-lastOut.Amount).ToString("C") });
			activity.Rows.Add(new SummaryRow { Title = "Transactions", Data = hist.Count.ToString() });
			return new AccountSummary { Sections = new List<SummarySection> { balances, activity } };
		}

		object HistoryGrids(Call c)
		{
			var a = Acct(c, c.Str("AcctId"));
			var f = c.Get<HistorySearchSettings>("Search") ?? new HistorySearchSettings { SelectedView = HistoryCycle.Last30Days };
			DateTime from = DateTime.MinValue, to = DateTime.MaxValue;
			var today = DateTime.Today;
			switch (f.SelectedView)
			{
				case HistoryCycle.None: from = f.StartDate; to = f.EndDate == DateTime.MinValue ? DateTime.MaxValue : f.EndDate.Date.AddDays(1); break;
				case HistoryCycle.Last7Days: from = today.AddDays(-7); break;
				case HistoryCycle.Last30Days: from = today.AddDays(-30); break;
				case HistoryCycle.Last60Days: from = today.AddDays(-60); break;
				case HistoryCycle.Last90Days: from = today.AddDays(-90); break;
				case HistoryCycle.Last6Months: from = today.AddMonths(-6); break;
				case HistoryCycle.Last12Months: from = today.AddMonths(-12); break;
				case HistoryCycle.Last18Months: from = today.AddMonths(-18); break;
				case HistoryCycle.CurrentStatement:
				case HistoryCycle.MonthToDate: from = new DateTime(today.Year, today.Month, 1); break;
				case HistoryCycle.PreviousStatement: from = new DateTime(today.Year, today.Month, 1).AddMonths(-1); to = from.AddMonths(1); break;
				case HistoryCycle.YearToDate: from = new DateTime(today.Year, 1, 1); break;
				case HistoryCycle.CurrentBusinessDay: from = today; break;
				case HistoryCycle.PreviousBusinessDay: from = today.AddDays(-1); to = today; break;
			}
			var rows = c.U.History[a.ID].Where(h =>
			{
				var d = h.PostingDate ?? h.TransactionDate ?? today;
				decimal amt = (decimal)Math.Abs(h.Amount);
				return d >= from && d < to
					&& (f.FromAmount == null || amt >= f.FromAmount) && (f.ToAmount == null || amt <= f.ToAmount)
					&& (f.FromCheck == null || h.CheckNumber >= f.FromCheck) && (f.ToCheck == null || (h.CheckNumber != 0 && h.CheckNumber <= f.ToCheck))
					&& (f.TransactionType == TransactionTypes.All || (f.TransactionType == TransactionTypes.Debit && h.Amount < 0)
						|| (f.TransactionType == TransactionTypes.Credit && h.Amount > 0) || (f.TransactionType == TransactionTypes.Check && h.CheckNumber != 0));
			}).ToList();
			return rows.GroupBy(h => string.IsNullOrEmpty(h.GroupId) ? "Posted" : h.GroupId).OrderBy(g => g.Key == "Pending" ? 0 : 1)
				.Select(g => new AccountHistoryGrid { Title = g.Key, ShowBalanceInfo = g.Key != "Pending", ShowDates = true, Transactions = g.ToList() }).ToList();
		}

		/// <summary>
		/// A one-time transfer dated today moves the money at once and posts to both histories; a
		/// future or repeating one is kept in the scheduled list. The reply is the record number.
		/// </summary>
		object ScheduleTransfer(Call c)
		{
			var t = c.Get<ScheduledTransfer>("Transfer") ?? throw new BankException("No transfer was sent.");
			var from = c.U.Account(t.FromAccount);
			var to = c.U.Account(t.ToAccount);
			if (from == null || to == null)
				return "The account was not found.";
			if (from == to)
				return "Choose two different accounts.";
			if (!from.AllowWithdraw || !Usable(from) || !Usable(to))
				return "Transfers from this account are not allowed.";
			if (t.Amount <= 0)
				return "Enter an amount greater than zero.";
			if (!c.U.Features.OneTimeTransfersEnabled && !c.U.Features.ScheduledTransfersEnabled)
				return "Transfers are not available.";
			// A sequence already in the list is an edit of that scheduled transfer.
			bool edit = t.Sequence != 0 && c.U.Transfers.Any(x => x.Sequence == t.Sequence);
			if (!edit)
				t.Sequence = (int)St.NewId();
			t.FromAccountMasked = from.MaskedNumber;
			t.ToAccountMasked = to.MaskedNumber;
			t.FromAccountType = from.Type;
			t.ToAccountType = to.Type;
			t.FromDisplay = from.NickName ?? from.Display;
			t.ToDisplay = to.NickName ?? to.Display;
			bool now = t.TranDate.Date <= DateTime.Today && (t.Frequency == WebCommInterval.OneTime || t.Count <= 1);
			if (!now)
			{
				if (!c.U.Features.ScheduledTransfersEnabled)
					return "Scheduled transfers are not available.";
				if (t.TranDate.Date < DateTime.Today)
					return "The transfer date cannot be in the past.";
				t.IsEditable = true;
				c.U.Transfers.RemoveAll(x => x.Sequence == t.Sequence);
				c.U.Transfers.Add(t);
				return t.Sequence.ToString();
			}
			if (from.AvailBal < t.Amount)
				return "Insufficient funds in " + from.MaskedNumber + ".";
			c.U.Transfers.RemoveAll(x => x.Sequence == t.Sequence);
			c.U.Post(from, -t.Amount, "Transfer to " + to.MaskedNumber);
			c.U.Post(to, to.Type == AcctType.LOAN ? -t.Amount : t.Amount, "Transfer from " + from.MaskedNumber);
			if (to.Type == AcctType.LOAN && to.LoanPayoffAmount != null)
				to.LoanPayoffAmount = Math.Max(0, to.LoanPayoffAmount.Value - (decimal)t.Amount);
			return t.Sequence.ToString();
		}

		object VerifyCheck(Call c)
		{
			DepositResponse Failed(string message) => new DepositResponse { Passed = false, Message = message };
			var a = c.U.Account(c.Str("Account") ?? "");
			long cents = c.Long("AmountInCents");
			if (c.Str("ImagePassword") != c.S.ImagePassword.ToString())
				return Failed("The image session is not valid.");
			if (!c.S.Images.ContainsKey("Front") || !c.S.Images.ContainsKey("Back"))
				return Failed("Both sides of the check are needed.");
			if (a == null || !a.AllowDeposit || !Usable(a))
				return Failed("Deposits to this account are not allowed.");
			if (cents <= 0)
				return Failed("Enter the amount of the check.");
			if (PendingTotal(c.U) + c.S.Deposits.Values.Sum(d => d.Amount) / 100m + cents / 100m > c.U.Features.DepositLimit)
				return Failed("This deposit is over your daily limit of " + c.U.Features.DepositLimit.ToString("C") + ".");
			// The client finalizes a verified check under its image password, so that is its key.
			var r = new DepositResponse
			{
				Passed = true, Seq = ++c.U.DepositSeq, Key = c.S.ImagePassword, AccountNum = a.Number, AccountType = a.Type, Amount = cents,
				FrontImage = c.S.Images["Front"], BackImage = c.S.Images["Back"], Message = "The check was accepted."
			};
			c.S.Deposits[r.Key] = r;
			return r;
		}
	}
}
