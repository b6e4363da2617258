/*
 * Builds a form for creating a travel memo on a card. It inflates and colors the layout, checks
 * email and phone entries against patterns, takes start and end dates from date pickers, and lets
 * the user pick destinations in a child chooser fragment. Destinations are loaded once through
 * TransactionManager and cached in destinations. The chooser hands its picks back through
 * SetSelectedDestinations, which fills selectedDestinations. CreateTravelMemo checks everything
 * again, builds a TravelMemo, sends it off the UI thread, and on a success reply calls Refresh and
 * then GoBack. The host must set theCard, GoBack and Refresh before the view is used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using DataAccess;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;


namespace AndroidMobileBanking
{
	public class CardControlTravelMemoCreateFragment : Fragment
	{
		private TextView headerTextView { get; set; }
		private ProgressBar progressBar { get; set; }
		/// <summary>
		/// Card the memo is created for; it is passed to both TransactionManager calls.
		/// </summary>
		public CardBlock theCard { get; set; }
		private EditText emailTextField { get; set; }
		private EditText phoneTextField { get; set; }
		private EditText tripNameTextField { get; set; }
		private EditText memoTextField { get; set; }
		private TextView startDateTextField { get; set; }
		private TextView endDateTextField { get; set; }
		private TextView locationsTextView { get; set; }
		/// <summary>
		/// Both dates start as today in OnCreateView and change only through the pickers; their
		/// time part is dropped when the memo is built.
		/// </summary>
		private DateTime startDate { get; set; }
		private DateTime endDate { get; set; }
		/// <summary>
		/// Cache of the destinations the chooser can offer; it is filled on the first chooser open
		/// and reused while it is non-empty.
		/// </summary>
		private List<TravelMemoDestination> destinations = new List<TravelMemoDestination>();
		private ChooseLocationFragment chooseLocationFragment { get; set; }
		public Action GoBack { get; set; }
		public Action Refresh { get; set; }
		/// <summary>
		/// Current picks; SetSelectedDestinations replaces the whole list, and it is handed to the
		/// chooser as selectedDest.
		/// </summary>
		List<TravelMemoDestination> selectedDestinations = new List<TravelMemoDestination>();

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.fragment_card_controls_travel_memo_create, container, false);
			view.SetBackgroundColor(Colors.ScreenBackgroundColor);

			RelativeLayout headerRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.fragment_header_relative_layout_with_back_cardcontrols_travel_memo_create);
			headerRelativeLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

			headerTextView = view.FindViewById<TextView>(Resource.Id.fragment_header_title_text_view_cardcontrols_travel_memo_create);
			headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

			ImageButton backBtn = view.FindViewById<ImageButton>(Resource.Id.fragment_go_back_button_cardcontrols_travel_memo_create);
			backBtn.Click += (sender, e) => { GoBack.Invoke(); };

			if (bool.Parse(Settings.Instance.HeaderIconsLight))
			{
				backBtn.SetImageResource(Resource.Drawable.back_arrow_light);
			}
			else
			{
				backBtn.SetImageResource(Resource.Drawable.back_arrow_dark);
			}

			Button cancelTravelMemoBtn = view.FindViewById<Button>(Resource.Id.fragment_edit_button_cardcontrols_travel_memo_create);
			cancelTravelMemoBtn.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
			// This header button submits the form by calling CreateTravelMemo.
			cancelTravelMemoBtn.Click += (sender, e) => { CreateTravelMemo(); };

			startDate = DateTime.Now;
			endDate = DateTime.Now;

			progressBar = view.FindViewById<ProgressBar>(Resource.Id.fragment_progress_bar_cardcontrols_travel_memo_create);

			view.FindViewById<TextView>(Resource.Id.email_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			emailTextField = view.FindViewById<EditText>(Resource.Id.email_edit_text_cardcontrols_travel_memo_create);
			emailTextField.SetTextColor(Colors.DescriptionSecondaryTextColor);
			// Fires both when the field gains focus and when it loses it. An empty field is
			// skipped, and text that fails the configured EmailRegEx is cleared after a toast, so
			// the field holds either matching text or nothing.
			emailTextField.FocusChange += (sender, e) =>
			{
				if (emailTextField.Text != "")
				{
					string _emailRegEx = Settings.Instance.EmailRegEx;
					if (Regex.Match(emailTextField.Text, _emailRegEx).Success)
					{

					}
					else
					{
						Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Short).Show();
						emailTextField.Text = "";
					}
				}
			};

			view.FindViewById<TextView>(Resource.Id.phone_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			phoneTextField = view.FindViewById<EditText>(Resource.Id.phone_edit_text_cardcontrols_travel_memo_create);
			phoneTextField.SetTextColor(Colors.DescriptionSecondaryTextColor);
			phoneTextField.FocusChange += (sender, e) =>
			{
				if (phoneTextField.Text != "")
				{
					// Accepts an optional leading 0 or 1, a three-digit area code starting 2-9
					// with optional parentheses, then 3 and 4 digits, each group optionally split
					// by a dash, space or dot. For example (555) 123-4567 and 1.555.123.4567
					// match, while 123-456-7890 fails because its area code starts with 1.
					string phoneRegEx = @"^[01]?[- .]?(\([2-9]\d{2}\)|[2-9]\d{2})[- .]?\d{3}[- .]?\d{4}$";
					if (Regex.Match(phoneTextField.Text, phoneRegEx).Success)
					{

					}
					else
					{
						Toast.MakeText(Activity, "Please enter a valid phone number.", ToastLength.Short).Show();
						phoneTextField.Text = "";
					}
				}
			};

			view.FindViewById<TextView>(Resource.Id.trip_name_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			tripNameTextField = view.FindViewById<EditText>(Resource.Id.trip_name_edit_text_cardcontrols_travel_memo_create);
			tripNameTextField.SetTextColor(Colors.DescriptionSecondaryTextColor);

			view.FindViewById<TextView>(Resource.Id.memo_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			memoTextField = view.FindViewById<EditText>(Resource.Id.memo_edit_text_cardcontrols_travel_memo_create);
			memoTextField.SetTextColor(Colors.DescriptionSecondaryTextColor);

			view.FindViewById<TextView>(Resource.Id.start_date_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			startDateTextField = view.FindViewById<TextView>(Resource.Id.start_date_time_view_cardcontrols_travel_memo_create);
			startDateTextField.SetTextColor(Colors.DescriptionSecondaryTextColor);

			view.FindViewById<TextView>(Resource.Id.end_date_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			endDateTextField = view.FindViewById<TextView>(Resource.Id.end_date_time_view_cardcontrols_travel_memo_create);
			endDateTextField.SetTextColor(Colors.DescriptionSecondaryTextColor);

			view.FindViewById<TextView>(Resource.Id.location_text_view_cardcontrols_travel_memo_create).SetTextColor(Colors.AccountCellTextColor);
			locationsTextView = view.FindViewById<TextView>(Resource.Id.location_list_text_view_cardcontrols_travel_memo_create);
			locationsTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			Button startDateBtn = view.FindViewById<Button>(Resource.Id.start_date_button_cardcontrols_travel_memo_create);
			startDateBtn.Click += delegate
			{
				// Android's picker counts months from zero, so Month - 1 opens it on the stored
				// date; for example, 15 March passes 2.
				var datePickerDialog = new DatePickerDialog(Activity, DatePickerDialog.ThemeDeviceDefaultDark, StartDatePicked, this.startDate.Year, this.startDate.Month - 1, this.startDate.Day);
				datePickerDialog.Show();
			};

			Button endDateBtn = view.FindViewById<Button>(Resource.Id.end_date_button_cardcontrols_travel_memo_create);
			endDateBtn.Click += delegate
			{
				var datePickerDialog = new DatePickerDialog(Activity, DatePickerDialog.ThemeDeviceDefaultDark, EndDatePicked, this.endDate.Year, this.endDate.Month - 1, this.endDate.Day);
				datePickerDialog.Show();
			};

			// Both fields show today's date until a picker changes it.
			startDateTextField.Text = startDate.ToShortDateString();
			endDateTextField.Text = endDate.ToShortDateString();

			Button chooseDestinationBtn = view.FindViewById<Button>(Resource.Id.change_locations_button_cardcontrols_travel_memo_create);
			// The spinner shows while destinations load on a worker thread, and the await resumes
			// on the UI thread before the chooser is built.
			chooseDestinationBtn.Click += async delegate
			{
				progressBar.Visibility = ViewStates.Visible;
				// The fetch runs only when the cache is null or empty, so later opens reuse the
				// loaded list.
				if (destinations == null || destinations.Count == 0)
				{
					await Task.Run(() => { destinations = TransactionManager.GetTravelMemoDestinations(theCard); });
				}
				 
				progressBar.Visibility = ViewStates.Gone;
				chooseLocationFragment = new ChooseLocationFragment();
				chooseLocationFragment.dests = destinations;
				chooseLocationFragment.GoBack = HideChooseLocation;
				chooseLocationFragment.select = SetSelectedDestinations;
				chooseLocationFragment.selectedDest = this.selectedDestinations;
				FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();

				((LoggedInActivity)this.Activity).BackActions.Add(HideChooseLocation);

				// The chooser is added using this fragment's root view id as its container.
				// HideChooseLocation was pushed onto the activity's BackActions just before, and
				// it pairs with the RemoveAt in HideChooseLocation.
				transaction.Add(view.Id, chooseLocationFragment, "chooseLocation");
				transaction.Commit();
			};

			// Dark mode swaps in the dark header gradient and dark forward indicators for the
			// seven row arrows.
			if (Colors.IsDarkMode)
			{
				view.FindViewById<RelativeLayout>(Resource.Id.fragment_header_text_and_back_relative_layout_cardcontrols_travel_memo_create).SetBackgroundResource(Resource.Drawable.accent_android_header_bar_gradient_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView1).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView2).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView3).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView4).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView5).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView6).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
				view.FindViewById<ImageView>(Resource.Id.imageView7).SetImageResource(Resource.Drawable.triangle_indicator_forward_dark);
			}


			return view;
		}

		/// <summary>
		/// Removes the chooser and pops the most recent entry from the activity's BackActions, the
		/// one added when the chooser opened. It does nothing if no chooser was ever created.
		/// </summary>
		private void HideChooseLocation()
		{
			if (chooseLocationFragment != null)
			{
				FragmentTransaction transaction = this.ChildFragmentManager.BeginTransaction();

				((LoggedInActivity)this.Activity).BackActions.RemoveAt(((LoggedInActivity)this.Activity).BackActions.Count - 1);

				transaction.Remove(chooseLocationFragment);
				transaction.Commit();
			}
		}

		void EndDatePicked(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			// MonthOfYear counts from zero, so 1 is added; picking April gives e.MonthOfYear 3,
			// which becomes month 4.
			endDate = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);
			endDateTextField.Text = endDate.ToShortDateString();
		}

		void StartDatePicked(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			startDate = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);
			startDateTextField.Text = startDate.ToShortDateString();
		}

		/// <summary>
		/// It is async void so a click handler can await the network call. The guard needs email,
		/// phone, trip name and at least one destination; the memo text is optional.
		/// </summary>
		public async void CreateTravelMemo()
		{
			if (!string.IsNullOrWhiteSpace(emailTextField.Text) && !string.IsNullOrWhiteSpace(phoneTextField.Text) && !string.IsNullOrWhiteSpace(tripNameTextField.Text) && selectedDestinations.Count != 0)
			{
				// The focus-change checks are repeated because a field can still hold text that
				// was never checked when submit is pressed.
				string _emailRegEx = Settings.Instance.EmailRegEx;
				if (Regex.Match(emailTextField.Text, _emailRegEx).Success)
				{

				}
				else
				{
					Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Short).Show();
					emailTextField.Text = "";
					return;
				}

				string phoneRegEx = @"^[01]?[- .]?(\([2-9]\d{2}\)|[2-9]\d{2})[- .]?\d{3}[- .]?\d{4}$";
				if (Regex.Match(phoneTextField.Text, phoneRegEx).Success)
				{

				}
				else
				{
					Toast.MakeText(Activity, "Please enter a valid phone number.", ToastLength.Short).Show();
					phoneTextField.Text = "";
					return;
				}

				// Equal dates are rejected too, so the default where both dates are today must be
				// changed before a memo can be sent.
				if (endDate <= startDate)
				{
					Toast.MakeText(Activity, "End date must be after start date.", ToastLength.Short).Show();
					return;
				}


				TravelMemo memo = new TravelMemo();
				memo.Email = emailTextField.Text;
				memo.Phone = phoneTextField.Text;
				memo.TripName = tripNameTextField.Text;
				memo.Memo = memoTextField.Text;
				// Only the calendar day is kept, set to 12:00; a start picked as 5 March becomes 5
				// March 12:00.
				memo.StartDate = startDate.Date.AddHours(12);
				memo.EndDate = endDate.Date.AddHours(12);
				// The list is assigned, not copied, so the memo shares selectedDestinations.
				memo.Destinations = selectedDestinations;

				progressBar.Visibility = ViewStates.Visible;
				string response = "";
				// The call runs on a worker thread and writes the captured response before the
				// await returns.
				await Task.Run(() => { response = TransactionManager.CreateTravelMemo(theCard, memo); });
				progressBar.Visibility = ViewStates.Gone;

				// The match on success ignores case; any other reply text is shown to the user as
				// it is.
				if (response.ToLower() == "success")
				{
					Toast.MakeText(Activity, "Travel memo successfully created!", ToastLength.Short).Show();
					// Calls the host's Refresh and then GoBack; both must be set, or invoking a
					// null delegate throws.
					Refresh.Invoke();
					GoBack.Invoke();
				}
				else
				{
					Toast.MakeText(Activity, response, ToastLength.Short).Show();
				}
			}
			else
			{
				Toast.MakeText(Activity, "You must fill out all fields except memo.", ToastLength.Short).Show();
			}
		}

		/// <summary>
		/// Callback from the chooser. It keeps the passed list as the new selection and shows the
		/// names joined by " | ". Cutting two characters after the loop leaves one trailing space:
		/// Paris and Rome build "Paris | Rome | " (15 characters) and show "Paris | Rome ". An
		/// empty list leaves length 0 and shows the placeholder.
		/// </summary>
		public void SetSelectedDestinations(List<TravelMemoDestination> destinations)
		{
			this.selectedDestinations = destinations;
			locationsTextView.Text = "";
			foreach (TravelMemoDestination dest in destinations)
			{
				locationsTextView.Text += dest.Name + " | ";
			}
			if (locationsTextView.Text.Length >= 2)
			{
				locationsTextView.Text = locationsTextView.Text.Substring(0, locationsTextView.Text.Length - 2);
			}
			else
			{
				locationsTextView.Text = "No Locations Selected";
			}
		}
	}
}
