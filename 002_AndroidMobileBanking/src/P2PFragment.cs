/*
 * Runs a person-to-person payment screen. It inflates the form, colours it from Settings and
 * Colors, and keeps the payee name, email, amount, secret code, description and chosen source
 * account. The submit button calls ShowConfirm, which normalises the amount and checks the fields
 * in a fixed order; when all pass, it lays a confirm child fragment over the form. That fragment's
 * Confirm callback builds a P2PPayment, and SubmitP2P sends it on a worker thread; on success a
 * success child fragment appears, and closing it clears the form. Each overlay pushes a closing
 * action onto the activity's BackActions list, and its Hide method pops the last entry, so
 * overlays must close in the reverse order they opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidMobileBanking.Fragments;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using Java.Util;
using System.Text.RegularExpressions;
using Android.Text;
using Android.Views.InputMethods;
using Java.Text;
using Android.Graphics;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Every overlay and dialog casts Activity to LoggedInActivity, so this fragment only works
    /// when hosted by that activity type.
    /// </summary>
    class P2PFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// These three overlay fragments are kept in fields so the matching Hide method can remove
        /// the same instance it added.
        /// </summary>
        ChooseAccountFragment chooseAccountFragment;
        P2PConfirmFragment p2pConfirmFragment;
        P2PSuccessFragment p2pSuccessFragment;

        View mainView { get; set; }
        public Action GoBack { get; set; }
        public Action RefreshTransfers { get; set; }
        TextView headerTextView { get; set; }
        Button submitP2pButton { get; set; }
        EditText toNameEditText { get; set; }
        EditText toEmailEditText { get; set; }
        TextView fromValueTextView { get; set; }
        EditText amountEditText { get; set; }
        Account fromAccount { get; set; }
        EditText secretCodeText { get; set; }
        EditText descriptionEditText { get; set; }
        /// <summary>
        /// Last successfully parsed amount; ShowConfirm, ShowSuccess and ConfirmedP2p read it, not
        /// the text field, so it must be refreshed by parsing before the confirm screen opens.
        /// </summary>
        double amount { get; set; }
        ProgressBar progressBar { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
Bundle savedInstanceState)
        {
            // The root view is stored in mainView because its Id is the container every overlay
            // child fragment is added into.
            View view = inflater.Inflate(Resource.Layout.p2p_view, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;
            var header = view.FindViewById<RelativeLayout>(Resource.Id.headerLayout);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            var backButton = view.FindViewById<ImageButton>(Resource.Id.backImageButton);
            // The back button hides the keyboard for each of the five inputs, because any one of
            // them may hold focus, before handing control to the GoBack callback.
            backButton.Click += (sender, e) =>
            {
                var imm = (InputMethodManager)Activity.GetSystemService(global::Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
                imm.HideSoftInputFromWindow(toEmailEditText.WindowToken, 0);
                imm.HideSoftInputFromWindow(toNameEditText.WindowToken, 0);
                imm.HideSoftInputFromWindow(secretCodeText.WindowToken, 0);
                imm.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);
                GoBack();
            };
            submitP2pButton = view.FindViewById<Button>(Resource.Id.submitP2pButton);
            submitP2pButton.Click += (sender, e) =>
            {
                ShowConfirm();
            };
            // bool.Parse accepts only "true" or "false" (case-insensitive, trimmed) and throws
            // FormatException on any other setting value.
            if(bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.light_back_button_icon);
                submitP2pButton.SetTextColor(global::Android.Graphics.Color.White);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.dark_back_button_icon);
                submitP2pButton.SetTextColor(global::Android.Graphics.Color.Black);
            }
            var topLayout = view.FindViewById<RelativeLayout>(Resource.Id.topLayout);
            topLayout.SetBackgroundColor(Colors.CellBackgroundColor);
            TextView toNameTextView = view.FindViewById<TextView>(Resource.Id.toNameTextView);
            toNameTextView.SetTextColor(Colors.AccountCellTextColor);
            toNameEditText = view.FindViewById<EditText>(Resource.Id.toNameEditText);
            toNameEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView fromTextView = view.FindViewById<TextView>(Resource.Id.fromTextView);
            fromTextView.SetTextColor(Colors.AccountCellTextColor);
            fromValueTextView = view.FindViewById<TextView>(Resource.Id.fromValueTextView);
            fromValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView amountTextView = view.FindViewById<TextView>(Resource.Id.amountTextView);
            amountTextView.SetTextColor(Colors.AccountCellTextColor);
            amountEditText = view.FindViewById<EditText>(Resource.Id.amountEditText);
            amountEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            // On focus the "$" added by currency formatting is stripped, so the user edits the
            // bare number, and the soft keyboard is forced open.
            amountEditText.FocusChange += (sender, e) =>
            {
                if(e.HasFocus)
                {
                    amountEditText.Text = amountEditText.Text.Replace("$", "");
                    var imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                }
            };
            amountEditText.EditorAction += (sender, e) =>
            {
                // Done and Next both commit the amount. For example, in a US culture "12.5" parses
                // to 12.5, is stored in amount and is shown as "$12.50", and the keyboard is
                // hidden; text that does not parse leaves amount unchanged and only shows a toast.
                if (e.ActionId == Android.Views.InputMethods.ImeAction.Done || e.ActionId == Android.Views.InputMethods.ImeAction.Next)
                {
                    double amt;
                    bool parsed = double.TryParse(amountEditText.Text.Replace("$", ""), out amt);
                    if (parsed)
                    {
                        amount = amt;
                        amountEditText.Text = amt.ToString("C");
                        var imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
                    }
                    else
                    {
                        Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.",
                            ToastLength.Long).Show();
                    }
                }
            };
            // Limits typing to one decimal point and two decimal digits. For example, "1.2." has
            // its first and last '.' at different indexes, so the last character is dropped to
            // give "1.2"; "1.234" is longer than IndexOf('.') + 3 = 4, so it is cut to "1.23". The
            // cursor is moved to the end after each trim.
            amountEditText.AfterTextChanged += (a, b) =>
            {
                char findChar = '.';
                if (amountEditText.Text.IndexOf(findChar) != amountEditText.Text.LastIndexOf(findChar))
                {
                    amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.Length - 1);
                    amountEditText.SetSelection(amountEditText.Text.Length);
                }
                if (amountEditText.Text.Contains(findChar) && amountEditText.Text.Length > amountEditText.Text.IndexOf(findChar) + 3)
                {
                    amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.IndexOf(findChar) + 3);
                    amountEditText.SetSelection(amountEditText.Text.Length);
                }
            };
            TextView secretCodeLabel = view.FindViewById<TextView>(Resource.Id.secretCodeLabel);
            secretCodeLabel.SetTextColor(Colors.AccountCellTextColor);
            secretCodeText = view.FindViewById<EditText>(Resource.Id.secretCodeText);
            secretCodeText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView toEmailTextView = view.FindViewById<TextView>(Resource.Id.toEmailTextView);
            toEmailTextView.SetTextColor(Colors.AccountCellTextColor);
            toEmailEditText = view.FindViewById<EditText>(Resource.Id.toEmailEditText);
            toEmailEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            descriptionEditText = view.FindViewById<EditText>(Resource.Id.descriptionEditText);
            descriptionEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            var chooseFromAccountButton = view.FindViewById<Button>(Resource.Id.chooseFromAccountButton);
            chooseFromAccountButton.Click += (sender, e) =>
            {
                ShowChooseAccount();
            };
            // In dark mode the right-arrow images on the form rows are swapped for the dark
            // variant; otherwise the layout's own images stay.
            if(Colors.IsDarkMode)
            {
                view.FindViewById<ImageView>(Resource.Id.toNameImageView).SetImageResource(Resource.Drawable.right_arrow_dark);
                view.FindViewById<ImageView>(Resource.Id.remittanceKeyImageView).SetImageResource(Resource.Drawable.right_arrow_dark);
                view.FindViewById<ImageView>(Resource.Id.chooseFromAccountImageView).SetImageResource(Resource.Drawable.right_arrow_dark);
                view.FindViewById<ImageView>(Resource.Id.amountImageView).SetImageResource(Resource.Drawable.right_arrow_dark);
                view.FindViewById<ImageView>(Resource.Id.secretCodeImageView).SetImageResource(Resource.Drawable.right_arrow_dark);
            }
            return view;
        }

        #region Choose Account
        /// <summary>
        /// Opens the account picker over the form with the accounts from GetWDAccounts, preselects
        /// the current fromAccount and shows available balances. The picker reports its choice
        /// through SetFromAccount and closes through HideChooseAccount.
        /// </summary>
        public void ShowChooseAccount()
        {
            chooseAccountFragment = new ChooseAccountFragment();
            chooseAccountFragment.GoBack = HideChooseAccount;
            chooseAccountFragment.accounts = DataAccess.AccountManager.GetWDAccounts();
            chooseAccountFragment.selectedAccount = fromAccount;
            chooseAccountFragment.SelectAccount = SetFromAccount;
            chooseAccountFragment.showAvailableBalance = true;
            var transaction = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(() => { HideChooseAccount(); });
            transaction.Add(mainView.Id, chooseAccountFragment, "chooseAccountFragment");
            transaction.Commit();
        }

        /// <summary>
        /// The null check only guards against the picker never having been opened; the field is not
        /// cleared afterwards.
        /// </summary>
        public void HideChooseAccount()
        {
            if(chooseAccountFragment != null)
            {
                var transaction = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(chooseAccountFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// A null account resets the label to the "Select Account" placeholder, which
        /// ClearForNewPayment relies on. Otherwise the label shows the account's Display text
        /// followed by its available balance in currency format.
        /// </summary>
        public void SetFromAccount(Account acct)
        {
            fromAccount = acct;
            if (acct == null)
            {
                fromValueTextView.Text = "Select Account";
            }
            else
            {
                fromValueTextView.Text = acct.Display + " " + acct.AvailBal.ToString("C");
            }
        }
        #endregion

        #region Confirm
        /// <summary>
        /// Normalises the amount and then validates. An empty field or the "$0.00" placeholder
        /// skips parsing; any other text has "$" removed and is parsed. In a US culture, "0" parses
        /// and becomes "$0.00", which the amount check below then rejects. If parsing fails, a
        /// toast is shown and the method returns before the keyboard is hidden or any field is
        /// checked.
        /// </summary>
        public void ShowConfirm()
        {
            if (amountEditText.Text != "$0.00" && amountEditText.Text != "")
            {
                amountEditText.Text = amountEditText.Text.Replace("$", "");
                double amt;
                bool parsed = double.TryParse(amountEditText.Text, out amt);
                if (parsed)
                {
                    amount = amt;
                    amountEditText.Text = amt.ToString("C");
                }
                else
                {
                    Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.",
                               ToastLength.Long).Show();
                    return;
                }
            }
            // The email pattern comes from Settings at each call. Regex.Match succeeds on a match
            // anywhere in the text unless the pattern itself is anchored.
            string myEmailRegEx = Settings.Instance.EmailRegEx;
            var imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(toEmailEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(toNameEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(secretCodeText.WindowToken, 0);
            imm.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);
            // The checks run in order: name, email present, email pattern, source account, amount,
            // and a secret code of at least five characters. Only the first failing check shows a
            // dialog, and the dialog is stored on the activity.
            if (string.IsNullOrWhiteSpace(toNameEditText.Text))
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Missing Field")
                    .SetMessage("You must fill out a To Name")
                    .SetPositiveButton("Ok", (c, ev) =>
                    {
                    })
                    .Show();
            }
            else if (string.IsNullOrWhiteSpace(toEmailEditText.Text))
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Missing Field")
                    .SetMessage("You must fill out a To Email")
                    .SetPositiveButton("Ok", (c, ev) =>
                    {
                    })
                    .Show();
            }
            else if (!System.Text.RegularExpressions.Regex.Match(toEmailEditText.Text, myEmailRegEx).Success)
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Invalid Email")
                    .SetMessage("Please enter a valid Email")
                    .SetPositiveButton("Ok", (c, ev) =>
                    {
                    })
                    .Show();
            }
            else if (fromAccount == null)
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Missing Field")
                    .SetMessage("You must choose a From Account")
                    .SetPositiveButton("Ok", (c, ev) =>
                    {
                    })
                    .Show();
            }
            else if (string.IsNullOrWhiteSpace(amountEditText.Text) || amountEditText.Text == "$0.00")
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Missing Field")
                    .SetMessage("You must fill out a Amount")
                    .SetPositiveButton("Ok", (c, ev) =>
                    {
                    })
                    .Show();
            }
            else if (string.IsNullOrWhiteSpace(secretCodeText.Text) || secretCodeText.Text.Length < 5)
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Missing Field")
                    .SetMessage("You must fill out a Secret Code")
                    .SetPositiveButton("Ok", (c, ev) =>
                    {
                    })
                    .Show();
            }
            else
            {
                // When every check passes, the confirm overlay gets a snapshot of the current
                // values. ConfirmedP2p later rereads the live fields, not this snapshot.
                p2pConfirmFragment = new P2PConfirmFragment();
                p2pConfirmFragment.GoBack = HideConfirm;
                p2pConfirmFragment.Confirm = ConfirmedP2p;
                p2pConfirmFragment.amount = amount;
                p2pConfirmFragment.fromAccount = fromAccount;
                p2pConfirmFragment.toName = toNameEditText.Text;
                p2pConfirmFragment.toEmail = toEmailEditText.Text;
                p2pConfirmFragment.secretCode = secretCodeText.Text;
                var transaction = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(() => { HideConfirm(); });
                transaction.Add(mainView.Id, p2pConfirmFragment, "p2pConfirmFragment");
                transaction.Commit();
            }
        }

        /// <summary>
        /// Builds the payment from the form fields and fromAccount at the moment of confirmation.
        /// The double amount is cast to decimal for the withdrawal. This is reached only through
        /// the confirm overlay, after ShowConfirm has verified that fromAccount is set.
        /// </summary>
        void ConfirmedP2p()
        {
            P2PPayment payment = new P2PPayment();
            payment.DepositTransaction.Name = toNameEditText.Text;
            payment.DepositTransaction.Email = toEmailEditText.Text;
            payment.WithdrawalTransaction.Amount = (decimal)amount;
            payment.WithdrawalTransaction.AccountNumber = fromAccount.Number.ToString();
            payment.WithdrawalTransaction.AccountType = fromAccount.Type;
            payment.WithdrawalTransaction.FormattedAccountNumber = fromAccount.MaskedNumber;
            payment.WithdrawalTransaction.FormattedAccountType = fromAccount.ModuleDisplayName;
            payment.SecretCode = secretCodeText.Text;
            payment.Description = descriptionEditText.Text;
            SubmitP2P(payment);
        }

        /// <summary>
        /// The network call runs inside Task.Run so the UI thread is not blocked. The code after
        /// the await resumes on the UI thread, which is what allows it to touch the progress bar
        /// and show dialogs.
        /// </summary>
        public async void SubmitP2P(P2PPayment payment)
        {
            progressBar.Visibility = ViewStates.Visible;
            P2PSubmitPaymentResponse response = null;
            await Task.Run(() => { response = DataAccess.TransactionManager.SubmitP2PPayment(payment) ; });
            progressBar.Visibility = ViewStates.Gone;
            // On success the server's message is shown in a dialog and the success overlay is
            // opened on top. On failure the server's message is shown in an error dialog and the
            // form keeps its values so the user can retry.
            if (response.Success)
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                    .SetTitle("Success")
                    .SetMessage(response.Message)
                    .SetPositiveButton("Ok", (c, ev) => { })
                    .Show();
                ShowSuccess();
            }
            else
            {
                progressBar.Visibility = ViewStates.Gone;
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                   .SetTitle("Error")
                   .SetMessage(response.Message)
                   .SetPositiveButton("Ok", (c, ev) => { })
                   .Show();
            }
        }

        /// <summary>
        /// Pops the last back action and removes the confirm overlay. It must pair with the push
        /// made in ShowConfirm.
        /// </summary>
        public void HideConfirm()
        {
            if(p2pConfirmFragment != null)
            {
                var transaction = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(p2pConfirmFragment);
                transaction.Commit();
            }
        }
        #endregion

        #region Success
        /// <summary>
        /// Opens the success overlay with the same values that were sent. Its GoBack leads to
        /// HideSuccess, which also resets the form.
        /// </summary>
        public void ShowSuccess()
        {
            p2pSuccessFragment = new P2PSuccessFragment();
            p2pSuccessFragment.GoBack = HideSuccess;
            p2pSuccessFragment.amount = amount;
            p2pSuccessFragment.fromAccount = fromAccount;
            p2pSuccessFragment.toName = toNameEditText.Text;
            p2pSuccessFragment.toEmail = toEmailEditText.Text;
            p2pSuccessFragment.secretCode = secretCodeText.Text;
            var transaction = this.ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(() => { HideSuccess(); });
            transaction.Add(mainView.Id, p2pSuccessFragment, "p2pSuccessFragment");
            transaction.Commit();
        }

        public void HideSuccess()
        {
            if(p2pSuccessFragment != null)
            {
                var transaction = this.ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(p2pSuccessFragment);
                transaction.Commit();
            }
            // The form is cleared even when no success overlay exists, so every call to
            // HideSuccess leaves the form empty.
            ClearForNewPayment();
        }

        /// <summary>
        /// Resets the text fields and clears the chosen account. amount keeps its old value.
        /// </summary>
        void ClearForNewPayment()
        {
            toNameEditText.Text = "";
            toEmailEditText.Text = "";
            secretCodeText.Text = "";
            descriptionEditText.Text = "";
            // "$0.00" is the placeholder that ShowConfirm treats as an empty amount.
            amountEditText.Text = "$0.00";
            SetFromAccount(null);
        }
        #endregion
    }
}
