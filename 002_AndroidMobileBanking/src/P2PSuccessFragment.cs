using System;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;

/*
 * Description: Handles loading the P2PSuccessFragment.axml layout.
 *              P2P being Person to Person transfer.
 */
namespace AndroidMobileBanking
{
    /// <summary>
    /// Confirmation shown after a payment is sent. The public properties must be assigned before
    /// the view is created; fromAccount must not be null.
    /// </summary>
    public class P2PSuccessFragment : Fragment
    {

        #region Properties

        // Delegate action to return to the previous fragment.
        public Action GoBack { get; set; }

        // Textview for displaying payment amount.
        private TextView amountTextView { get; set; }
        // Textview for displaying the name of the person being paid.
        private TextView toNameTextView { get; set; }
        // Textview for displaying the email of the person being paid.
        private TextView toEmailTextView { get; set; }
        // Textview for displaying the account funds are coming from.
        private TextView fromAccountTextView { get; set; }
        // Textview for displaying the secret code of the person being paid.
        private TextView secretCodeTextView { get; set; }
        // Textview for displaying the description of the payment for reference.
        private TextView descriptionTextView { get; set; }
        // Button to show the account summary.
        private Button accountsButton { get; set; }
        // Button to create a new payment.
        private Button newPaymentButton { get; set; }

        // Pertinate information that was just sent.
        public bool isRecurring { get; set; }
        public double amount { get; set; }
        public Account fromAccount { get; set; }
        public DateTime transferDate { get; set; }
        public string toName { get; set; }
        public string toEmail { get; set; }
        public string secretCode { get; set; }
        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        // Inflate the main view and set all the design and event handlers.
        public override View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.P2PSuccessFragment, container, false);

            // Set design aspects.
            RelativeLayout cellBackground = view.FindViewById<RelativeLayout>(Resource.Id.cellBackground);
            cellBackground.SetBackgroundColor(Colors.CellBackgroundColor);

            TextView amountHeader = view.FindViewById<TextView>(Resource.Id.amountHeader);
            amountHeader.SetTextColor(Colors.AccountCellTextColor);

            amountTextView = view.FindViewById<TextView>(Resource.Id.amountTextView);
            amountTextView.SetTextColor(Colors.BlackWhiteTextColor);
            // Formatted with "C" in the current culture, e.g. 25.5 becomes "$25.50" under en-US.
            amountTextView.Text = amount.ToString("C");

            toNameTextView = view.FindViewById<TextView>(Resource.Id.toNameTextView);
            toNameTextView.SetTextColor(Colors.BlackWhiteTextColor);
            toNameTextView.Text = toName;

            toEmailTextView = view.FindViewById<TextView>(Resource.Id.toEmailTextView);
            toEmailTextView.SetTextColor(Colors.BlackWhiteTextColor);
            toEmailTextView.Text = toEmail;

            fromAccountTextView = view.FindViewById<TextView>(Resource.Id.fromAccountTextView);
            fromAccountTextView.SetTextColor(Colors.BlackWhiteTextColor);
            // Shows the account display text followed by the available balance.
            fromAccountTextView.Text = fromAccount.Display + " " + fromAccount.AvailBal.ToString("C");

            secretCodeTextView = view.FindViewById<TextView>(Resource.Id.secretCodeTextView);
            secretCodeTextView.SetTextColor(Colors.BlackWhiteTextColor);
            secretCodeTextView.Text = secretCode;

            accountsButton = view.FindViewById<Button>(Resource.Id.accountsButton);
            accountsButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            accountsButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            accountsButton.Click += delegate
            {
                // Closes this screen before switching the menu to Accounts.
                GoBack();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
            };

            newPaymentButton = view.FindViewById<Button>(Resource.Id.newPaymentButton);
            newPaymentButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            newPaymentButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            newPaymentButton.Click += delegate
            {
                GoBack();
            };

            return view;
        }
    }
}
