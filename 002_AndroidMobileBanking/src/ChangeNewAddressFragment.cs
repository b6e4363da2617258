/*
 * Collects the new address, validates it, and submits the completed ChangeAddressInformation to
 * the banking service off the UI thread. Before adding this fragment, ChangeAddressFragment
 * assigns addressInformation, which already holds the current address, along with GoBack and
 * GoBackSettings. OnCreateView builds the themed form, the international switch and the
 * phone-formatting key handler. SendAddressRequest checks the fields in order, adds the New values
 * to addressInformation, clears the form, shows the progress bar and awaits
 * DataAccess.TransactionManager.ChangeAddress. A successful response closes both address screens
 * through GoBackSettings and shows the service message in a dialog; a failed one shows the message
 * as a toast.
 */
using System;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Runtime;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Android.Text;
using Xamarin.Essentials;
using static AndroidX.ConstraintLayout.Widget.Constraints;
using static Android.Media.Image;
using static Android.Content.ClipData;
using static Android.Provider.ContactsContract.Directory;
using static Android.Provider.MediaStore;
using Android.Widget;
using Google.Android.Material.Snackbar;
using Android.Content;
using AndroidX.Fragment.App;
using System.Threading.Tasks;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChangeNewAddressFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Set by ChangeAddressFragment to its HideAddressFragment, so back removes only this
        /// screen and returns to the current-address form.
        /// </summary>
        public System.Action GoBack { get; set; }
        /// <summary>
        /// Set to ChangeAddressFragment.GoBackSettings and called after a successful change to
        /// clear and close both screens.
        /// </summary>
        public System.Action GoBackSettings { get; set; }
        /// <summary>
        /// Arrives holding the Old address fields; it is dereferenced without a null check, so it
        /// must be assigned before submit.
        /// </summary>
        public ChangeAddressInformation addressInformation { get; set; }
        /// <summary>
        /// Replaced by the result of the service call; its Success and Message values decide which
        /// message is shown and how.
        /// </summary>
        private ChangeAddressInformation response = new ChangeAddressInformation();
        private View mainView { get; set; }

        private ProgressBar progressBar { get; set; }
        private TextView headerTextView { get; set; }
        private Button submitButton { get; set; }
        private ImageButton backButton { get; set; }
        private TextView countryNewText { get; set; }
        private TextView stateNewTextView { get; set; }
        private Android.Widget.Switch internationalNewSwitch { get; set; }

        private EditText addressOneNewEditText { get; set; }
        private EditText addressTwoNewEditText { get; set; }
        private EditText cityNewEditText { get; set; }
        private EditText stateNewEditText { get; set; }
        private EditText countryNewEditText { get; set; }
        private EditText zipCodeNewEditText { get; set; }
        private EditText phoneNumNewEditText { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.change_newaddress, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.addressInformationLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            headerTextView = view.FindViewById<TextView>(Resource.Id.newAddressHeader);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            // Hidden until a request is in flight, and shown and hidden again around the service
            // call in SendAddressRequest.
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            submitButton = view.FindViewById<Button>(Resource.Id.newAddressSubmit);
            submitButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            // The handler starts the async submit and returns at once without waiting for it.
            submitButton.Click += (object a, EventArgs c) => {
                SendAddressRequest();
            };

            backButton = view.FindViewById<ImageButton>(Resource.Id.newAddressBackButton);
            backButton.Click += (object a, EventArgs c) => {
                GoBack();
            };

            if (Colors.IsDarkMode)
            {
                RelativeLayout grayLayout = view.FindViewById<RelativeLayout>(Resource.Id.grayLayout);
                grayLayout.SetBackgroundResource(Resource.Drawable.darkmode_graylayout);
            }

            TextView line2Text = view.FindViewById<TextView>(Resource.Id.line2Text);
            line2Text.SetTextColor(Colors.AccountCellTextColor);

            TextView staticNewTextView = view.FindViewById<TextView>(Resource.Id.staticNewTextView);
            staticNewTextView.SetTextColor(Colors.AccountCellTextColor);

            TextView cityNewTextView = view.FindViewById<TextView>(Resource.Id.cityNewTextView);
            cityNewTextView.SetTextColor(Colors.AccountCellTextColor);

            stateNewTextView = view.FindViewById<TextView>(Resource.Id.stateNewTextView);
            stateNewTextView.SetTextColor(Colors.AccountCellTextColor);

            // The country label is recolored only in dark mode below, so in light mode it keeps
            // the layout's color.
            countryNewText = view.FindViewById<TextView>(Resource.Id.countryNewText);

            TextView zipCodeNewTextView = view.FindViewById<TextView>(Resource.Id.zipCodeNewTextView);
            zipCodeNewTextView.SetTextColor(Colors.AccountCellTextColor);

            TextView phoneNumNewText = view.FindViewById<TextView>(Resource.Id.phoneNumNewText);
            phoneNumNewText.SetTextColor(Colors.AccountCellTextColor);

            addressOneNewEditText = view.FindViewById<EditText>(Resource.Id.addressOneNewText);
            addressOneNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            addressOneNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            addressTwoNewEditText = view.FindViewById<EditText>(Resource.Id.addressTwoNewText);
            addressTwoNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            addressTwoNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            cityNewEditText = view.FindViewById<EditText>(Resource.Id.cityNewText);
            cityNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            cityNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            stateNewEditText = view.FindViewById<EditText>(Resource.Id.stateNewText);
            stateNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            stateNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            countryNewEditText = view.FindViewById<EditText>(Resource.Id.countryNewText2);

            zipCodeNewEditText = view.FindViewById<EditText>(Resource.Id.zipCodeNewText);
            zipCodeNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            zipCodeNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            phoneNumNewEditText = view.FindViewById<EditText>(Resource.Id.phoneNumNewText2);
            phoneNumNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            phoneNumNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            // In dark mode the country label and field are dimmed to match the switch-off branch,
            // so the first look fits a disabled country field.
            if (Colors.IsDarkMode)
            {
                countryNewText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                countryNewEditText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                countryNewEditText.SetHintTextColor(Colors.AccountCellSecondaryTextColor);
            }

            internationalNewSwitch = view.FindViewById<Android.Widget.Switch>(Resource.Id.internationalNewSwitch);
            // Turning international on enables the country field and relabels the state as
            // State/Province. Turning it off clears the country and disables the field.
            internationalNewSwitch.CheckedChange += (object a, Android.Widget.CompoundButton.CheckedChangeEventArgs c) => {
                if (internationalNewSwitch.Checked)
                {
                    countryNewText.SetTextColor(Colors.AccountCellTextColor);
                    countryNewEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                    countryNewEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);
                    stateNewTextView.Text = "State/Province";

                    countryNewEditText.Enabled = true;
                }
                else
                {
                    if (Colors.IsDarkMode)
                    {
                        countryNewText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                        countryNewEditText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                        countryNewEditText.SetHintTextColor(Colors.AccountCellSecondaryTextColor);
                    }
                    stateNewTextView.Text = "State";
                    countryNewEditText.Text = "";
                    countryNewEditText.Enabled = false;
                }
            };

            // Holds the characters typed so far; the field's text is rebuilt from it with
            // punctuation on each key.
            string phoneText = "";

            phoneNumNewEditText.KeyPress += (object sender, View.KeyEventArgs e) =>
            {
                if (e.Event.Action == Android.Views.KeyEventActions.Up) return;
                // If the field was emptied elsewhere, for example when SendAddressRequest clears
                // the form, the buffer is reset so old digits do not reappear on the next key.
                if (string.IsNullOrEmpty(this.phoneNumNewEditText.Text)) phoneText = "";
                char pressedKey = Convert.ToChar(e.Event.GetUnicodeChar(Android.Views.MetaKeyStates.ScrollLockOn));
                string ascii = pressedKey.ToString();

                // check if last character was a backspace so that information is deleted.  
                if (ascii == "\0")
                {
                    // A deletion on an empty buffer is ignored, so the length never drops below
                    // zero.
                    if (phoneText.Length > 0)
                    {
                        phoneText = phoneText.Remove(phoneText.Length - 1);
                    }
                }
                else
                {
                    phoneText = phoneText + pressedKey;
                }

                // Uses the same length-based format as the current-address screen: 5551234 shows
                // as 555-1234 and 5551234567 shows as (555) 123-4567.
                if (phoneText.Length == 0)
                {
                    this.phoneNumNewEditText.Text = "";
                }
                else if (phoneText.Length >= 1 && phoneText.Length <= 3)
                {
                    this.phoneNumNewEditText.Text = phoneText;
                }
                else if (phoneText.Length >= 4 && phoneText.Length <= 7)
                {
                    this.phoneNumNewEditText.Text = phoneText.Substring(0, 3) + "-" + phoneText.Substring(3);
                }
                else if (phoneText.Length > 7 && phoneText.Length <= 10)
                {
                    this.phoneNumNewEditText.Text = "(" + phoneText.Substring(0, 3) + ") " + phoneText.Substring(3, 3) + "-" + phoneText.Substring(6);
                }
                else if (phoneText.Length >= 11)
                {
                    // With 11 or more characters, everything past the tenth becomes an extension,
                    // so 555123456789 shows as (555) 123-4567 ext 89.
                    this.phoneNumNewEditText.Text = "(" + phoneText.Substring(0, 3) + ") " + phoneText.Substring(3, 3) + "-" + phoneText.Substring(6, 4) + " ext " + phoneText.Substring(10);
                }
            };

            // bool.Parse accepts only true or false, ignoring case, and throws on any other
            // setting value.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.back_new);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.back_new_dark);
            }


            return view;
        }

        async void SendAddressRequest()
        {
            if (string.IsNullOrWhiteSpace(addressOneNewEditText.Text))
            {
                Toast.MakeText(this.Activity, "Address 1 must be filled out.", ToastLength.Long).Show();
                return;
            }
            else if (string.IsNullOrWhiteSpace(cityNewEditText.Text))
            {
                Toast.MakeText(this.Activity, "City must be filled out.", ToastLength.Long).Show();
                return;
            }
            else if (string.IsNullOrWhiteSpace(stateNewEditText.Text))
            {
                if (internationalNewSwitch.Checked == true)
                {
                    Toast.MakeText(this.Activity, "State/Province must be filled out.", ToastLength.Long).Show();
                    return;
                }
                else
                {
                    Toast.MakeText(this.Activity, "State must be filled out.", ToastLength.Long).Show();
                    return;
                }
            }
            else
            {
                // The codes are pipe-delimited, and the lookup below wraps the entry in pipes, so
                // only a whole code matches: CA matches, but C or CAL does not.
                string states = "|AL|AK|AS|AZ|AR|CA|CO|CT|DE|DC|FM|FL|GA|GU|HI|ID|IL|IN|IA|KS|KY|LA|ME|MH|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|MP|OH|OK|OR|PW|PA|PR|RI|SC|SD|TN|TX|UT|VT|VI|VA|WA|WV|WI|WY|";
                if (internationalNewSwitch.Checked == false)
                {
                    // The empty branch means the code was found and validation continues; the
                    // CurrentCulture comparison is case-sensitive, so a lowercase code is
                    // rejected.
                    if(states.IndexOf("|" + stateNewEditText.Text + "|", StringComparison.CurrentCulture) >= 0)
                    {

                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "Please enter a valid two digit state code.", ToastLength.Long).Show();
                        return;
                    }
                }
                else
                {
                    // International addresses skip the state-code check but must include a
                    // country.
                    if (string.IsNullOrWhiteSpace(countryNewEditText.Text))
                    {
                        Toast.MakeText(this.Activity, "Country must be filled out.", ToastLength.Long).Show();
                        return;
                    }
                }
            }

            // Zip and phone are checked for both address types once the state or country checks
            // have passed.
            if (string.IsNullOrWhiteSpace(zipCodeNewEditText.Text))
            {
                Toast.MakeText(this.Activity, "Zipcode must be filled out.", ToastLength.Long).Show();
                return;
            }
            else if (string.IsNullOrWhiteSpace(phoneNumNewEditText.Text))
            {
                Toast.MakeText(this.Activity, "Phone Number must be filled out.", ToastLength.Long).Show();
                return;
            }

            // Values are written only after every check has passed, so a rejected submit leaves
            // addressInformation unchanged.
            addressInformation.NewAddressLine1 = addressOneNewEditText.Text;
            if (!string.IsNullOrWhiteSpace(addressTwoNewEditText.Text))
            {
                addressInformation.NewAddressLine2 = addressTwoNewEditText.Text;
            }
            addressInformation.NewCity = cityNewEditText.Text;
            // The zip goes into NewZip for both domestic and international addresses.
            addressInformation.NewZip = zipCodeNewEditText.Text;
            addressInformation.NewPhoneNumber = phoneNumNewEditText.Text;
            if (internationalNewSwitch.Checked == true)
            {
                addressInformation.NewCountry = countryNewEditText.Text;
                addressInformation.NewInternational = internationalNewSwitch.Checked;
                addressInformation.NewStateProvince = stateNewEditText.Text;
            }
            else
            {
                addressInformation.NewInternational = internationalNewSwitch.Checked;
                addressInformation.NewState = stateNewEditText.Text;
            }

            // The form is cleared before the request runs, so after a failure every field must be
            // typed again. Resetting the switch also fires CheckedChange if it was on, which
            // restores the domestic labels.
            addressOneNewEditText.Text = "";
            addressTwoNewEditText.Text = "";
            cityNewEditText.Text = "";
            stateNewEditText.Text = "";
            countryNewEditText.Text = "";
            zipCodeNewEditText.Text = "";
            phoneNumNewEditText.Text = "";
            internationalNewSwitch.Checked = false;

            // Task.Run moves the service call onto a thread-pool thread so the UI thread stays
            // free, and the await resumes on the UI thread, where the bar can be hidden and
            // messages shown.
            progressBar.Visibility = ViewStates.Visible;

            // Everything is checked.
            await Task.Run(() => response = DataAccess.TransactionManager.ChangeAddress(addressInformation));


            progressBar.Visibility = ViewStates.Gone;

            // On success, both screens are closed through GoBackSettings, and the confirmation
            // dialog is stored in the activity's alertDialog field.
            if (response.Success == true)
            {
                GoBackSettings();
                ((LoggedInActivity)(object)this.Activity).alertDialog = new AlertDialog.Builder(this.Activity)
                .SetTitle("Success").SetMessage(response.Message)
                .SetPositiveButton("Ok", (a, b) =>
                {
                }).Show();
            }
            else
            {
                
                // On failure the service message is shown as a toast; the form was already cleared
                // above.
                Toast.MakeText(this.Activity, response.Message, ToastLength.Long).Show();
            } 
        }
    }
}
