/*
 * Builds a screen where a user collects mobile destinations for eAlerts and hands the list back
 * through a callback. The mode depends on the session. When SessionData carries a text number,
 * plain 10-digit numbers are added once an opt-in checkbox is ticked. Otherwise the user must pick
 * a mobile provider, and each number becomes an address through
 * TransactionManager.GetFormattedMobileEmail on a background task. The provider picker is a child
 * fragment laid over the root view, and its close action is pushed onto the activity's BackActions
 * so the back key can dismiss it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using DataAccess;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Hosts must assign GoBack and SetMobileAddresses before the user taps back or save, because
    /// the click handlers invoke them directly. The fragment must also sit inside a
    /// LoggedInActivity, since it casts its Activity to that type.
    /// </summary>
    public class MobileAddressesFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Filled from the default display in OnCreateView, and only its Density is kept.
        /// </summary>
        private DisplayMetrics metrics = new DisplayMetrics();
        View mainView { get; set; }
        /// <summary>
        /// Holds the addresses added on this screen, in the order they were added, with no
        /// duplicate filtering.
        /// </summary>
        List<string> mobileAddresses = new List<string> { };
        public Action<List<string>> SetMobileAddresses { get; set; }
        public Action GoBack { get; set; }
        public Action RefresheAlerts { get; set; }
        TextView headerTextView { get; set; }
        Button saveButton { get; set; }
        float density { get; set; }
        ProgressBar progressBar { get; set; }
        Button providerButton { get; set; }
        CheckBox optInCheckbox { get; set; }
        Button addButton { get; set; }

        TextView formattedTextView { get; set; }

        Button deleteAddressesButton { get; set; }
        TextView twilioNumberTextView;
        ChooseMobileProviderFragment chooseMobileProviderFragment { get; set; }

        /// <summary>
        /// Cached provider list, loaded the first time the picker opens and fetched again only
        /// while it is null or empty.
        /// </summary>
        List<MobileProvider> mobileProviders;
        /// <summary>
        /// Set by SelectMobileProvider and reset to null after each successful add, so every
        /// provider-mode number needs its own pick.
        /// </summary>
        MobileProvider selectedMobileProvider;

        public override Android.Views.View OnCreateView(LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.mobile_addresses, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            // Kept so the picker fragment can be added into the container whose Id is this root
            // view's Id.
            mainView = view;

            this.Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            density = metrics.Density;



            var headerRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.headerRelativeLayout);
            headerRelativeLayout.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());

            headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
            headerTextView.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());

            var backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += delegate
            {
                var inputManager = (Android.Views.InputMethods.InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                GoBack();
            };

            saveButton = view.FindViewById<Button>(Resource.Id.saveButton);
            saveButton.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());
            saveButton.Click += delegate
            {
                // Passes the field's list object itself, so later adds on this screen also show up
                // in the list the host received.
                SetMobileAddresses(mobileAddresses);
            };

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            twilioNumberTextView = view.FindViewById<TextView>(Resource.Id.twilioNumberTextview);
            // Example: a session number "+15551234567" loses "+1", parses to 5551234567 and is
            // formatted as "(555)123-4567".
            if (!string.IsNullOrEmpty(TransactionManager.SessionData.TwilioTextNumber))
            {
                twilioNumberTextView.Visibility = ViewStates.Visible;
                twilioNumberTextView.Text = "Notice: eAlerts sent to mobile numbers will be sent from " + string.Format("{0:(###)###-####}", double.Parse(TransactionManager.SessionData.TwilioTextNumber.Replace("+1", "")));
            }
            else
            {
                twilioNumberTextView.Visibility = ViewStates.Gone;
            }


            var phoneLabel = view.FindViewById<TextView>(Resource.Id.phoneLabel);
            phoneLabel.SetTextColor(Colors.TextOnBackgroundColor);

            var phoneEditText = view.FindViewById<EditText>(Resource.Id.phoneEditText);
            phoneEditText.SetTextColor(Colors.TextOnBackgroundColor);
            AndroidX.Core.View.ViewCompat.SetBackgroundTintList(phoneEditText, Android.Content.Res.ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            providerButton = view.FindViewById<Button>(Resource.Id.providerButton);
            providerButton.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());
            providerButton.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());
            providerButton.Click += delegate
            {
                ShowChooseMobileProvider();
            };

            // Reads the same session value as the notice above but treats whitespace-only as
            // absent. This flag selects the mode: it hides the provider button and switches the
            // add rules and the opt-in checkbox on.
            bool twilioEnabled = !string.IsNullOrWhiteSpace(TransactionManager.SessionData.TwilioTextNumber);
            if (twilioEnabled) 
            {
                providerButton.Visibility = ViewStates.Gone;
            }

            formattedTextView = view.FindViewById<TextView>(Resource.Id.formattedPhoneTextView);
            formattedTextView.SetTextColor(Colors.TextOnBackgroundColor);


            optInCheckbox = view.FindViewById<CheckBox>(Resource.Id.optInCheckbox);
            if(twilioEnabled)
            {
                // The agreement text embeds the bank name three times, along with the same
                // formatted sender number shown in the notice.
                optInCheckbox.Text = "I agree to receive eAlert messages from " + (Settings.Instance.BankName) + " at the phone number provided above. " +
                    "I understand I will receive a confirmation message after the eAlert is created. The frequency of the messages sent are based on the type of eAlert created. " +
                    "For example, daily balance and statement messages are sent at most once per day per account. Transactional based or high/low balance eAlerts are based the threshold amount entered so there maybe multiple messages sent per day based on the account activity. " +
                    "A text messaging-enabled mobile device with a text messaging plan is required and charges from your carrier for usage may apply. By adding your mobile phone number, you allow " + (Settings.Instance.BankName) + " to send you messages. " +
                    "To opt out of receiving messages for a specific eAlert, simply delete the custom eAlert or remove your mobile phone number from the eAlert. " +
                    "If you want to opt out of all messages sent from " + (Settings.Instance.BankName) + ". Reply with a STOP message to any of the messages sent from the " + string.Format("{0:(###)###-####}", double.Parse(TransactionManager.SessionData.TwilioTextNumber.Replace("+1", ""))) + ". To restart receiving the messages, reply with a START message.";
            }

            addButton = view.FindViewById<Button>(Resource.Id.addButton);
            addButton.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());
            addButton.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());
            addButton.Click += async delegate
            {
                // In text-number mode the checkbox must be ticked before any other check runs.
                // Returning here also skips the list redraw at the end of the handler.
                if(optInCheckbox.Checked == false && twilioEnabled == true)
                {
                    Toast.MakeText(this.Activity, "You must accept agreement.", ToastLength.Long).Show();
                    return;
                } 
                else 
                    if((!string.IsNullOrWhiteSpace(phoneEditText.Text) && selectedMobileProvider != null && phoneEditText.Text.Length == 10) ||(!string.IsNullOrWhiteSpace(phoneEditText.Text) && twilioEnabled && phoneEditText.Text.Length == 10))
                {
                    // A number is accepted when it is non-blank and exactly 10 characters long,
                    // and either a provider is chosen or text-number mode is on. The characters
                    // are not checked for digits. Without a provider, the raw text is stored as
                    // the address.
                    string mobileEmail = phoneEditText.Text;
                    if (selectedMobileProvider != null)
                    {
                        // The spinner covers the remote lookup, which runs off the UI thread. The
                        // await resumes on the UI thread, so the view changes that follow are
                        // allowed.
                        progressBar.Visibility = ViewStates.Visible;
                        mobileEmail = await Task.Run(() => TransactionManager.GetFormattedMobileEmail(phoneEditText.Text, selectedMobileProvider.ID));
                        progressBar.Visibility = ViewStates.Gone;
                    }

                    // A blank result from the lookup counts as failure, and nothing is added to
                    // the list.
                    if (!string.IsNullOrWhiteSpace(mobileEmail))
                    {
                        mobileAddresses.Add(mobileEmail);
                        phoneEditText.Text = "";
                        selectedMobileProvider = null;
                        providerButton.Text = "Select Provider...";
                        // deleteAddressesButton is assigned further down in OnCreateView. This
                        // handler reads it only when clicked, which is after that assignment.
                        deleteAddressesButton.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        Toast.MakeText(this.Activity, "Error adding number, please try again.", ToastLength.Long).Show();
                    }
                }
                else
                {
                    // These checks are independent, so one tap can raise several toasts. For
                    // example, an empty entry in provider mode with no provider selected shows all
                    // three.
                    if (string.IsNullOrWhiteSpace(phoneEditText.Text)) 
                    {
                        Toast.MakeText(this.Activity, "Must enter a phone number", ToastLength.Long).Show();  
                    } 
                    if(phoneEditText.Text.Length != 10)
                    {
                        Toast.MakeText(this.Activity, "Must enter a valid 10-digit phone number", ToastLength.Long).Show();  
                    }
                    if (selectedMobileProvider == null && !twilioEnabled)
                    {
                        Toast.MakeText(this.Activity, "Must select a provider", ToastLength.Long).Show();
                    }
                }

                // Rebuilt from the whole list after every tap that passes the opt-in check, with
                // one address per line.
                formattedTextView.Text = "";
                foreach (string address in mobileAddresses)
                {
                    if (string.IsNullOrEmpty(formattedTextView.Text))
                    {
                        formattedTextView.Text = address;
                    }
                    else
                    {
                        formattedTextView.Text = formattedTextView.Text + System.Environment.NewLine + address;
                    }
                }
            };

            TextView privacyPolicyTextView = view.FindViewById<TextView>(Resource.Id.privacyPolicyTextView);
            privacyPolicyTextView.SetTextColor(Colors.TextOnBackgroundColor);

            // In text-number mode, the privacy link appears only if a URL is configured. In
            // provider mode, only the opt-in checkbox is hidden and the link keeps its layout
            // defaults.
            if (twilioEnabled)
            {
                addButton.Text = "Add Number";
                if (string.IsNullOrWhiteSpace(Settings.Instance.PrivacyPolicyURL))
                {
                    privacyPolicyTextView.Visibility = ViewStates.Gone;
                }
                else
                {
                    privacyPolicyTextView.Text = "Privacy Policy";
                    // The dialog is stored on the activity's alertDialog field. Tapping "Yes"
                    // opens the URL, and "No" only closes the dialog.
                    privacyPolicyTextView.Click += delegate
                    {
                        ((LoggedInActivity)this.Activity).alertDialog = new AlertDialog.Builder(this.Activity)
                        .SetTitle("External Link")
                        .SetMessage(Settings.Instance.ExternalLinkWarningText)
                        .SetPositiveButton("Yes", onPriavcyPolicyClick)
                        .SetNegativeButton("No", (senderAlert, args) => {}).Show();
                    };
                }
            }
            else 
            {
                optInCheckbox.Visibility = ViewStates.Gone;
            }

            deleteAddressesButton = view.FindViewById<Button>(Resource.Id.deleteAddressesButton);
            // Replaces the list with a new one instead of emptying it. A list already passed to
            // SetMobileAddresses therefore keeps its entries, while later adds go only to the new
            // list.
            deleteAddressesButton.Click += delegate
            {
                formattedTextView.Text = "";
                mobileAddresses = new System.Collections.Generic.List<string>();
                deleteAddressesButton.Visibility = ViewStates.Gone;
 
            };

            return view;
        }

        /// <summary>
        /// Opens the configured privacy URL with whichever app handles ACTION_VIEW. Any exception,
        /// such as no app being able to handle the link, is caught and shown as a toast.
        /// </summary>
        private void onPriavcyPolicyClick(object sender, DialogClickEventArgs e)
        {
            try
            {
                var uri = Android.Net.Uri.Parse(Settings.Instance.PrivacyPolicyURL);
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }
            catch
            {
                Toast.MakeText(this.Activity, "Error opening link.", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Called by the picker when the user picks a provider. It updates the button label and the
        /// choice that the next add will use.
        /// </summary>
        public void SelectMobileProvider(MobileProvider provider)
        {
            providerButton.Text = provider.Name;
            selectedMobileProvider = provider;
        }

        /// <summary>
        /// Declared async void so it can be called from a click handler. The provider list is
        /// fetched only when the cache is empty. A new picker is created on every call and handed
        /// the cached list and the current selection.
        /// </summary>
        public async void ShowChooseMobileProvider()
        {
            if (mobileProviders == null || mobileProviders.Count == 0)
            {
                progressBar.Visibility = ViewStates.Visible;
                mobileProviders = await Task.Run(() => TransactionManager.GetMobileProviders());
                progressBar.Visibility = ViewStates.Gone;
            }

            chooseMobileProviderFragment = new ChooseMobileProviderFragment();
            chooseMobileProviderFragment.GoBack = HideChooseMobileProvider;
            chooseMobileProviderFragment.mobileProviders = mobileProviders;
            chooseMobileProviderFragment.selectedMobileProvider = selectedMobileProvider;
            chooseMobileProviderFragment.SelectMobileProvider = SelectMobileProvider;

            var ft = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)this.Activity).BackActions.Add(HideChooseMobileProvider);
            // Added over this fragment's root view. CommitNow applies the transaction
            // synchronously, so the picker is attached when the method returns.
            ft.Add(mainView.Id, chooseMobileProviderFragment, "chooseMobileProviderFragment");
            ft.CommitNow();
        }

        public void HideChooseMobileProvider()
        {
            // Does nothing if the picker was never opened. It pops the last BackActions entry, so
            // it relies on the entry pushed by ShowChooseMobileProvider still being on top.
            if (chooseMobileProviderFragment != null)
            {
                var ft = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)this.Activity).BackActions.RemoveAt(((LoggedInActivity)this.Activity).BackActions.Count - 1);
                ft.Remove(chooseMobileProviderFragment);
                ft.CommitNow();
            }
        }
    }
}
