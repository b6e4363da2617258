/*
 * Collects the customer's current mailing address on the first of two screens, then passes it to
 * ChangeNewAddressFragment, which collects the new one. OnCreateView inflates and themes the form,
 * wires the international switch, sets up a phone field that formats digits as they are typed, and
 * routes Next to GoNext. GoNext validates the fields, copies the values into addressInformation,
 * and adds the second fragment on top of this one. It also pushes HideAddressFragment onto the
 * activity's BackActions list. HideAddressFragment pops that entry and removes only the second
 * screen, while GoBackSettings also clears this form and removes both screens, so each push in
 * GoNext is expected to be undone by one of those two calls.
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
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChangeAddressFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Created on the first successful Next and reused on later passes, which is why GoNext
        /// reassigns its callbacks and data every time instead of only at creation.
        /// </summary>
        ChangeNewAddressFragment changeNewAddressFragment;

        /// <summary>
        /// Assigned by the host; the back button invokes it with no null check, so it must be set
        /// before the button can be tapped.
        /// </summary>
        public System.Action GoBack { get; set; }
        /// <summary>
        /// GoNext fills the Old fields here, then hands the object to the second screen, which adds
        /// the New fields and sends it to the service.
        /// </summary>
        ChangeAddressInformation addressInformation = new ChangeAddressInformation();
        /// <summary>
        /// Kept so GoNext can use the root view's id as the container that receives the second
        /// fragment.
        /// </summary>
        private View mainView { get; set; }

        private ProgressBar progressBar { get; set; }
        private TextView headerTextView { get; set; }
        private Button nextButton { get; set; }
        private ImageButton backButton { get; set; }
        private TextView countryText { get; set; }
        private TextView stateTextView { get; set; }
        private Android.Widget.Switch internationalSwitch { get; set; }

        private EditText addressOneEditText { get; set; }
        private EditText addressTwoEditText { get; set; }
        private EditText cityEditText { get; set; }
        private EditText stateEditText { get; set; }
        private EditText countryEditText { get; set; }
        private EditText zipCodeEditText { get; set; }
        private EditText phoneNumEditText { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false because the fragment manager attaches the returned
            // view itself.
            View view = inflater.Inflate(Resource.Layout.change_address, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.addressInformationLayout);
            // Header colors come from string settings converted by ParseColor, so the header
            // follows the configured theme rather than the layout.
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            headerTextView = view.FindViewById<TextView>(Resource.Id.changeAddressHeader);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            nextButton = view.FindViewById<Button>(Resource.Id.changeAddressNextButton);
            nextButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            nextButton.Click += (object a, EventArgs c) => {
                GoNext();
            };

            backButton = view.FindViewById<ImageButton>(Resource.Id.changeAddressBackButton);
            backButton.Click += (object a, EventArgs c) => {
                // Back does nothing itself; it defers entirely to whatever the host placed in
                // GoBack.
                GoBack();
            };

            TextView checkingText = view.FindViewById<TextView>(Resource.Id.checkingText);
            checkingText.SetTextColor(Colors.AccountCellTextColor);

            // Dark mode swaps the gray panel for its dark drawable; light mode keeps the layout's
            // default.
            if(Colors.IsDarkMode)
            {
                RelativeLayout grayLayout = view.FindViewById<RelativeLayout>(Resource.Id.grayLayout);
                grayLayout.SetBackgroundResource(Resource.Drawable.darkmode_graylayout);
            }

            TextView line1Text = view.FindViewById<TextView>(Resource.Id.line1Text);
            line1Text.SetTextColor(Colors.AccountCellTextColor);

            TextView staticTextView = view.FindViewById<TextView>(Resource.Id.staticTextView);
            staticTextView.SetTextColor(Colors.AccountCellTextColor);

            TextView cityTextView = view.FindViewById<TextView>(Resource.Id.cityTextView);
            cityTextView.SetTextColor(Colors.AccountCellTextColor);

            stateTextView = view.FindViewById<TextView>(Resource.Id.stateTextView);
            stateTextView.SetTextColor(Colors.AccountCellTextColor);

            countryText = view.FindViewById<TextView>(Resource.Id.countryText);
            // The country label starts in the secondary color, marking it as inactive until the
            // international switch is turned on.
            countryText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            TextView zipCodeTextView = view.FindViewById<TextView>(Resource.Id.zipCodeTextView);
            zipCodeTextView.SetTextColor(Colors.AccountCellTextColor);

            TextView phoneNumText = view.FindViewById<TextView>(Resource.Id.phoneNumText);
            phoneNumText.SetTextColor(Colors.AccountCellTextColor);

            addressOneEditText = view.FindViewById<EditText>(Resource.Id.addressOneText);
            addressOneEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            addressOneEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            addressTwoEditText = view.FindViewById<EditText>(Resource.Id.addressTwoText);
            addressTwoEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            addressTwoEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            cityEditText = view.FindViewById<EditText>(Resource.Id.cityText);
            cityEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            cityEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            stateEditText = view.FindViewById<EditText>(Resource.Id.stateText);
            stateEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            stateEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            // The country field is not recolored here; only the dark mode block below restyles it.
            countryEditText = view.FindViewById<EditText>(Resource.Id.countryText2);

            zipCodeEditText = view.FindViewById<EditText>(Resource.Id.zipCodeText);
            zipCodeEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            zipCodeEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            phoneNumEditText = view.FindViewById<EditText>(Resource.Id.phoneNumText2);
            phoneNumEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
            phoneNumEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);

            // In dark mode the country label and field are dimmed with the same color the
            // switch-off branch uses, so the first look matches a switch that is off.
            if(Colors.IsDarkMode)
            {
                countryText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                countryEditText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                countryEditText.SetHintTextColor(Colors.AccountCellSecondaryTextColor);
            }

            internationalSwitch = view.FindViewById<Android.Widget.Switch>(Resource.Id.internationalSwitch);
            // Turning international on enables the country field and relabels the state as
            // State/Province. Turning it off restores the label, clears any typed country and
            // disables the field again.
            internationalSwitch.CheckedChange += (object a, Android.Widget.CompoundButton.CheckedChangeEventArgs c) => {
                if (internationalSwitch.Checked)
                {
                    countryText.SetTextColor(Colors.AccountCellTextColor);
                    countryEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);
                    countryEditText.SetHintTextColor(Colors.DescriptionSecondaryTextColor);
                    stateTextView.Text = "State/Province";

                    countryEditText.Enabled = true;
                }
                else
                {
                    if(Colors.IsDarkMode)
                    {
                        countryText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                        countryEditText.SetTextColor(Colors.AccountCellSecondaryTextColor);
                        countryEditText.SetHintTextColor(Colors.AccountCellSecondaryTextColor);
                    }
                    stateTextView.Text = "State";
                    countryEditText.Text = "";
                    countryEditText.Enabled = false;
                }
            };

            // Holds the characters typed so far, separate from the field's text, because the
            // displayed text contains inserted punctuation; the handler below rebuilds the display
            // from this buffer on every key.
            string phoneText = "";

            phoneNumEditText.KeyPress += (object sender, View.KeyEventArgs e) =>
            {
                // Only key-down events are handled, so each press is counted once.
                if (e.Event.Action == Android.Views.KeyEventActions.Up) return;
                // A key with no printable character maps to 0, which becomes the "\0" that the
                // code below treats as a deletion.
                char pressedKey = Convert.ToChar(e.Event.GetUnicodeChar(Android.Views.MetaKeyStates.ScrollLockOn));
                string ascii = pressedKey.ToString();

                // If Enter is pressed, move on to the next field
                if (ascii == "\n")
                {
                    // Enter goes to the country field only when international is on, because that
                    // is the only case where the field is enabled; otherwise it goes to the zip
                    // code.
                    if (internationalSwitch.Checked == true)
                    {
                        countryEditText.RequestFocus();
                    }
                    else
                    {
                        zipCodeEditText.RequestFocus();
                    }
                }
                else
                {
                    // check if last character was a backspace so that information is deleted.  
                    if (ascii == "\0")
                    {
                        // A deletion on an empty buffer is ignored, so the length never drops
                        // below zero.
                        if (phoneText.Length > 0)
                        {
                            phoneText = phoneText.Remove(phoneText.Length - 1);
                        }
                    }
                    else
                    {
                        phoneText = phoneText + pressedKey;
                    }

                    // The display format depends on the buffer length: 1 to 3 characters are shown
                    // as typed, 4 to 7 as 555-1234, 8 to 10 as (555) 123-4567, and 11 or more add
                    // the remainder as an extension.
                    if (phoneText.Length == 0)
                    {
                        this.phoneNumEditText.Text = "";
                    }
                    else if (phoneText.Length >= 1 && phoneText.Length <= 3)
                    {
                        this.phoneNumEditText.Text = phoneText;
                    }
                    else if (phoneText.Length >= 4 && phoneText.Length <= 7)
                    {
                        this.phoneNumEditText.Text = phoneText.Substring(0, 3) + "-" + phoneText.Substring(3);
                    }
                    else if (phoneText.Length > 7 && phoneText.Length <= 10)
                    {
                        // With 8 characters, 55512345 shows as (555) 123-45; the last group keeps
                        // growing until 10 characters complete the number.
                        this.phoneNumEditText.Text = "(" + phoneText.Substring(0, 3) + ") " + phoneText.Substring(3, 3) + "-" + phoneText.Substring(6);
                    }
                    else if (phoneText.Length >= 11)
                    {
                        // With 12 characters, 555123456789 shows as (555) 123-4567 ext 89;
                        // everything past the tenth character goes after ext.
                        this.phoneNumEditText.Text = "(" + phoneText.Substring(0, 3) + ") " + phoneText.Substring(3, 3) + "-" + phoneText.Substring(6, 4) + " ext " + phoneText.Substring(10);
                    }
                }
            };

            // bool.Parse accepts only true or false, ignoring case, and throws on any other
            // setting value, so this choice of light or dark back icon depends on a well-formed
            // setting.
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

        void GoNext()
        {
            if(string.IsNullOrWhiteSpace(addressOneEditText.Text))
            {
                Toast.MakeText(this.Activity, "Address 1 must be filled out.", ToastLength.Long).Show();
            }
            else if (string.IsNullOrWhiteSpace(cityEditText.Text))
            {
                Toast.MakeText(this.Activity, "City must be filled out.", ToastLength.Long).Show();
            }
            else if (string.IsNullOrWhiteSpace(stateEditText.Text))
            {
                // The message wording matches the label the switch is currently showing.
                if (internationalSwitch.Checked == true)
                {
                    Toast.MakeText(this.Activity, "State/Province must be filled out.", ToastLength.Long).Show();
                }
                else
                    Toast.MakeText(this.Activity, "State must be filled out.", ToastLength.Long).Show();
            }
            else if (internationalSwitch.Checked == true && string.IsNullOrWhiteSpace(countryEditText.Text))
            {
                Toast.MakeText(this.Activity, "Country must be filled out.", ToastLength.Long).Show();
            }
            else if (string.IsNullOrWhiteSpace(zipCodeEditText.Text))
            {
                Toast.MakeText(this.Activity, "Zipcode must be filled out.", ToastLength.Long).Show();
            }
            else if (string.IsNullOrWhiteSpace(phoneNumEditText.Text))
            {
                Toast.MakeText(this.Activity, "Phone Number must be filled out.", ToastLength.Long).Show();
            }
            else
            {
                addressInformation.OldAddressLine1 = addressOneEditText.Text;
                // An empty line 2 clears any value set by an earlier pass through here.
                if(!string.IsNullOrWhiteSpace(addressTwoEditText.Text))
                {
                    addressInformation.OldAddressLine2 = addressTwoEditText.Text;
                }
                else
                {
                    addressInformation.OldAddressLine2 = null;
                }
                addressInformation.OldCity = cityEditText.Text;
                addressInformation.OldPhoneNumber = phoneNumEditText.Text;
                // International addresses fill OldCountry, OldStateProvince and OldZipPostal,
                // while domestic ones fill OldState and OldZip; OldInternational records which set
                // applies.
                if (internationalSwitch.Checked == true)
                {
                    addressInformation.OldCountry = countryEditText.Text;
                    addressInformation.OldInternational = internationalSwitch.Checked;
                    addressInformation.OldStateProvince = stateEditText.Text;
                    addressInformation.OldZipPostal = zipCodeEditText.Text;
                }
                else
                {
                    addressInformation.OldZip = zipCodeEditText.Text;
                    addressInformation.OldInternational = internationalSwitch.Checked;
                    addressInformation.OldState = stateEditText.Text;
                }

                if(changeNewAddressFragment == null)
                {
                    changeNewAddressFragment = new ChangeNewAddressFragment();
                }

                // Back on the second screen removes only that screen, while its success path runs
                // GoBackSettings to close both screens.
                changeNewAddressFragment.GoBack = HideAddressFragment;
                changeNewAddressFragment.GoBackSettings = GoBackSettings;

                changeNewAddressFragment.addressInformation = addressInformation;

                AndroidX.Fragment.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideAddressFragment);
                // The second fragment is added inside this fragment's root view rather than
                // replacing it, so this form and its values stay underneath. The BackActions entry
                // pushed just before this is popped again by HideAddressFragment or
                // GoBackSettings.
                transaction.Add(mainView.Id, changeNewAddressFragment, "changeNewAddressFragment");

                transaction.Commit();
            }
        }

        /// <summary>
        /// Expects the entry pushed by GoNext to still be last in BackActions, because it removes
        /// whatever entry is at the end of the list.
        /// </summary>
        public void HideAddressFragment()
        {
            AndroidX.Fragment.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(changeNewAddressFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Ends the whole flow. It empties every field and turns the switch off, which fires
        /// CheckedChange if the switch was on and restores the domestic labels. It then pops the
        /// BackActions entry and removes both fragments in one transaction.
        /// </summary>
        public void GoBackSettings()
        {
            addressOneEditText.Text = "";
            addressTwoEditText.Text = "";
            cityEditText.Text = "";
            stateEditText.Text = "";
            countryEditText.Text = "";
            zipCodeEditText.Text = "";
            phoneNumEditText.Text = "";
            internationalSwitch.Checked = false;
            AndroidX.Fragment.App.FragmentTransaction transaction = FragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(changeNewAddressFragment);
            transaction.Remove(this);
            transaction.Commit();
        }
    }
}
