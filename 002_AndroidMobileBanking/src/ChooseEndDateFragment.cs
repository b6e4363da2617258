/*
 * Lets the user choose how a schedule ends: until cancelled, on a date, or after a number of
 * times. The choice is held in endDate and numberOfTimes, and LoadEndDate turns those two fields
 * into which checkmark and which value field are shown. Each option button changes the fields and
 * then calls LoadEndDate again. The bottom button reads the count from the text box, hands it with
 * endDate to SetEndDate, hides the keyboard and calls GoBack, so the host must set both callbacks
 * before the user can tap it.
 */
using DataAccess;
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking
{
    public class ChooseEndDateFragment : Fragment
    {
        /// <summary>
        /// Invoked by the bottom button after SetEndDate; if it is left unset, invoking it throws
        /// NullReferenceException.
        /// </summary>
        public Action GoBack { get; set; }
        /// <summary>
        /// Receives the count and the date. The count is parsed from the text box, not read from
        /// numberOfTimes, so it is 0 unless the user typed a number or the host preset
        /// numberOfTimes above zero.
        /// </summary>
        public Action<int, DateTime?> SetEndDate { get; set; }

        /// <summary>
        /// The host may preset these before the view is created, and the LoadEndDate call at the
        /// end of OnCreateView then shows them. A count above zero selects the count option, and a
        /// non-null date selects the date option.
        /// </summary>
        public int numberOfTimes { get; set; }
        public DateTime? endDate { get; set; }
        /// <summary>
        /// Checkmark images, one per option, whose visibility LoadEndDate switches to mark the
        /// current choice.
        /// </summary>
        ImageView untilCancelledImageView { get; set; }

        ImageView untilDateImageView { get; set; }
        TextView untilDateTextView { get; set; }

        ImageView untilNumberImageView { get; set; }
        EditText untilNumberEditText { get; set; }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Transfer_ChooseEndDate, container, false);

            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            var header = view.FindViewById<RelativeLayout>(Resource.Id.headerRL);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));


            var bottomText = view.FindViewById<TextView>(Resource.Id.bottom_text_textView);
            bottomText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var bottomImageBtn = view.FindViewById<ImageButton>(Resource.Id.bottom_imageButton);

            bottomImageBtn.Click += delegate
            {
                int i = 0;
                // TryParse leaves i at 0 when the text is not a whole number, so an empty box or
                // "abc" sends a count of 0.
                int.TryParse(untilNumberEditText.Text, out i);
                SetEndDate(i, endDate);
                // The keyboard may still be open from the count option, so it is hidden before the
                // screen is left.
                var imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(untilNumberEditText.WindowToken, 0);

                GoBack();
            };

            var untilCancelledTitleTextView = view.FindViewById<TextView>(Resource.Id.end_options_cancelledTitleTextView);
            untilCancelledTitleTextView.SetTextColor(Colors.AccountCellTextColor);
            untilCancelledImageView = view.FindViewById<ImageView>(Resource.Id.end_options_cancelledImageView);

            var untilDateTitleTextView = view.FindViewById<TextView>(Resource.Id.end_options_untilDateTitleTextView);
            untilDateTitleTextView.SetTextColor(Colors.AccountCellTextColor);
            untilDateImageView = view.FindViewById<ImageView>(Resource.Id.end_options_dateImageView);
            untilDateTextView = view.FindViewById<TextView>(Resource.Id.end_options_dateTextView);
            untilDateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

            var untilNumberTitleTextView = view.FindViewById<TextView>(Resource.Id.end_options_untilNumberTitleTextView);
            untilNumberTitleTextView.SetTextColor(Colors.AccountCellTextColor);
            untilNumberImageView = view.FindViewById<ImageView>(Resource.Id.end_options_after_checkmarkImageView);
            untilNumberEditText = view.FindViewById<EditText>(Resource.Id.end_options_after_editText);
            untilNumberEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            // In dark mode the three option rows get the cell background and the dark checkmark
            // drawable.
            if (Colors.IsDarkMode == true)
            {
                view.FindViewById<RelativeLayout>(Resource.Id.untilCancelledRelativeLayout).SetBackgroundColor(Colors.CellBackgroundColor);
                untilCancelledImageView.SetImageResource(Resource.Drawable.checkmark_dark);

                view.FindViewById<RelativeLayout>(Resource.Id.untilDateRelativeLayout).SetBackgroundColor(Colors.CellBackgroundColor);
                untilDateImageView.SetImageResource(Resource.Drawable.checkmark_dark);

                view.FindViewById<RelativeLayout>(Resource.Id.untilNumberRelativeLayout).SetBackgroundColor(Colors.CellBackgroundColor);
                untilNumberImageView.SetImageResource(Resource.Drawable.checkmark_dark);
            }

            var untilCancelledBtn = view.FindViewById<Button>(Resource.Id.end_options_untilCancelledBtn);
            untilCancelledBtn.Click += delegate
            {
                // Until cancelled: clearing both fields makes LoadEndDate take its last branch,
                // and resetting the text box to 0 stops the bottom button from sending an old
                // count.
                endDate = null;
                numberOfTimes = 0;
                untilNumberEditText.Text = 0.ToString();
                LoadEndDate();
            };

            var untilDateBtn = view.FindViewById<Button>(Resource.Id.end_options_untilDateBtn);
            untilDateBtn.Click += delegate
            {
                // Until date: tomorrow is chosen and shown before the picker opens, so cancelling
                // the picker still leaves a date selected.
                endDate = DateTime.Now.Date.AddDays(1);
                numberOfTimes = 0;
                untilNumberEditText.Text = 0.ToString();

                LoadEndDate();

                if (endDate == null)
                {
                    endDate = DateTime.Now.Date.AddDays(1);
                }

                // DatePickerDialog counts months from 0, so month 7 is passed as 6;
                // TransferDatePicked adds the 1 back.
                Android.App.DatePickerDialog dialog = new Android.App.DatePickerDialog(Activity, Android.App.AlertDialog.ThemeDeviceDefaultDark, TransferDatePicked, endDate.Value.Year, endDate.Value.Month - 1, endDate.Value.Day);

                // MinDate takes milliseconds since the Unix epoch in UTC, so tomorrow's local
                // midnight is converted to UTC before the epoch is subtracted; today and earlier
                // days cannot be picked.
                dialog.DatePicker.MinDate = (long)DateTime.Now.Date.AddDays(1).ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                dialog.Show();
            };

            var untilNumberBtn = view.FindViewById<Button>(Resource.Id.end_options_untilNumberBtn);
            untilNumberBtn.Click += delegate
            {
                endDate = null;
                // numberOfTimes is set to 1 only so that LoadEndDate takes its count branch and
                // shows the text box. It is then set back to 0 and the text to "0", so the bottom
                // button sends whatever the user types in the box.
                numberOfTimes = 1;
                LoadEndDate();

                numberOfTimes = 0;
                untilNumberEditText.Text = 0.ToString();

                // Focus, a forced keyboard and the cursor at the end let the user type at once;
                // typing 5 after the "0" gives "05", which parses as 5.
                untilNumberEditText.RequestFocus();
                var imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                untilNumberEditText.SetSelection(untilNumberEditText.Text.Length);
            };

            // Shows whatever the host preset in endDate and numberOfTimes.
            LoadEndDate();

            return view;
        }

        /// <summary>
        /// Converts the picker's 0-based month back, shows the date, and zeroes the text box so
        /// that a date and a count are not sent together.
        /// </summary>
        void TransferDatePicked(object sender, Android.App.DatePickerDialog.DateSetEventArgs e)
        {
            endDate = new DateTime(e.Year, e.MonthOfYear + 1, e.DayOfMonth);
            untilDateTextView.Text = endDate.Value.ToShortDateString();

            untilNumberEditText.Text = 0.ToString();
        }

        /// <summary>
        /// The branches are checked in order, and later ones overwrite the visibility set by
        /// earlier ones: with a date set and a count of 3, the count branch wins and the date label
        /// is hidden. A null date with a negative count matches no branch and leaves the views as
        /// they were.
        /// </summary>
        public void LoadEndDate()
        {
            if (endDate != null)
            {
                untilCancelledImageView.Visibility = ViewStates.Invisible;
                untilDateImageView.Visibility = ViewStates.Visible;
                untilNumberImageView.Visibility = ViewStates.Invisible;

                untilDateTextView.Visibility = ViewStates.Visible;
                untilNumberEditText.Visibility = ViewStates.Invisible;

                untilDateTextView.Text = endDate.Value.ToShortDateString();
            }
            if (numberOfTimes > 0)
            {
                untilCancelledImageView.Visibility = ViewStates.Invisible;
                untilDateImageView.Visibility = ViewStates.Invisible;
                untilNumberImageView.Visibility = ViewStates.Visible;

                untilDateTextView.Visibility = ViewStates.Invisible;
                untilNumberEditText.Visibility = ViewStates.Visible;

                untilNumberEditText.Text = numberOfTimes.ToString();
            }

            if (endDate == null && numberOfTimes == 0)
            {
                untilCancelledImageView.Visibility = ViewStates.Visible;
                untilDateImageView.Visibility = ViewStates.Invisible;
                untilNumberImageView.Visibility = ViewStates.Invisible;

                untilDateTextView.Visibility = ViewStates.Invisible;
                untilNumberEditText.Visibility = ViewStates.Invisible;
            }
        }
    }
}
