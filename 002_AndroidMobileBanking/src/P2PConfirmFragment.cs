/*
 * Confirmation screen for a person-to-person transfer. The caller sets the amount, recipient,
 * source account and secret code, along with GoBack and Confirm, before the view is created, and
 * OnCreateView copies those values into labels. Edit calls only GoBack. Confirm calls GoBack and
 * then Confirm, leaving the actual confirm action to the caller.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class P2PConfirmFragment : Fragment
	{
        /// <summary>
        /// Both must be set before the buttons are tapped, because they are invoked without null
        /// checks.
        /// </summary>
        public Action GoBack { get; set; }
        public Action Confirm { get; set; }

        TextView toNameTextView { get; set; }
        TextView amountTextView { get; set; }
        TextView fromAccountTextView { get; set; }
        TextView toEmailTextView { get; set; }
        TextView secretCodeTextView { get; set; }
        TextView descriptionTextView { get; set; }
        Button editButton { get; set; }
        Button confirmButton { get; set; }

        /// <summary>
        /// Set by the caller, but not shown anywhere on this screen.
        /// </summary>
        public bool isRecurring { get; set; }
        public double amount { get; set; }
        public Account fromAccount { get; set; }
        public DateTime transferDate { get; set; }
        public string toName { get; set; }
        public string toEmail { get; set; }
        public string secretCode { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.p2p_confirm, container, false);

            var contentLayout = view.FindViewById<RelativeLayout>(Resource.Id.p2pConfirmContentLayout);
            contentLayout.SetBackgroundColor(Colors.CellBackgroundColor);

            amountTextView = view.FindViewById<TextView>(Resource.Id.p2pConfirmAmountTextView);
            amountTextView.SetTextColor(Colors.BlackWhiteTextColor);
            // "C" formats with the current culture's currency, so 25.5 shows as "$25.50" under
            // en-US.
            amountTextView.Text = amount.ToString("C");

            toNameTextView = view.FindViewById<TextView>(Resource.Id.p2pConfirmToNameTextView);
            toNameTextView.SetTextColor(Colors.BlackWhiteTextColor);
            toNameTextView.Text = toName;

            toEmailTextView = view.FindViewById<TextView>(Resource.Id.p2pConfirmToEmailTextView);
            toEmailTextView.SetTextColor(Colors.BlackWhiteTextColor);
            toEmailTextView.Text = toEmail;

            fromAccountTextView = view.FindViewById<TextView>(Resource.Id.p2pConfirmFromAccountTextView);
            fromAccountTextView.SetTextColor(Colors.BlackWhiteTextColor);
            // fromAccount must be set, and it shows its display text followed by the available
            // balance, for example "Checking $1,200.00".
            fromAccountTextView.Text = fromAccount.Display + " " + fromAccount.AvailBal.ToString("C");

            secretCodeTextView = view.FindViewById<TextView>(Resource.Id.p2pConfirmAccessCodeTextView);
            secretCodeTextView.SetTextColor(Colors.BlackWhiteTextColor);
            secretCodeTextView.Text = secretCode;

            editButton = view.FindViewById<Button>(Resource.Id.p2pConfirmEditButton);
            editButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            editButton.SetBackgroundColor(global::Android.Graphics.Color.LightGray);
            editButton.Click += (sender, e) =>
            {
                GoBack();
            };

            confirmButton = view.FindViewById<Button>(Resource.Id.p2pConfirmConfirmButton);
            confirmButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            confirmButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            confirmButton.Click += (sender, e) =>
            {
                // GoBack runs before Confirm, so this screen is dismissed first and then the
                // caller's confirm action runs.
                GoBack();
                Confirm();
            };

            return view;
        }
	}
}
