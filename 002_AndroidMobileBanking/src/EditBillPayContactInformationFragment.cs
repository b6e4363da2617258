/*
 * Loads the user's bill-pay contact details from the server into a form and sends the edited copy
 * back. The server calls run on a worker thread, and their results come back to the UI thread. The
 * progress bar is visible for the duration of each call. BillPayContactForm maps the form's views
 * to and from a BillPayLogin by fixed view ids. It also decides which fields must be filled in.
 * This same mapping and check are used by the enrollment screen.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using DataAccess;
using DeviceBanking.DTO;
using System;
using System.Threading.Tasks;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Shows the bill-pay contact details the server holds and saves the edited copy. The form has
    /// the same fields and ids as the bill-pay enrollment forms.
    /// </summary>
    public class EditBillPayContactInformationFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Kept so that LoadContactInformation and Save can find the form's views after
        /// OnCreateView has returned.
        /// </summary>
        View mainView;
        ProgressBar progressBar;

        /// <summary>
        /// Closes the screen; called by the back button and after a successful save.
        /// </summary>
        public Action GoBack { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.edit_billpay_contact_information_fragment, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            RelativeLayout backgroundRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.backgroundRelativeLayout);
            backgroundRelativeLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerTextView = (TextView)view.FindViewById(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backButton = (ImageButton)view.FindViewById(Resource.Id.backButton);
            // The host must set GoBack before the user taps. Invoking an unset delegate throws
            // NullReferenceException.
            backButton.Click += delegate
            {
                GoBack();
            };
            // Boolean.Parse accepts only "true" or "false", in any letter case, and throws on any
            // other text. When the icons are not light, the dark back arrow is used.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.BackArrowDark);
            }

            BillPayContactForm.SetColors(view);

            Button saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
            saveButton.Click += delegate
            {
                Save();
            };

            // This must be assigned before LoadContactInformation runs, because that method shows
            // the bar right away.
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.saveProgress);

            LoadContactInformation();

            return view;
        }

        /// <summary>
        /// An async void method, so callers cannot await it. The await returns to the UI thread
        /// before the bar is hidden and the form is filled. If the server returns null, the user
        /// sees a toast and the fields stay as the layout left them.
        /// </summary>
        public async void LoadContactInformation()
        {
            progressBar.Visibility = ViewStates.Visible;
            BillPayLogin login = await Task.Run(() => TransactionManager.GetBillPayLoginInfo());
            progressBar.Visibility = ViewStates.Gone;

            if (login == null)
            {
                Toast.MakeText(Activity, "There was an error loading your contact information, please try again.", ToastLength.Short).Show();
                return;
            }
            BillPayContactForm.Fill(mainView, login);
        }

        public async void Save()
        {
            // The form is read and checked before anything is sent. An incomplete form never
            // reaches the server.
            BillPayLogin login = BillPayContactForm.Read(mainView);
            if (!BillPayContactForm.IsComplete(login))
            {
                Toast.MakeText(Activity, "Please fill out all fields.", ToastLength.Short).Show();
                return;
            }

            progressBar.Visibility = ViewStates.Visible;
            // On failure, the screen stays open with the user's edits, so Save can simply be
            // tapped again.
            bool success = await Task.Run(() => TransactionManager.UpdateBillPayLoginInfo(login));
            progressBar.Visibility = ViewStates.Gone;
            if (success)
            {
                Toast.MakeText(Activity, "Your contact information has been updated.", ToastLength.Short).Show();
                GoBack();
            }
            else
            {
                Toast.MakeText(Activity, "There was an error updating your contact information, please try again.", ToastLength.Short).Show();
            }
        }
    }

    /// <summary>
    /// The contact fields shared by the bill-pay contact screens, read from and written to a
    /// BillPayLogin by view id.
    /// </summary>
    static class BillPayContactForm
    {
        /// <summary>
        /// The array order is the field order. Fill's values array and the indices 0 to 11 in Read
        /// follow it. Adding or moving an id without changing both would put text into the wrong
        /// fields.
        /// </summary>
        static readonly int[] EditTextIds =
        {
            Resource.Id.firstNameEditText, Resource.Id.middleInitEditText, Resource.Id.lastNameEditText,
            Resource.Id.businessNameEditText, Resource.Id.phoneEditText, Resource.Id.emailEditText,
            Resource.Id.address1EditText, Resource.Id.address2EditText, Resource.Id.address3EditText,
            Resource.Id.cityEditText, Resource.Id.stateEditText, Resource.Id.zipEditText
        };

        // Mobile comes first: it is the type sent when no phone-type button is checked.
        static readonly string[] PhoneTypes = { "Mobile", "Home", "Work", "Other" };
        /// <summary>
        /// This array parallels PhoneTypes: PhoneTypeIds[i] is the button for PhoneTypes[i].
        /// </summary>
        static readonly int[] PhoneTypeIds =
        {
            Resource.Id.phoneTypeRadioMobile, Resource.Id.phoneTypeRadioHome,
            Resource.Id.phoneTypeRadioWork, Resource.Id.phoneTypeRadioOther
        };

        public static void SetColors(View view)
        {
            foreach (int id in EditTextIds)
            {
                view.FindViewById<EditText>(id).SetTextColor(Colors.DescriptionSecondaryTextColor);
            }
            foreach (int id in PhoneTypeIds)
            {
                RadioButton radio = view.FindViewById<RadioButton>(id);
                radio.SetTextColor(Colors.BlackWhiteTextColor);
                // In dark mode, the radio circles get the dark-mode tint so they stay visible.
                if (Colors.IsDarkMode)
                {
                    radio.ButtonTintList = Colors.DarkModeTintList;
                }
            }
        }

        public static void Fill(View view, BillPayLogin login)
        {
            string[] values =
            {
                login.FirstName, login.MiddleInitial, login.LastName, login.BusinessName, login.Phone, login.Email,
                login.Address, login.Address2, login.Address3, login.City, login.State, login.Zipcode
            };
            for (int i = 0; i < EditTextIds.Length; i++)
            {
                // A null server value is shown as an empty field.
                view.FindViewById<EditText>(EditTextIds[i]).Text = values[i] ?? "";
            }
            for (int i = 0; i < PhoneTypeIds.Length; i++)
            {
                // A button is checked only on an exact, case-sensitive match. For example,
                // "mobile" or "Fax" leaves every button unchecked, and a later Read then sends
                // "Mobile".
                view.FindViewById<RadioButton>(PhoneTypeIds[i]).Checked = login.PhoneType == PhoneTypes[i];
            }
            view.FindViewById<CheckBox>(Resource.Id.isTextCapableTypeCheckBox).Checked = login.IsTextCapable;
        }

        public static BillPayLogin Read(View view)
        {
            string[] values = new string[EditTextIds.Length];
            for (int i = 0; i < EditTextIds.Length; i++)
            {
                values[i] = view.FindViewById<EditText>(EditTextIds[i]).Text;
            }

            // Starts as "Mobile". If several buttons were checked, the last one in the array wins.
            string phoneType = PhoneTypes[0];
            for (int i = 0; i < PhoneTypeIds.Length; i++)
            {
                if (view.FindViewById<RadioButton>(PhoneTypeIds[i]).Checked)
                {
                    phoneType = PhoneTypes[i];
                }
            }

            BillPayLogin login = new BillPayLogin();
            login.FirstName = values[0];
            login.MiddleInitial = values[1];
            login.LastName = values[2];
            login.BusinessName = values[3];
            login.Phone = values[4];
            login.Email = values[5];
            login.Address = values[6];
            login.Address2 = values[7];
            login.Address3 = values[8];
            login.City = values[9];
            login.State = values[10];
            login.Zipcode = values[11];
            login.PhoneType = phoneType;
            login.IsTextCapable = view.FindViewById<CheckBox>(Resource.Id.isTextCapableTypeCheckBox).Checked;
            return login;
        }

        /// <summary>
        /// Middle initial, business name and address lines 2 and 3 are optional, as on the
        /// enrollment form.
        /// </summary>
        public static bool IsComplete(BillPayLogin login)
        {
            // IsNullOrEmpty lets text made only of spaces pass. For example, a first name of "  "
            // counts as filled in.
            return !string.IsNullOrEmpty(login.FirstName) && !string.IsNullOrEmpty(login.LastName) &&
                !string.IsNullOrEmpty(login.Phone) && !string.IsNullOrEmpty(login.Email) &&
                !string.IsNullOrEmpty(login.Address) && !string.IsNullOrEmpty(login.City) &&
                !string.IsNullOrEmpty(login.State) && !string.IsNullOrEmpty(login.Zipcode);
        }
    }
}
