/*
 * Shows how many withdrawals the source account has made this month against its debit limit, with
 * cancel and continue buttons. OnCreateView styles the controls and starts GetInformation, which
 * fetches the limit on a worker thread and fills three text views. The GoBack callback carries the
 * outcome: true from cancel, false from continue, and also false when no limit text comes back, so
 * a missing limit is reported like continuing.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidMobileBanking
{
	public class TransfersRegulationDFragment : Fragment
	{
		/// <summary>
		/// Must be set before OnCreateView, since both buttons and GetInformation call it.
		/// </summary>
		public Action<bool> GoBack { get; set; }
		/// <summary>
		/// Account whose withdrawal count is looked up; its Display text also appears in the label.
		/// </summary>
		public DeviceBanking.DTO.Account fromAccount { get; set; }

		ProgressBar progressBar { get; set; }
		TextView explanationTextView {get; set;}
		TextView accountTextView { get; set; }
		TextView numberTextView { get; set; }
		Button cancelButton { get; set; }
		Button continueButton { get; set; }

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.TransfersRegulationD, container, false);
			view.FindViewById<RelativeLayout> (Resource.Id.rl_transferRegulationBodyD).SetBackgroundColor (Colors.CellBackgroundColor);
			progressBar = view.FindViewById<ProgressBar> (Resource.Id.loadingBar);
			view.FindViewById<TextView>(Resource.Id.umberView).SetTextColor(Colors.BlackWhiteTextColor);
			explanationTextView = view.FindViewById<TextView> (Resource.Id.explanationTextView);
			explanationTextView.SetTextColor (Colors.AccountCellSecondaryTextColor);
			accountTextView = view.FindViewById<TextView> (Resource.Id.accountTextView);
			accountTextView.SetTextColor(Colors.BlackWhiteTextColor);
			numberTextView = view.FindViewById<TextView> (Resource.Id.numberTextView);

			cancelButton = view.FindViewById<Button> (Resource.Id.cancelButton);
			cancelButton.SetBackgroundColor (Color.ParseColor (Settings.Instance.HeaderBackgroundColor));
			cancelButton.SetTextColor (Color.ParseColor (Settings.Instance.HeaderTextColor));
			cancelButton.Click += (a, c) => {
				GoBack (true);
			};

			continueButton = view.FindViewById<Button> (Resource.Id.continueButton);
			continueButton.SetBackgroundColor (Color.ParseColor (Settings.Instance.HeaderBackgroundColor));
			continueButton.SetTextColor (Color.ParseColor (Settings.Instance.HeaderTextColor));
			continueButton.Click += (a, c) => {
				GoBack (false);
			};

			GetInformation ();
			return view;
		}

		/// <summary>
		/// async void, started from OnCreateView; the limit request runs on a worker thread and the
		/// views are filled after the await returns to the UI thread.
		/// </summary>
		public async void GetInformation(){
			progressBar.Visibility = ViewStates.Visible;

			DeviceBanking.DTO.TransferDebitLimitResponse response = null;
			await Task.Run (()=>{
				response = DataAccess.TransactionManager.GetTransferDebitLimit(fromAccount);
			});

			// A null response or empty limit text skips the screen by reporting false to the host.
			if (response == null || string.IsNullOrEmpty (response.WithdrawalLimitText)) {
				GoBack (false);
				progressBar.Visibility = ViewStates.Gone;
				return;
			}
			explanationTextView.Text = StripHTML (response.WithdrawalLimitText);
			accountTextView.Text = "Number of withdrawals in the current month (as of last business day) for " + fromAccount.Display + ":";
			numberTextView.Text = response.LimitedDebitCount.ToString ();

			progressBar.Visibility = ViewStates.Gone;
		}



		/// <summary>
		/// Removes each tag with a non-greedy match, e.g. "&lt;b&gt;Limit&lt;/b&gt; 6" becomes
		/// "Limit 6"; text between tags stays.
		/// </summary>
		public static string StripHTML(string input)
		{
			return System.Text.RegularExpressions.Regex.Replace(input, "<.*?>", String.Empty);
		}
	}
}
