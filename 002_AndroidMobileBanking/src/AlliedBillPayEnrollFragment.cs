/*
 * Builds and runs a bill-pay enrollment form inside the logged-in screen, collecting name,
 * optional business name, phone, email and address and sending them to the server. OnCreateView
 * inflates the layout, applies theme colours and wires per-field checks that run when focus
 * changes and clear bad input with a toast. The enroll button calls Enroll, which checks required
 * fields, re-runs every format check through CheckFields, and builds a BillPayLogin. It then calls
 * TransactionManager on a background thread, and on success hands control back through the GoBack
 * callback. The widget fields are shared state filled by OnCreateView and read by Enroll and
 * CheckFields.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;
using System;
using System.Threading.Tasks;
using static Android.App.ActionBar;
using MainActivity = AndroidMobileBanking.AndroidMobileBanking;

namespace AndroidMobileBanking
{
    public class AlliedBillPayEnrollFragment : AndroidX.Fragment.App.Fragment
    {
        View mainView;
        TextView headerTextView;

        /// <summary>
        /// Callback the host must set before a successful enrollment, since Enroll invokes it
        /// directly once the server call returns true.
        /// </summary>
        public Action GoBack { get; set; }

        /// <summary>
        /// Wraps the input in pipes before searching the pipe-delimited list, so only a whole
        /// two-letter entry matches: "TX" becomes "|TX|" and is found, while "T" becomes "|T|" and
        /// is not, even though "T" appears inside other codes. An empty input becomes "||", which
        /// is absent, so it returns false. The comparison is case-sensitive, which is why the state
        /// field forces capitals.
        /// </summary>
        static bool IsStateCode(string text)
        {
            string stateCode = "|AA|AE|AP|AL|AK|AS|AZ|AR|CA|CO|CT|DE|DC|FM|FL|GA|GU|HI|ID|IL|IN|IA|KS|KY|LA|ME|MH|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|MP|OH|OK|OR|PW|PA|PR|RI|SC|SD|TN|TX|UT|UM|VT|VI|VA|WA|WV|WI|WY|";
            return stateCode.IndexOf("|" + text + "|", StringComparison.CurrentCulture) > -1;
        }

        /// <summary>
        /// Widget references are assigned only in OnCreateView, so Enroll and CheckFields must not
        /// run before the view has been created.
        /// </summary>
        RadioButton individualRadio;
        RadioButton businessRadio;
        EditText firstNameEditText;
        EditText middleInitEditText;
        EditText lastNameEditText;
        EditText businessNameEditText;
        EditText emailEditText;
        EditText address1EditText;
        EditText address2EditText;
        EditText address3EditText;
        EditText phoneEditText;
        RadioGroup phoneTypeRadioGroup;
        RadioButton phoneTypeRadioMobile;
        RadioButton phoneTypeRadioHome;
        RadioButton phoneTypeRadioWork;
        RadioButton phoneTypeRadioOther;
        CheckBox isTextCapableTypeCheckBox;
        EditText cityEditText;
        EditText stateEditText;
        EditText zipEditText;

        Button enrollButton;
        ProgressBar progressBar;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is inflated with attachToRoot false because a fragment returns its view and
            // the framework attaches it to the container.
            View view = inflater.Inflate(Resource.Layout.allied_billpay_enroll_fragment, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            RelativeLayout backgroundRelativeLayout = (RelativeLayout)view.FindViewById(Resource.Id.backgroundRelativeLayout);
            // Header colours come from shared settings as strings and are converted by
            // MainActivity.ParseColor.
            backgroundRelativeLayout.SetBackgroundColor(MainActivity.ParseColor(Settings.Instance.HeaderBackgroundColor));
            headerTextView = (TextView)view.FindViewById(Resource.Id.headerTextView);
            headerTextView.SetTextColor(MainActivity.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton menuButton = (ImageButton)view.FindViewById(Resource.Id.menuButton);
            menuButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };

            // Boolean.Parse accepts only "true" or "false" ignoring case and throws on anything
            // else, so the HeaderIconsLight setting must hold one of those. When it is false the
            // dark menu icon is used.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                menuButton.SetImageResource(Resource.Drawable.menu_dark_blue);
            }

            RadioGroup segmentedGroup = view.FindViewById<RadioGroup> (Resource.Id.segmentedGroup);
            individualRadio = view.FindViewById<RadioButton>(Resource.Id.individualRadio);
            individualRadio.SetTextColor (Colors.BlackWhiteTextColor);
            businessRadio = view.FindViewById<RadioButton>(Resource.Id.businessRadio);
            businessRadio.SetTextColor (Colors.BlackWhiteTextColor);

            // Fires on every change in the individual/business group; any selection other than
            // individual reveals the four business-name views, and choosing individual hides them
            // again.
            segmentedGroup.CheckedChange += delegate
                {
                    if (individualRadio.Checked) 
                    {
                        view.FindViewById<TextView> (Resource.Id.businessTextView).Visibility = ViewStates.Gone;
                        view.FindViewById<EditText> (Resource.Id.businessNameEditText).Visibility = ViewStates.Gone;
                        view.FindViewById<ImageView> (Resource.Id.businessImageView).Visibility = ViewStates.Gone;
                        view.FindViewById<View> (Resource.Id.businessView).Visibility = ViewStates.Gone;
                    } 
                    else 
                    {
                        view.FindViewById<TextView> (Resource.Id.businessTextView).Visibility = ViewStates.Visible;
                        view.FindViewById<EditText> (Resource.Id.businessNameEditText).Visibility = ViewStates.Visible;
                        view.FindViewById<ImageView> (Resource.Id.businessImageView).Visibility = ViewStates.Visible;
                        view.FindViewById<View> (Resource.Id.businessView).Visibility = ViewStates.Visible;
                    }
                };

            view.FindViewById<TextView> (Resource.Id.firstNameTextView).SetTextColor (Colors.AccountCellTextColor);
            firstNameEditText = view.FindViewById<EditText>(Resource.Id.firstNameEditText);
            firstNameEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            view.FindViewById<TextView> (Resource.Id.middleInitTextView).SetTextColor (Colors.AccountCellSecondaryTextColor);
            middleInitEditText = view.FindViewById<EditText>(Resource.Id.middleInitEditText);
            middleInitEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            // Middle initial is limited to one character and upper-cased as typed.
            middleInitEditText.SetFilters(new IInputFilter[]{new InputFilterLengthFilter(1), new InputFilterAllCaps()});
            view.FindViewById<TextView> (Resource.Id.lastNameTextView).SetTextColor (Colors.AccountCellTextColor);
            lastNameEditText = view.FindViewById<EditText>(Resource.Id.lastNameEditText);
            lastNameEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);

            view.FindViewById<TextView> (Resource.Id.businessTextView).SetTextColor (Colors.AccountCellTextColor);
            businessNameEditText = view.FindViewById<EditText>(Resource.Id.businessNameEditText);
            businessNameEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);

            // The business views start hidden and stay hidden until the segmented group reports a
            // change to a non-individual selection.
            view.FindViewById<TextView> (Resource.Id.businessTextView).Visibility = ViewStates.Gone;
            view.FindViewById<EditText> (Resource.Id.businessNameEditText).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView> (Resource.Id.businessImageView).Visibility = ViewStates.Gone;
            view.FindViewById<View> (Resource.Id.businessView).Visibility = ViewStates.Gone;

            view.FindViewById<TextView> (Resource.Id.phoneTextView).SetTextColor (Colors.AccountCellTextColor);
            phoneEditText = view.FindViewById<EditText> (Resource.Id.phoneEditText);
            phoneEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            // FocusChange fires both when the field gains and when it loses focus, so the check
            // runs on both. An empty field is skipped so that passing through a blank field raises
            // no toast.
            phoneEditText.FocusChange += delegate
            {
                if (phoneEditText.Text == "") return;

                // Accepts an optional leading 0 or 1, an area code with or without parentheses
                // whose first digit is 2-9, then 3 and 4 digits, each group optionally separated
                // by a dash, space or dot. "(555) 123-4567" and "1 555 123 4567" pass.
                // "123-456-7890" fails, because the leading 1 is taken as the prefix, leaving "23"
                // too short for an area code, and without the prefix "123" starts with 1.
                string phoneFormat = "^[01]?[- .]?(\\([2-9]\\d{2}\\)|[2-9]\\d{2})[- .]?\\d{3}[- .]?\\d{4}$";
                bool passedPhone = System.Text.RegularExpressions.Regex.Match(phoneEditText.Text, phoneFormat).Success;
                if (passedPhone) return;
                Toast.MakeText(Activity, "Please enter a valid phone number.", ToastLength.Short).Show();
                // Invalid input is cleared rather than kept, so the user must retype it; the
                // cleared field then fails the required-field check in Enroll.
                phoneEditText.Text = "";
            };
            phoneTypeRadioGroup = view.FindViewById<RadioGroup> (Resource.Id.phoneTypeRadioGroup);
            phoneTypeRadioMobile = view.FindViewById<RadioButton> (Resource.Id.phoneTypeRadioMobile);
            phoneTypeRadioMobile.SetTextColor (Colors.BlackWhiteTextColor);
            phoneTypeRadioHome = view.FindViewById<RadioButton> (Resource.Id.phoneTypeRadioHome);
            phoneTypeRadioHome.SetTextColor (Colors.BlackWhiteTextColor);
            phoneTypeRadioWork = view.FindViewById<RadioButton> (Resource.Id.phoneTypeRadioWork);
            phoneTypeRadioWork.SetTextColor (Colors.BlackWhiteTextColor);
            phoneTypeRadioOther = view.FindViewById<RadioButton> (Resource.Id.phoneTypeRadioOther);
            phoneTypeRadioOther.SetTextColor (Colors.BlackWhiteTextColor);
            isTextCapableTypeCheckBox = view.FindViewById<CheckBox> (Resource.Id.isTextCapableTypeCheckBox);

            view.FindViewById<TextView> (Resource.Id.emailTextView).SetTextColor (Colors.AccountCellTextColor);
            emailEditText = view.FindViewById<EditText>(Resource.Id.emailEditText);
            emailEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            emailEditText.FocusChange += delegate
                {
                    if (emailEditText.Text == "") return;

                    // The email pattern is read from shared settings each time, so this check and
                    // CheckFields always use the same rule.
                    string email = Settings.Instance.EmailRegEx;
                    if (System.Text.RegularExpressions.Regex.Match (emailEditText.Text, email).Success)
                        return;
                    Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Short).Show();
                    emailEditText.Text = "";
                };

            view.FindViewById<TextView> (Resource.Id.address1TextView).SetTextColor (Colors.AccountCellTextColor);
            address1EditText = view.FindViewById<EditText>(Resource.Id.address1EditText);
            address1EditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            view.FindViewById<TextView> (Resource.Id.address2TextView).SetTextColor (Colors.AccountCellSecondaryTextColor);
            address2EditText = view.FindViewById<EditText>(Resource.Id.address2EditText);
            address2EditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            view.FindViewById<TextView> (Resource.Id.address3TextView).SetTextColor (Colors.AccountCellSecondaryTextColor);
            address3EditText = view.FindViewById<EditText>(Resource.Id.address3EditText);
            address3EditText.SetTextColor (Colors.DescriptionSecondaryTextColor);

            view.FindViewById<TextView> (Resource.Id.cityTextView).SetTextColor (Colors.AccountCellTextColor);
            cityEditText = view.FindViewById<EditText>(Resource.Id.cityEditText);
            cityEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            view.FindViewById<TextView> (Resource.Id.stateTextView).SetTextColor (Colors.AccountCellTextColor);
            stateEditText = view.FindViewById<EditText>(Resource.Id.stateEditText);
            stateEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            // Two characters, upper-cased as typed, so the text reaching IsStateCode is already in
            // the capital form the list holds.
            stateEditText.SetFilters(new IInputFilter[]{new InputFilterLengthFilter(2), new InputFilterAllCaps()});
            stateEditText.FocusChange += delegate
            {
                if (stateEditText.Text == "") return;

                if (IsStateCode(stateEditText.Text)) { 
                    return;
                }
                Toast.MakeText(Activity, "Please enter a valid two digit state code.", ToastLength.Short).Show();
                stateEditText.Text = "";
            };
            view.FindViewById<TextView> (Resource.Id.zipTextView).SetTextColor (Colors.AccountCellTextColor);
            zipEditText = view.FindViewById<EditText>(Resource.Id.zipEditText);
            zipEditText.SetTextColor (Colors.DescriptionSecondaryTextColor);
            zipEditText.FocusChange += delegate
            {
                if (zipEditText.Text == "") return;

                // Accepts five digits, optionally followed by a dash or whitespace and four more:
                // "12345", "12345-6789" and "12345 6789" pass, while "1234" and "123456" fail.
                string zipCode = "^\\d{5}(?:[-\\s]\\d{4})?$";
                if (System.Text.RegularExpressions.Regex.Match(zipEditText.Text, zipCode).Success) return;
                Toast.MakeText(Activity, "Please enter a valid zip code.", ToastLength.Short).Show();
                zipEditText.Text = "";
            };

            // In dark mode the phone-type radio buttons are tinted and every info icon is swapped
            // for its dark variant.
            if (Colors.IsDarkMode)
            {
                phoneTypeRadioMobile.ButtonTintList = Colors.DarkModeTintList;
                phoneTypeRadioHome.ButtonTintList = Colors.DarkModeTintList;
                phoneTypeRadioWork.ButtonTintList = Colors.DarkModeTintList;
                phoneTypeRadioOther.ButtonTintList = Colors.DarkModeTintList;

                view.FindViewById<ImageView>(Resource.Id.emailImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.middleImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.lastImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.phoneImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.stateImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.firstImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.address1ImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.address2ImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.cityImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.address3ImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
                view.FindViewById<ImageView>(Resource.Id.zipImageView).SetImageResource(Resource.Drawable.billpay_info_dark);
            }

            enrollButton = view.FindViewById<Button>(Resource.Id.enrollButton);
            enrollButton.Click += delegate
            {
                Enroll();
            };

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.enrollProgress);
            // AdjustResize shrinks the window when the keyboard opens instead of letting it cover
            // the lower fields.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);

            return view;
        }

        /// <summary>
        /// Declared async void because it is driven from a click handler. Steps run in order:
        /// required fields, then format checks, then the server call, and any failure returns
        /// before the request is sent.
        /// </summary>
        public async void Enroll()
        {
            // Middle initial, second and third address lines are optional. Business name is
            // required only while the business radio is checked.
            if (string.IsNullOrEmpty(firstNameEditText.Text)|| string.IsNullOrEmpty(lastNameEditText.Text) || (string.IsNullOrEmpty(businessNameEditText.Text) && businessRadio.Checked) ||
                string.IsNullOrEmpty (phoneEditText.Text) || string.IsNullOrEmpty(emailEditText.Text) || 
                string.IsNullOrEmpty(address1EditText.Text) || string.IsNullOrEmpty(cityEditText.Text) || 
                string.IsNullOrEmpty(stateEditText.Text) || string.IsNullOrEmpty(zipEditText.Text)
            ) {
                Toast.MakeText(Activity, "Please fill out all fields.", ToastLength.Short).Show();
                return;
            }

            // The focus handlers run only on focus changes, so the formats are checked again here
            // before anything is sent.
            if (!CheckFields ())
                return;
            
            // Defaults to "Mobile", which covers both the mobile button and no selection. Only one
            // radio in the group can be checked at a time, so at most one of the following ids
            // matches and overrides the default.
            string phoneType = "Mobile";
            if (phoneTypeRadioGroup.CheckedRadioButtonId == phoneTypeRadioHome.Id)
            {
                phoneType = "Home";
            }
            if (phoneTypeRadioGroup.CheckedRadioButtonId == phoneTypeRadioWork.Id)
            {
                phoneType = "Work";
            }
            if (phoneTypeRadioGroup.CheckedRadioButtonId == phoneTypeRadioOther.Id)
            {
                phoneType = "Other";
            }

            BillPayLogin bpLogin = new BillPayLogin();
            bpLogin.FirstName = firstNameEditText.Text;
            bpLogin.MiddleInitial = middleInitEditText.Text;
            bpLogin.LastName = lastNameEditText.Text;
            // The business name is copied whichever customer type is selected.
            bpLogin.BusinessName = businessNameEditText.Text;
            bpLogin.Phone = phoneEditText.Text;
            bpLogin.PhoneType = phoneType;
            bpLogin.IsTextCapable = isTextCapableTypeCheckBox.Checked;
            bpLogin.Email = emailEditText.Text;
            bpLogin.Address = address1EditText.Text;
            bpLogin.Address2 = address2EditText.Text;
            bpLogin.Address3 = address3EditText.Text;
            bpLogin.City = cityEditText.Text;
            bpLogin.State = stateEditText.Text;
            bpLogin.Zipcode = zipEditText.Text;

            bool success = false;

            progressBar.Visibility = ViewStates.Visible;
            // The enrollment call runs off the UI thread. The await then resumes on the UI thread,
            // which lets the following lines touch the progress bar and show a toast. The result
            // is passed out through the captured local.
            await Task.Run(() =>
            {
                success = TransactionManager.EnrollUserBillPay(
                    bpLogin);
            });
            progressBar.Visibility = ViewStates.Gone;
            // On success the host is told to navigate back. On failure the form keeps its contents
            // so the user can retry.
            if (success)
            {
                GoBack.Invoke();
            }
            else
            {
                Toast.MakeText(Activity, "There was an error enrolling the user, please try again.", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Checks run in the order email, phone, state, zip, then address length. The first failure
        /// shows its toast and returns false, so only one message appears per attempt. Each format
        /// failure also clears the offending field.
        /// </summary>
        public bool CheckFields()
        {
            string email = Settings.Instance.EmailRegEx;
            // Unlike the focus handler, this check has no empty-text shortcut. Enroll has already
            // rejected empty fields by the time it calls this method.
            if (!System.Text.RegularExpressions.Regex.Match(emailEditText.Text, email).Success)
            {
                Toast.MakeText(Activity, "Please enter a valid Email", ToastLength.Short).Show();
                emailEditText.Text = "";
                return false;
            }

            string phone = "^[01]?[- .]?(\\([2-9]\\d{2}\\)|[2-9]\\d{2})[- .]?\\d{3}[- .]?\\d{4}$";
            bool phonePasses = System.Text.RegularExpressions.Regex.Match(phoneEditText.Text, phone).Success;
            if (!phonePasses)
            {
                Toast.MakeText(Activity, "Please enter a valid phone number.", ToastLength.Short).Show();
                phoneEditText.Text = "";
                return false;
            }

            if (!IsStateCode(stateEditText.Text))
            {
                Toast.MakeText(Activity, "Please enter a valid two digit state code.", ToastLength.Short).Show();
                stateEditText.Text = "";
                return false;
            }

            string zipCode = "^\\d{5}(?:[-\\s]\\d{4})?$";
            if (!System.Text.RegularExpressions.Regex.Match(zipEditText.Text, zipCode).Success)
            {
                Toast.MakeText(Activity, "Please enter a valid zip code.", ToastLength.Short).Show();
                zipEditText.Text = "";
                return false;
            }

            if (address1EditText.Text.Length < 3)
            {
                Toast.MakeText(Activity, "Please enter an address with at least 3 characters.", ToastLength.Short).Show();
                return false;
            }

            return true;
        }
    }
}
