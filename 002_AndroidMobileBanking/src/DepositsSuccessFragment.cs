/*
 * Shows the confirmation for a finished deposit. The host sets toAccount, amount, message and
 * GoBack before the view is created, because OnCreateView ends by calling LoadDeposit, which reads
 * them. Both buttons share the header colors and both call GoBack. The accounts button then also
 * asks the hosting LoggedInActivity to open the Accounts menu screen.
 */
using System;

using AndroidX.Fragment.App;

using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Content;

using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class DepositsSuccessFragment : Fragment
    {
        public Action GoBack { get; set; }

        private TextView amountTextView { get; set; }
        private TextView accountTextView { get; set; }
        private TextView instructionsTextView { get; set; }
        private Button accountsButton { get; set; }
        private Button newDepositButton { get; set; }

        /// <summary>
        /// Must be non-null before the view is built, because LoadDeposit reads its Display.
        /// </summary>
        public Account toAccount { get; set; }
        public double amount { get; set; }
        public string message { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.deposits_success, container, false);
            view.FindViewById<RelativeLayout>(Resource.Id.deposits_success_body).SetBackgroundColor(Colors.CellBackgroundColor);

            amountTextView = view.FindViewById<TextView>(Resource.Id.success_amount);
            amountTextView.SetTextColor(Colors.BlackWhiteTextColor);

            accountTextView = view.FindViewById<TextView>(Resource.Id.success_account);
            accountTextView.SetTextColor(Colors.BlackWhiteTextColor);

            instructionsTextView = view.FindViewById<TextView>(Resource.Id.success_instructions);
            instructionsTextView.SetTextColor(Colors.BlackWhiteTextColor);

            accountsButton = view.FindViewById<Button>(Resource.Id.accounts_button);
            accountsButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            accountsButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            // GoBack runs first, and then the Accounts screen opens. The cast throws if the
            // hosting activity is not a LoggedInActivity.
            accountsButton.Click += delegate
            {
                GoBack();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Accounts);
            };

            newDepositButton = view.FindViewById<Button>(Resource.Id.new_deposit_button);
            newDepositButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            newDepositButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            newDepositButton.Click += delegate
            {
                GoBack();
            };

            LoadDeposit();

            return view;
        }

        /// <summary>
        /// Fills the text views that OnCreateView looked up, so calling it before the view exists
        /// fails on null fields. The "C" format uses the current culture: an amount of 1234.5 shows
        /// as "$1,234.50" under en-US.
        /// </summary>
        public void LoadDeposit()
        {
            amountTextView.Text = amount.ToString("C");
            accountTextView.Text = toAccount.Display;
            instructionsTextView.Text = message;
        }
    }
}
