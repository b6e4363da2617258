/*
 * Shows one existing travel memo read-only and lets the user delete it. OnCreateView colors the
 * layout, wires the back and trash buttons, then calls LoadTravelMemoDetails to fill the header,
 * date range, status, destinations and memo from travelMemo, so travelMemo must be set before the
 * view is created. Deleting asks for confirmation in a dialog stored on the activity's
 * alertDialog. CancelTravelMemo then calls the server off the UI thread; on success it invokes
 * Refresh and GoBack, and otherwise it shows an error dialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking
{
	public class CardControlTravelMemoDetailsFragment : Fragment
	{
		private TextView headerTextView { get; set; }
        private ProgressBar progressBar { get; set; }
		public CardBlock theCard { get; set; }
		/// <summary>
		/// Memo being shown; its MemoID identifies it in the cancel request.
		/// </summary>
		public TravelMemo travelMemo { get; set; }
		private TextView dateTextView { get; set; }
		private TextView statusTextView { get; set; }
		private TextView locationsTextView { get; set; }
		private TextView memoTextView { get; set; }
		private ImageButton removeButton { get; set; }
		public Action GoBack { get; set; }
		public Action Refresh { get; set; }
		private List<Dictionary<string, object>> cardAlertSettings { get; set; }

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.fragment_card_controls_travel_memo_details, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);

			RelativeLayout headerRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.fragment_header_relative_layout_with_back_cardcontrols_travel_memo_details);
			headerRelativeLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			headerTextView = view.FindViewById<TextView>(Resource.Id.fragment_header_title_text_view_cardcontrols_travel_memo_details);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			ImageButton backBtn = view.FindViewById<ImageButton>(Resource.Id.fragment_go_back_button_cardcontrols_travel_memo_details);
			backBtn.Click += (sender, e) => { GoBack.Invoke(); };

			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backBtn.SetImageResource(Resource.Drawable.back_arrow_light);
			}
			else
			{
				backBtn.SetImageResource(Resource.Drawable.back_arrow_dark);
			}

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

			view.FindViewById<TextView>(Resource.Id.date_text_view_cardcontrols_travel_memo_details).SetTextColor(Colors.AccountCellTextColor);
			dateTextView = view.FindViewById<TextView>(Resource.Id.date_value_text_view_cardcontrols_travel_memo_details);
			dateTextView.SetTextColor(Colors.AccountCellTextColor);

			view.FindViewById<TextView>(Resource.Id.status_text_view_cardcontrols_travel_memo_details).SetTextColor(Colors.AccountCellTextColor);
			statusTextView = view.FindViewById<TextView>(Resource.Id.status_value_text_view_cardcontrols_travel_memo_details);
			statusTextView.SetTextColor(Colors.AccountCellTextColor);

			locationsTextView = view.FindViewById<TextView>(Resource.Id.locations_value_text_view_cardcontrols_travel_memo_details);
			locationsTextView.SetTextColor(Colors.AccountCellTextColor);
			// Starts empty because LoadTravelMemoDetails appends each destination name to whatever
			// text is already present.
			locationsTextView.Text = "";

			view.FindViewById<TextView>(Resource.Id.memo_text_view_cardcontrols_travel_memo_details).SetTextColor(Colors.AccountCellTextColor);
			memoTextView = view.FindViewById<TextView>(Resource.Id.memo_value_text_view_cardcontrols_travel_memo_details);
			memoTextView.SetTextColor(Colors.AccountCellTextColor);

			removeButton = view.FindViewById<ImageButton>(Resource.Id.buttonRemove);
			removeButton.SetBackgroundColor(Colors.CellBackgroundColor);
			if (Colors.IsDarkMode)
			{
				removeButton.SetImageResource(Resource.Drawable.trash_forward_arrow_dark);
			}

			// Confirmation dialog; only Yes calls CancelTravelMemo, and No just dismisses it.
			removeButton.Click += (sender, e) =>
			{
				((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
				 .SetMessage("Are you sure you want delete this travel memo?")
				 .SetPositiveButton("Yes", (e, p) =>
				 {
					 CancelTravelMemo();
				 })
				 .SetNegativeButton("No", (s, v) =>
				 {

				 }).Show();
			};

			LoadTravelMemoDetails();

			return view;
		}

		/// <summary>
		/// Joins names the same way as the create form: separated by " | " with two characters cut,
		/// so a single destination Paris shows "Paris ". With no destinations the text stays empty
		/// and no placeholder is shown.
		/// </summary>
		public void LoadTravelMemoDetails()
		{
			headerTextView.Text = travelMemo.TripName;
			// Each date uses the current culture's short date pattern, joined as "start - end".
			dateTextView.Text = travelMemo.StartDate.ToShortDateString() + " - " + travelMemo.EndDate.ToShortDateString();
			statusTextView.Text = travelMemo.Status;
			foreach (TravelMemoDestination dest in travelMemo.Destinations)
			{
				locationsTextView.Text += dest.Name + " | ";
			}
			if (locationsTextView.Text.Length >= 2)
			{
				locationsTextView.Text = locationsTextView.Text.Substring(0, locationsTextView.Text.Length - 2);
			}
			memoTextView.Text = travelMemo.Memo;
		}

		/// <summary>
		/// It is async void so the confirmation dialog's Yes handler can start it. The request runs
		/// on a worker thread with MemoID converted to a string.
		/// </summary>
		public async void CancelTravelMemo()
		{
			string response = "";
			await Task.Run(() => { response = DataAccess.TransactionManager.CancelTravelMemo(theCard, travelMemo.MemoID.ToString()); });
			// The comparison with Success is exact and case-sensitive. Any other reply, including
			// one with different casing, shows the generic error dialog and leaves the screen
			// open.
			if (response == "Success")
			{
				Refresh.Invoke();
				GoBack.Invoke();
			}
			else
			{
				((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
				 .SetTitle("Error")
				 .SetMessage("There was an error cancelling your travel memo. Please try again.")
				 .SetPositiveButton("Ok", (a, c) =>
				 {

				 }).Show();
			}
		}
	}
}
