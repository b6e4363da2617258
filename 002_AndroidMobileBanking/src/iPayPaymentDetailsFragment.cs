/*
 * Shows the details of one bill payment and lets the user edit or stop it. The host sets the
 * payment, the isHistory flag and the three callbacks before the view is created. OnCreateView
 * then inflates and colors the layout, caches the value TextViews in fields and calls LoadPayment
 * to fill them. Edit hands the payment back through EditPayment and closes the screen. Cancel asks
 * for confirmation and runs StopPayment, which calls BillPayManager off the UI thread and, on
 * success, triggers RefreshPayments and GoBack.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidMobileBanking;
using AndroidX.Fragment.App;
using DataAccess;
using DataAccess.wrBillPayService;

namespace AndroidMobileBanking
{
    public class iPayPaymentDetailsFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Callbacks supplied by the host; each is invoked without a null check, so each must be
        /// set before its button can be tapped or StopPayment can succeed.
        /// </summary>
        public Action GoBack { get; set; }
        public Action RefreshPayments { get; set; }
        public Action<Payment> EditPayment { get; set; }
        /// <summary>
        /// Must be set before OnCreateView runs, because LoadPayment reads it at the end of view
        /// creation.
        /// </summary>
        public Payment payment { get; set; }
        /// <summary>
        /// When true, the edit and cancel buttons are hidden; it is read only in OnCreateView, so a
        /// later change does not affect a view that already exists.
        /// </summary>
        public bool isHistory { get; set; }

        ProgressBar progressBar;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.iPayDetailsLayout, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.ipaydetailsheaderlayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerTitleTextView = view.FindViewById<TextView>(Resource.Id.ipaydetailsheadertitletextview);
            headerTitleTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.ipaydetailsbackbutton);
            backButton.Click += delegate
            {
                GoBack();
            };
            // Boolean.Parse accepts only true or false, in any letter case; any other setting
            // value throws FormatException and view creation fails.
            if (Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.back_arrow_light);

            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.back_arrow);
            }
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.ipaydetailsprogressbar);
            amountTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailamounttextview);
            amountTextView.SetTextColor(Colors.CurrencyTextColor);
            TextView fromLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailfromlabeltextview);
            fromLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            fromTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailfromtextview);
            fromTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView toLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailpayeelabeltextview);
            toLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            payeeTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailpayeetextview);
            payeeTextView.SetTextColor(Colors.AccountCellTextColor);
            TextView dateLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailscheduledlabeltextview);
            dateLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            scheduledDateTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailscheduledtextview);
            scheduledDateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView apirvalDateLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailarrivallabeltextview);
            apirvalDateLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            arrivalDateTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailarrivaltextview);
            arrivalDateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView rushLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailrushlabeltextview);
            rushLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            rushTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailrushtextview);
            rushTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView typeLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailtypelabeltextview);
            typeLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            typeTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailtypetextview);
            typeTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView confirmationLabelTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailconfirmationlabeltextview);
            confirmationLabelTextView.SetTextColor(Colors.AccountCellTextColor);
            confirmationTextView = view.FindViewById<TextView>(Resource.Id.ipaypaymentdetailconfirmationtextview);
            confirmationTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            LinearLayout tablelayout = view.FindViewById<LinearLayout>(Resource.Id.ipaypaymentdetailstablelayout);
            tablelayout.SetBackgroundColor(Colors.CellBackgroundColor);
            ImageButton editButton = view.FindViewById<ImageButton>(Resource.Id.ipaypaymentdetaileditbutton);
            editButton.Click += delegate
            {
                // EditPayment runs before GoBack, so the host receives the payment first and this
                // details screen is then closed.
                EditPayment(payment);
                GoBack();
            };
            ImageButton cancelButton = view.FindViewById<ImageButton>(Resource.Id.ipaypaymentdetailcancelbutton);
            // The dialog is stored on the host activity, so that activity must be a
            // LoggedInActivity or the cast throws; only Yes stops the payment, and No just
            // dismisses the dialog.
            cancelButton.Click += delegate
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
                .SetTitle("Are you sure?")
                .SetMessage("Are you sure you want to cancel this payment?")
                .SetPositiveButton("Yes", (c, ev) =>
                {
                    StopPayment();
                })
                .SetNegativeButton("No", (c, ev) => { })
                .Show();
            };
            // Only the dark variants are set here; in light mode the button images come from the
            // layout.
            if (Colors.IsDarkMode)
            {
                editButton.SetImageResource(Resource.Drawable.edit_dark);
                cancelButton.SetImageResource(Resource.Drawable.cancel_payment_dark);
            }
            if(isHistory)
            {
                // Invisible rather than Gone keeps the buttons' space, so the surrounding layout
                // does not shift for history entries.
                editButton.Visibility = ViewStates.Invisible;
                cancelButton.Visibility = ViewStates.Invisible;
            }
            LoadPayment();
            return view;
        }
        /// <summary>
        /// Cached by OnCreateView and written by LoadPayment; they stay null until the view has
        /// been created.
        /// </summary>
        TextView amountTextView;
        TextView fromTextView;
        TextView payeeTextView;
        TextView scheduledDateTextView;
        TextView arrivalDateTextView;
        TextView rushTextView;
        TextView typeTextView;
        TextView confirmationTextView;

        /// <summary>
        /// Copies the payment into the cached views; calling it before OnCreateView, or with
        /// payment unset, throws NullReferenceException.
        /// </summary>
        public void LoadPayment()
        {
            // The C format uses the current culture's currency symbol and separators; for example,
            // 12.5 shows as $12.50 under en-US.
            amountTextView.Text = payment.Amount.ToString("C");
            fromTextView.Text = payment.FromName + ", " + payment.FromNumber;
            payeeTextView.Text = payment.ToName + ", " + payment.ToNumber;
            scheduledDateTextView.Text = payment.Date.ToShortDateString();
            arrivalDateTextView.Text = payment.EstimatedArrival.ToShortDateString();
            // Rush is matched by its text: Standard shows as None, and any other value shows under
            // its own name.
            if(payment.Rush.ToString() == "Standard")
            {
                rushTextView.Text = "None";
            }
            else
            {
                rushTextView.Text = payment.Rush.ToString();
            }
            typeTextView.Text = payment.Type.ToString();
            confirmationTextView.Text = payment.Confirmation;
        }

        public async void StopPayment()
        {
            progressBar.Visibility = ViewStates.Visible;
            bool success = false;
            // A property cannot be passed by ref, so the payment is copied into a local; anything
            // the service assigns back to refPayment is not copied into payment.
            Payment refPayment = payment;
            // The service call runs on a thread-pool thread so the UI stays responsive; the code
            // after the await resumes on the UI thread, where views can be touched.
            await Task.Run(() => success = BillPayManager.Instance.StopPayment(ref refPayment));
            progressBar.Visibility = ViewStates.Gone;
            // The fragment may have been detached while the call ran; without an Activity there is
            // no context for a toast, so it returns without refreshing or navigating.
            if (Activity == null)
            {
                return;
            }
            // On success, the host refreshes its list before this screen closes; on failure, the
            // screen stays open so the user can try again.
            if(success)
            {
                Android.Widget.Toast.MakeText(Activity, "The payment has been successfully stopped.", ToastLength.Long).Show();
                RefreshPayments();
                GoBack();
            }
            else
            {
                Android.Widget.Toast.MakeText(Activity, "There was an error stopping the payment. Please try again.", ToastLength.Long).Show();
            }
        }
    }
}
