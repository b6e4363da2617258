/*
 * Enrolls the user in bill pay. The user enters contact details on the shared BillPayContactForm
 * layout and picks a paying account from a spinner. The account list is loaded from the server
 * when the view is made. Enroll reads and checks the form, then sends the form data and the chosen
 * account. On success, it shows a dialog and switches the logged-in activity to the Shortcuts
 * menu.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DataAccess;
using DeviceBanking.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Bill-pay enrollment form, shown by the bill-pay screens when the enrollment check says the
    /// user still needs to enroll. The user fills in the contact details and picks the account
    /// that pays the bills; a successful enrollment ends on the same message the bill-pay screens
    /// show for a submitted enrollment.
    /// </summary>
    public class iPayEnrollFragment : AndroidX.Fragment.App.Fragment
    {
        View mainView;
        Spinner accountSpinner;
        ProgressBar progressBar;
        /// <summary>
        /// Starts empty, so tapping Enroll before the load finishes gives the "no account" toast
        /// instead of an index error.
        /// </summary>
        List<Account> accounts = new List<Account>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ipay_enroll_fragment, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            RelativeLayout backgroundRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.backgroundRelativeLayout);
            backgroundRelativeLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerTextView = (TextView)view.FindViewById(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton menuButton = (ImageButton)view.FindViewById(Resource.Id.menuButton);
            menuButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.menu_dark_blue);
            }

            BillPayContactForm.SetColors(view);

            accountSpinner = view.FindViewById<Spinner>(Resource.Id.accountSpinner);

            Button enrollButton = view.FindViewById<Button>(Resource.Id.enrollButton);
            enrollButton.Click += delegate
            {
                Enroll();
            };

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.enrollProgress);
            // AdjustResize shrinks the window when the keyboard opens, so the lower fields and the
            // button can still be reached.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);

            LoadAccounts();

            return view;
        }

        public async void LoadAccounts()
        {
            progressBar.Visibility = ViewStates.Visible;
            // The field is replaced with the server's list. The spinner is built from this same
            // list in the same order, so spinner position i is accounts[i].
            accounts = await Task.Run(() => TransactionManager.GetiPayEnrollAccounts());
            progressBar.Visibility = ViewStates.Gone;

            var adapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, accounts.Select(a => a.Display).ToList());
            adapter.SetDropDownViewResource(Resource.Layout.spinner_item);
            accountSpinner.Adapter = adapter;
        }

        public async void Enroll()
        {
            BillPayLogin login = BillPayContactForm.Read(mainView);
            if (!BillPayContactForm.IsComplete(login))
            {
                Toast.MakeText(Activity, "Please fill out all fields.", ToastLength.Short).Show();
                return;
            }
            if (accounts.Count == 0)
            {
                Toast.MakeText(Activity, "There is no account available to pay bills from.", ToastLength.Short).Show();
                return;
            }
            // Relies on that shared order. With one or more accounts, the spinner has an item
            // selected, so the position is a valid index.
            Account account = accounts[accountSpinner.SelectedItemPosition];

            progressBar.Visibility = ViewStates.Visible;
            // The login and the account are captured before the await, so later edits to the form
            // do not change what is sent.
            bool success = await Task.Run(() => TransactionManager.iPayEnroll(login, account));
            progressBar.Visibility = ViewStates.Gone;
            // The dialog is stored on the activity. Its Ok handler is empty, so the button only
            // closes it. The menu fragment is shown right after, with the dialog still on top.
            if (success)
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetMessage("Your enrollment has been successfully submitted.").SetNegativeButton("Ok", delegate
                {

                }).Show();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            }
            else
            {
                // On failure, the form keeps its contents so the user can try again.
                Toast.MakeText(Activity, "There was an error enrolling the user, please try again.", ToastLength.Short).Show();
            }
        }
    }
}
