/*
 * Holds static state for depositing one check at a time: the two images, the amount, the target
 * account, and the checks waiting to be finalized. Four kinds of step are the image key, the user
 * info, and the front and back uploads. Each sets its flag in a finally block under a lock, and
 * VerifyCheck marks the fifth flag after registering the callback. The call that completes the set
 * triggers InvokeVerification, which reports false if any error is recorded and otherwise runs
 * CompleteVerification. Passing checks collect in PendingDeposits, and FinalizeDeposits sends them
 * and empties the list. Errors holds one message per type, and Failed is true while any entry is
 * present.
 */
using DeviceBanking.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DataAccess
{
    public static class DepositManager
    {
        #region delegates
        /// <summary>
        /// Signature of the step that runs verification and reports its result to the given
        /// callback.
        /// </summary>
        private delegate void VerificationDelegate(Action<bool> action);
        #endregion

        #region Fields
        /// <summary>
        /// VerifyCheck sets it to CompleteVerification. InvokeVerification needs both it and
        /// VerificationCompleteAction.
        /// </summary>
        private static VerificationDelegate OnReadyToVerify;
        private static Action<bool> VerificationCompleteAction;
        /// <summary>
        /// Guards the readiness flags inside MarkStepDone.
        /// </summary>
        private static readonly object VerifyLock = new object();
        #endregion

        #region Properties
        public static int FailedCount { get; set; }

        public static string FrontThumbnail { get; set; }
        public static string BackThumbnail { get; set; }
        public static byte[] FrontImage { get; private set; }
        public static byte[] BackImage { get; private set; }
        public static long? Amount { get; set; }
        public static Guid ImagePassword { get; set; }
        public static AccountsItem CurrentAccount { get; private set; }
        public static List<DepositItem> PendingDeposits { get; set; }
        public static List<DepositItem> AvailableDeposits { get; set; }
        public static bool FrontImageComplete { get; set; }
        public static bool BackImageComplete { get; set; }
        public static bool UserInfoSent { get; set; }
        public static bool PasswordSent { get; set; }
        public static bool VerifyBegan { get; set; }
        /// <summary>
        /// True while any error entry remains.
        /// </summary>
        public static bool Failed { get => Errors.Count > 0; }
        /// <summary>
        /// All five flags must be set. Each step sets its own flag in a finally block, so a failed
        /// step still counts as done and leaves an error instead.
        /// </summary>
        public static bool ReadyForVerification { get => FrontImageComplete && BackImageComplete && UserInfoSent && PasswordSent && VerifyBegan; }
        /// <summary>
        /// One message per error type; AddError replaces an existing message instead of adding a
        /// second.
        /// </summary>
        public static Dictionary<DepositErrorType, string> Errors;
        public static List<Account> Accounts { get => AccountManager.GetDPAccounts(); }
        /// <summary>
        /// Enabled needs deposits allowed and a positive limit. LimitExceeded is the same
        /// permission with the limit at or below zero.
        /// </summary>
        public static bool Enabled { get => TransactionManager.AllowDeposit && TransactionManager.DepositLimit > 0; }
        public static bool LimitExceeded { get => TransactionManager.AllowDeposit && TransactionManager.DepositLimit <= 0; }
        /// <summary>
        /// These three read and write through CurrentAccount, so SetCurrentAccount must be called
        /// first; Initialize sets it back to null.
        /// </summary>
        public static string AccountID { get => CurrentAccount.Account; set => CurrentAccount.Account = value; }
        public static AcctType AccountType { get => CurrentAccount.Type; set => CurrentAccount.Type = value; }
        public static string AccountDisplay { get => CurrentAccount.Title; set => CurrentAccount.Title = value; }
        public static string Memo { get; set; }
        #endregion

        #region Constructors
        static DepositManager()
        {
            Initialize();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sides other than Front and Back are ignored.
        /// </summary>
        public static void SetImage(ImageSide side, byte[] img)
        {
            if (side == ImageSide.Front)
            {
                FrontImage = img;
            }
            else if (side == ImageSide.Back)
            {
                BackImage = img;
            }
        }
        /// <summary>
        /// Returns the stored bytes as Base64. After Initialize both sides are empty arrays and
        /// give an empty string. Any other side gives null.
        /// </summary>
        public static string GetImage(ImageSide side)
        {
            if (side == ImageSide.Front)
            {
                return Convert.ToBase64String(FrontImage);
            }
            else if (side == ImageSide.Back)
            {
                return Convert.ToBase64String(BackImage);
            }
            return null;
        }

        public static void SetCurrentAccount(AccountsItem account)
        {
            CurrentAccount = account;
        }

        /// <summary>
        /// Also drops AvailableDeposits, which Initialize leaves alone.
        /// </summary>
        public static void Reset()
        {
            AvailableDeposits = null;
            Initialize();
        }
        /// <summary>
        /// Clears the current check's images, amount, account, thumbnails, key and step flags.
        /// Pending deposits survive, and the error dictionary object is kept but emptied. The
        /// verification callbacks, FailedCount and Memo are not touched.
        /// </summary>
        public static void Initialize()
        {
            if (PendingDeposits == null)
            {
                PendingDeposits = new List<DepositItem>();
            }
            SetImage(ImageSide.Front, Array.Empty<byte>());
            SetImage(ImageSide.Back, Array.Empty<byte>());
            Amount = null;
            CurrentAccount = null;
            FrontThumbnail = string.Empty;
            BackThumbnail = string.Empty;
            ImagePassword = Guid.Empty;
            PasswordSent = false;
            UserInfoSent = false;
            FrontImageComplete = false;
            BackImageComplete = false;
            VerifyBegan = false;
            if (Errors == null)
            {
                Errors = new Dictionary<DepositErrorType, string>();
            }
            else
            {
                Errors.Clear();
            }

        }

        /// <summary>
        /// A key of Guid.Empty counts as not received and is never sent. The result is true only
        /// when a key was both fetched and sent.
        /// </summary>
        public static bool GetImagePassword()
        {
            try
            {
                bool success = false;
                PasswordSent = false;
                ImagePassword = TransactionManager.GetImagePassword();
                if (ImagePassword != Guid.Empty)
                {
                    success = TransactionManager.SendImagePassword(ImagePassword);
                    if (success)
                    {
                        ClearError(DepositErrorType.ImageKeyUpload);
                    }
                    else
                    {
                        AddError(DepositErrorType.ImageKeyUpload, "Unable to send image key to processing server.");
                    }
                }
                else
                {
                    AddError(DepositErrorType.ImageKeyUpload, "Unable to get image token from server.");
                }
                return success;
            }
            catch (Exception ex)
            {
                TransactionManager.LogException(ex);
                AddError(DepositErrorType.ImageKeyUpload, "Unable to get image token from server.");
                return false;
            }
            finally
            {
                // Runs on every outcome, exceptions included, so verification can still start and
                // then sees the recorded error.
                if (MarkStepDone(() => PasswordSent = true))
                {
                    InvokeVerification();
                }
            }
        }

        /// <summary>
        /// Same pattern as the image key: clear the flag, send, set or clear the UserInfo error,
        /// and mark the step done in finally.
        /// </summary>
        public static bool SendUserInfo(string bankName)
        {
            try
            {
                UserInfoSent = false;
                bool success = TransactionManager.SendUserInfo(bankName);
                if (success)
                {
                    ClearError(DepositErrorType.UserInfo);
                }
                else
                {
                    AddError(DepositErrorType.UserInfo, "Unable to send user data to processing server.");
                }
                return success;
            }
            catch (Exception ex)
            {
                TransactionManager.LogException(ex);
                AddError(DepositErrorType.UserInfo, "Unable to send user data to processing server.");
                return false;
            }
            finally
            {
                if (MarkStepDone(() => UserInfoSent = true))
                {
                    InvokeVerification();
                }
            }
        }

        /// <summary>
        /// Any side other than Front is treated as Back.
        /// </summary>
        private static void SetSideComplete(ImageSide side, bool complete)
        {
            if (side == ImageSide.Front)
            {
                FrontImageComplete = complete;
            }
            else
            {
                BackImageComplete = complete;
            }
        }

        /// <summary>
        /// Sends the side's image as Base64. The flag is cleared first so that verification cannot
        /// start on an earlier upload.
        /// </summary>
        public static bool UploadImage(ImageSide side)
        {
            SetSideComplete(side, false);
            DepositErrorType errType = (side == ImageSide.Front ? DepositErrorType.FrontImageUpload : DepositErrorType.BackImageUpload);
            try
            {
                bool success = TransactionManager.UploadImage(side, GetImage(side));
                if (success)
                {
                    ClearError(errType);
                }
                else
                {
                    AddError(errType, "Unable to upload " + side.ToString() + " image to the server.");
                }
                return success;
            }
            catch (Exception ex)
            {
                TransactionManager.LogException(ex);
                AddError(errType, "Unable to upload " + side.ToString() + " image to the server.");
                return false;
            }
            finally
            {
                if (MarkStepDone(() => SetSideComplete(side, true)))
                {
                    InvokeVerification();
                }
            }
        }

        /// <summary>
        /// Amount must hold a value. The result of the limit check is not used, but any error it
        /// adds makes Failed true, so verification then reports false. The callback is registered
        /// before VerifyBegan is marked, so whichever step finishes last finds a target.
        /// </summary>
        public static void VerifyCheck(Action<bool> onComplete)
        {
            ClearError(DepositErrorType.Verification);
            OnReadyToVerify = CompleteVerification;
            VerificationCompleteAction = onComplete;
            VerifyDepositLimit(DepositErrorType.Verification, Amount.Value);
            if (MarkStepDone(() => VerifyBegan = true))
            {
                InvokeVerification();
            }
        }

        private static bool MarkStepDone(Action markDone)
        {
            // Setting the flag and reading readiness together lets only the last step start
            // verification.
            lock (VerifyLock)
            {
                markDone();
                return ReadyForVerification;
            }
        }

        /// <summary>
        /// With a target set, any recorded error ends in false without calling the server;
        /// otherwise CompleteVerification runs. Without a target, an error is added and false goes
        /// to the callback if there is one.
        /// </summary>
        private static void InvokeVerification()
        {
            if (OnReadyToVerify != null && VerificationCompleteAction != null)
            {
                if (Failed)
                {
                    VerificationCompleteAction.Invoke(false);
                }
                else
                {
                    OnReadyToVerify.Invoke(VerificationCompleteAction);
                }
            }
            else
            {
                Errors.Add(DepositErrorType.Verification, "No target found for verification process.");
                if (VerificationCompleteAction != null)
                {
                    VerificationCompleteAction.Invoke(false);
                }
            }
        }

        /// <summary>
        /// A passing check is added to PendingDeposits with the returned sequence, images and key.
        /// A failing check records the server's message. The callback gets the result, or false
        /// when an exception is caught.
        /// </summary>
        private static void CompleteVerification(Action<bool> onComplete)
        {
            try
            {
                var result = TransactionManager.VerifyTransaction(AccountID, AccountType, Amount.Value, ImagePassword);
                if (result.Passed)
                {
                    PendingDeposits.Add(new DepositItem(AccountID, AccountType, Amount.Value, AccountDisplay, result.Seq, result.FrontImage, result.BackImage, ImagePassword, Memo));
                }
                else
                {
                    AddError(DepositErrorType.Verification, result.Message);
                }
                onComplete.Invoke(result.Passed);
            }
            catch (Exception ex)
            {
                AddError(DepositErrorType.Verification, ex.Message);
                TransactionManager.LogException(ex);
                onComplete.Invoke(false);
            }
        }

        /// <summary>
        /// Checks the pending total against the limits, sends each pending item's key, amount and
        /// memo, and on success updates local balances when the session auto-posts deposits.
        /// </summary>
        public static bool FinalizeDeposits()
        {
            try
            {
                if (VerifyDepositLimit(DepositErrorType.Finalize))
                {
                    if (TransactionManager.FinalizeDeposits(GetPendingList(PendingDeposits)))
                    {
                        if (TransactionManager.SessionData.AutoPostDeposits)
                        {
                            UpdateAccountBalances(PendingDeposits);
                        }
                        ClearError(DepositErrorType.Finalize);
                        return true;
                    }
                    else
                    {
                        AddError(DepositErrorType.Finalize, "Unable to finalize deposit(s).");
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                AddError(DepositErrorType.Finalize, ex.Message);
                TransactionManager.LogException(ex);
                return false;
            }
            finally
            {
                // The deposit screen reports a failed finalize under UnknownFinalizeReturn.
                if (Errors.ContainsKey(DepositErrorType.Finalize))
                    AddError(DepositErrorType.UnknownFinalizeReturn, Errors[DepositErrorType.Finalize]);
                // Runs on every path, so the pending list is emptied whether finalizing succeeded,
                // failed or threw.
                PendingDeposits = new List<DepositItem>();
            }
        }

        private static void UpdateAccountBalances(List<DepositItem> deposits)
        {
            foreach (var dep in deposits)
            {
                // Cents become dollars here; 1250 cents posts as 12.5.
                AccountManager.UpdateAccountBalance(dep.Account, (int)dep.Type, dep.AmtInCents / 100.0, TransactionManager.SessionData.AutoPostDeposits);
            }
        }

        /// <summary>
        /// Only the image key, the amount in cents and the memo carry over to the service item.
        /// </summary>
        public static List<PendingDeposit> GetPendingList(List<DepositItem> deposits)
        {
            var x = new List<PendingDeposit>();
            foreach (var d in deposits)
            {
                var p = new PendingDeposit();
                p.ImageKey = d.ImageKey;
                p.AmountInCents = d.AmtInCents;
                p.Memo = d.Memo;
                x.Add(p);
            }
            return x;
        }

        /// <summary>
        /// The server change happens first, so if it throws, the local item keeps its old account.
        /// </summary>
        public static void ChangeDepositAccount(DepositItem dep, AccountsItem acct)
        {
            TransactionManager.LogInfo("Changing Deposit Account...");
            LogDeposit(dep, "Old Deposit:");
            TransactionManager.ChangeDepositAccount(dep.ImageKey, acct.Account, acct.Type);
            dep.AcctDisplay = acct.Title;
            dep.Account = acct.Account;
            dep.Type = acct.Type;
            LogDeposit(dep, "New Deposit:");
        }

        /// <summary>
        /// pos is an index into PendingDeposits; only the local list changes.
        /// </summary>
        public static void DeleteDeposit(int pos)
        {
            LogDeposit(PendingDeposits[pos], "Deleting Pending Deposit...");
            PendingDeposits.RemoveAt(pos);
        }

        /// <summary>
        /// Adds currAmount to every pending amount in cents and compares the total with
        /// DepositLimit times 100. Example: with a limit of 1000, 30000 cents pending and 25000
        /// new, 55000 passes, and IsOverLimit then gets 550.00 dollars. With a limit of 500 the
        /// same total fails the first check. Failures are recorded under errType.
        /// </summary>
        private static bool VerifyDepositLimit(DepositErrorType errType, long currAmount = 0)
        {
            long amt = currAmount;
            foreach (var d in PendingDeposits)
            {
                amt += d.AmtInCents;
            }

            if (amt > TransactionManager.DepositLimit * 100)
            {
                AddError(errType, "The deposit amount is more than your deposit limit of " + TransactionManager.DepositLimit.ToString("C"));
                return false;
            }
            else
            {
                ClearError(DepositErrorType.OverLimit);
            }
            if (TransactionManager.IsOverLimit(amt / 100m))
            {
                AddError(errType, "This deposit amount exceeds your daily limit. Try depositing the check on the next business day. Contact your bank representative if you need further assistance.");
                return false;
            }
            else
            {
                ClearError(DepositErrorType.OverLimit);
            }
            return true;
        }

        /// <summary>
        /// Clearing first lets a type be reported again with a new message, since Dictionary.Add
        /// throws on an existing key.
        /// </summary>
        public static void AddError(DepositErrorType type, string msg)
        {
            ClearError(type);
            Errors.Add(type, msg);
            TransactionManager.LogError("Deposit Error (" + type.ToString() + "): " + msg);
        }

        public static void ClearError(DepositErrorType type)
        {
            if (Errors.ContainsKey(type))
            {
                Errors.Remove(type);
            }
        }

        /// <summary>
        /// Builds multi-line log text: the optional message comes first when not blank, the account
        /// is masked, and the amount stays in cents.
        /// </summary>
        public static string GetDepositDetail(DepositItem dep, string message)
        {
            StringBuilder str = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(message))
            {
                str.AppendLine(message);
            }
            str.AppendLine("- Deposit -");
            str.AppendLine("Acct: " + AccountManager.MaskAccount(dep.Account));
            str.AppendLine("Acct Type: " + dep.Type.ToString());
            str.AppendLine("Display: " + dep.AcctDisplay);
            str.AppendLine("Amount: " + dep.AmtInCents.ToString());
            str.AppendLine("Img Key: " + dep.ImageKey.ToString());
            str.AppendLine("Sequence: " + dep.Sequence.ToString());
            str.AppendLine("Front Img Len: " + dep.FrontImg.Length.ToString());
            str.AppendLine("Back Img Len: " + dep.BackImg.Length.ToString());
            return str.ToString();
        }

        public static void LogDeposit(DepositItem deposit, string msg)
        {
            TransactionManager.LogInfo(GetDepositDetail(deposit, msg));
        }
        #endregion
    }
}
