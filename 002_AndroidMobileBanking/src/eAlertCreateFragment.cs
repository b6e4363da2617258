/*
 * Runs an Android screen that either builds a new alert trigger from a server-supplied template or
 * edits and deletes an existing one. OnCreateView wires every control and then picks a mode from
 * selectedeAlertTrigger. When it is null, the template list loads and a tap fills the form through
 * LoadeAlertTemplate. Otherwise LoadeAlertTrigger fills the same form from the saved trigger.
 * Saving runs ValidateFields to turn the form into an eAlertTrigger, sends it through
 * TransactionManager on a background task, and on success calls the host's RefresheAlerts and
 * GoBack callbacks. A child MobileAddressesFragment picks mobile addresses, with one activity back
 * action kept in step with it.
 */
using System;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.App;
using System.Threading.Tasks;
using Android.Content;
using static Android.Widget.AdapterView;
using Android.Util;
using Android.Content.Res;
using Orientation = Android.Widget.Orientation;
using DeviceBanking.DTO;
using System.Linq;
using Android.Runtime;
using DataAccess;
using System.Collections.Generic;
using Android.Views.InputMethods;
using Android.Text;
using Android.Icu.Text;
using System.Text.RegularExpressions;
using AndroidX.Core.View;
using AndroidX.Core.Widget;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Hosts both the template list and the alert form in one layout and switches between them by
    /// toggling the visibility of listView and scrollView. The host must set GoBack and
    /// RefresheAlerts before the user can go back, save or delete, because those paths call them
    /// unguarded.
    /// </summary>
    public class eAlertCreateFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Filled once in OnCreateView from the default display; only its Density is used
        /// afterwards.
        /// </summary>
        private Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
        private ListView listView;
        private eAlertTemplateListAdapter adapter;
        private LinearLayout.LayoutParams layoutParams;
        private RelativeLayout.LayoutParams rl_layoutParams;
        /// <summary>
        /// Root of the inflated layout; its Id is also the container that ShowMobileAddresses adds
        /// the child fragment into.
        /// </summary>
        private View mainView { get; set; }
        /// <summary>
        /// Host callback that closes this screen; it is invoked after a successful save or delete
        /// and from the back button.
        /// </summary>
        public Action GoBack { get; set; }
        /// <summary>
        /// Host callback that reloads the caller's alert list; it is always invoked before GoBack
        /// so the caller sees the change.
        /// </summary>
        public Action RefresheAlerts { get; set; }
        private TextView headerTextView { get; set; }
        private Button saveButton { get; set; }
        private TextView noeAlertsTextView { get; set; }       
        private ProgressBar progressBar { get; set; }
        private ScrollView scrollView { get; set; }
        private RelativeLayout rl_eAlertCreate { get; set; }
        private RelativeLayout rl_eAlertCreateAccounts { get; set; }
        private TextView descriptionTextView { get; set; }
        private TextView instructionsTextView { get; set; }
        private EditText noteEditText { get; set; }
        /// <summary>
        /// Adapter of whichever account list was built last; ValidateFields reads the Selected
        /// flags from its items, so one of the AddChoose methods must run before saving.
        /// </summary>
        private eAlertsChooseAccountAdapter chooseAccountAdapter { get; set; }
        private LinearLayout ll_eAlertCreateAmount { get; set; }
        private Button amountOperatorButton { get; set; }
        private EditText amountEditText1 { get; set; }
        private EditText amountEditText2 { get; set; }
        private TextView checkNumberTextView { get; set; }
        private EditText checkNumberEditText { get; set; }
        private CheckBox oneTimeCheckBox { get; set; }
        private EditText emailEditText { get; set; }
        private TextView mobileAddressesTextView { get; set; }
        private EditText mobileAddressesEditText { get; set; }
        /// <summary>
        /// The picker currently shown, or null if none was ever shown; HideMobileAddresses only
        /// acts when it is set.
        /// </summary>
        private MobileAddressesFragment mobileAddressesFragment { get; set; }
        private RelativeLayout footer { get; set; }
        private View lastView { get; set; }
        /// <summary>
        /// Pixels per density-independent pixel, used to scale hard-coded sizes; at density 2.0,
        /// the 300 dp account list becomes 600 px tall.
        /// </summary>
        private float density { get; set; }
        /// <summary>
        /// Template chosen from the list in create mode; ValidateFields copies it into the new
        /// trigger when no existing trigger is being edited.
        /// </summary>
        private eAlertTemplate selectedTemplate { get; set; }

        /// <summary>
        /// Existing trigger being edited, or null for create mode; it must be set through
        /// EditeAlertTrigger before the view is created, because OnCreateView reads it once to
        /// choose the mode.
        /// </summary>
        public eAlertTrigger selectedeAlertTrigger { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.eAlert_Create, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;
            // Reads the display metrics here so that density is ready before any layout sizes are
            // computed later in this view's life.
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            density = metrics.Density;

            var header = view.FindViewById<RelativeLayout>(Resource.Id.rl_eAlertCreateHeader);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            headerTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreate);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var backButton = view.FindViewById<ImageButton>(Resource.Id.btn_eAlertCreateBack);
            // Back walks the screen's own levels first. From the template list it leaves the
            // screen. From a create form it returns to the list. From an edit form it refreshes
            // the caller and leaves.
            backButton.Click += (a, c) =>
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                // A visible list means the form is not open, which only happens in create mode
                // before a template is picked.
                if (listView.Visibility == ViewStates.Visible)
                {
                    GoBack();
                }
                else 
                { 
                    if (selectedeAlertTrigger == null)
                    {
                        GoBackToTemplateList();
                    }
                    else 
                    { 
                        RefresheAlerts();
                        GoBack();
                    }
                }
            };

            saveButton = view.FindViewById<Button>(Resource.Id.btn_eAlertCreateSave);
            // Hidden until a form is loaded, so nothing can be saved while only the template list
            // is showing.
            saveButton.Visibility = ViewStates.Gone;
            saveButton.Click += (a, c) =>
            {
                SaveeAlert();
            };

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar_eAlertCreate);

            listView = view.FindViewById<ListView>(Resource.Id.listView_eAlertCreate);
            // A tap on a template row opens the form for that template.
            listView.ItemClick += onItemSelected;
            
            scrollView = view.FindViewById<ScrollView>(Resource.Id.scrollView_eAlertCreate);
            rl_eAlertCreate = view.FindViewById<RelativeLayout>(Resource.Id.rl_eAlertCreate);
            scrollView.Visibility = ViewStates.Gone;
            rl_eAlertCreateAccounts = view.FindViewById<RelativeLayout>(Resource.Id.rl_eAlertCreateAccounts);

            descriptionTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateDescription);
            descriptionTextView.SetTextColor(Colors.TextOnBackgroundColor);
            instructionsTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateInstructions);
            instructionsTextView.SetTextColor(Colors.TextOnBackgroundColor);

            var noteLabel = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateNote);
            noteLabel.SetTextColor(Colors.TextOnBackgroundColor);
            noteEditText = view.FindViewById<EditText>(Resource.Id.editText_eAlertCreateNote);
            noteEditText.SetTextColor(Colors.TextOnBackgroundColor);
            ViewCompat.SetBackgroundTintList(noteEditText, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            ll_eAlertCreateAmount = view.FindViewById<LinearLayout>(Resource.Id.ll_eAlertCreateAmount);

            var amountLabel = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateAmount);
            amountLabel.SetTextColor(Colors.TextOnBackgroundColor);
            amountOperatorButton = view.FindViewById<Button>(Resource.Id.btn_eAlertCreateAmountOperator);
            amountOperatorButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            amountOperatorButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            // The button's text is the operator's only stored state; StringToOperator later parses
            // it back, so these labels must match the strings there exactly.
            amountOperatorButton.Text = "Is equal to";
            amountOperatorButton.Click += (a, c) =>
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
                builder.SetTitle("Choose");
                var items = new string[] { "Is equal to", "Is less than", "Is greater than", "Is between" };
                // The dialog items are indexed by e.Which in the same order as the array above.
                // Only index 3, "Is between", shows the second amount field, because it is the
                // only operator with a range.
                builder.SetItems(items,
                    new EventHandler<DialogClickEventArgs>((Object sender, DialogClickEventArgs e) =>
                    {
                        switch (e.Which)
                        {
                            case 0:
                                amountOperatorButton.Text = "Is equal to";
                                amountEditText2.Visibility = ViewStates.Gone;
                                break;
                            case 1:
                                amountOperatorButton.Text = "Is less than";
                                amountEditText2.Visibility = ViewStates.Gone;
                                break;
                            case 2:
                                amountOperatorButton.Text = "Is greater than";
                                amountEditText2.Visibility = ViewStates.Gone;
                                break;
                            case 3:
                                amountOperatorButton.Text = "Is between";
                                amountEditText2.Visibility = ViewStates.Visible;
                                break;
                            default:
                                amountOperatorButton.Text = "Is equal to";
                                amountEditText2.Visibility = ViewStates.Gone;
                                break;
                        }
                    }));
                ((LoggedInActivity)Activity).alertDialog = builder.Create();
                ((LoggedInActivity)Activity).alertDialog.Show();
            };

            amountEditText1 = view.FindViewById<EditText>(Resource.Id.editText_eAlertCreateAmount1);
            // Done/Next formats and checks the amount, while the text watcher below limits what
            // can be typed; both fields share the same handlers.
            amountEditText1.EditorAction += AmountEditorAction;
            amountEditText1.AfterTextChanged += (a, c) =>
            {
                AmountAfterTextChanged(amountEditText1);
            };
            amountEditText1.SetTextColor(Colors.TextOnBackgroundColor);
            ViewCompat.SetBackgroundTintList(amountEditText1, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));
            amountEditText2 = view.FindViewById<EditText>(Resource.Id.editText_eAlertCreateAmount2);
            amountEditText2.Visibility = ViewStates.Gone;
            amountEditText2.EditorAction += AmountEditorAction;
            amountEditText2.AfterTextChanged += (a, c) =>
            {
                AmountAfterTextChanged(amountEditText2);
            };
            amountEditText2.SetTextColor(Colors.TextOnBackgroundColor);
            ViewCompat.SetBackgroundTintList(amountEditText2, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            checkNumberTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateCheckNumber);
            checkNumberTextView.SetTextColor(Colors.TextOnBackgroundColor);
            checkNumberEditText = view.FindViewById<EditText>(Resource.Id.editText_eAlertCreateCheckNumber);
            checkNumberEditText.SetTextColor(Colors.TextOnBackgroundColor);
            ViewCompat.SetBackgroundTintList(checkNumberEditText, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            var oneTImeAlertTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateOneTimeAlert);
            oneTImeAlertTextView.SetTextColor(Colors.TextOnBackgroundColor);
            oneTimeCheckBox = view.FindViewById<CheckBox>(Resource.Id.checkBox_eAlertCreateOneTime);
            CompoundButtonCompat.SetButtonTintList(oneTimeCheckBox, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            var emailTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateEmail);
            emailTextView.SetTextColor(Colors.TextOnBackgroundColor);
            emailEditText = view.FindViewById<EditText>(Resource.Id.editText_eAlertCreateEmail);
            emailEditText.SetTextColor(Colors.TextOnBackgroundColor);
            ViewCompat.SetBackgroundTintList(emailEditText, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            mobileAddressesTextView = view.FindViewById<TextView>(Resource.Id.label_eAlertCreateMobileAddresses);
            mobileAddressesTextView.SetTextColor(Colors.TextOnBackgroundColor);
            // A configured text number changes the label to "Mobile Number". ValidateFields then
            // also stops rejecting mobile entries that fail the email pattern.
            if (!string.IsNullOrWhiteSpace(DataAccess.TransactionManager.SessionData.TwilioTextNumber))
            {
                mobileAddressesTextView.Text = "Mobile Number";
            }
            mobileAddressesEditText = view.FindViewById<EditText>(Resource.Id.editText_eAlertCreateMobileAddresses);
            mobileAddressesEditText.SetTextColor(Colors.TextOnBackgroundColor);
            ViewCompat.SetBackgroundTintList(mobileAddressesEditText, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));
            // Disabled so the field can only be filled through the picker opened by the button
            // below.
            mobileAddressesEditText.Enabled = false;

            var chooseMobileAddressesButton = view.FindViewById<Button>(Resource.Id.btn_eAlertCreateChooseMobileAddresses);
            chooseMobileAddressesButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            chooseMobileAddressesButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            chooseMobileAddressesButton.Click += (a, c) =>
            {
                ShowMobileAddresses();
            };

            // When the session turns mobile addresses off, all three mobile controls are hidden.
            // Their text stays empty unless an edited trigger supplies one.
            if (!TransactionManager.SessionData.ShowMobileAddressFields)
            {
                mobileAddressesTextView.Visibility = ViewStates.Gone;
                mobileAddressesEditText.Visibility = ViewStates.Gone;
                chooseMobileAddressesButton.Visibility = ViewStates.Gone;
            }

            footer = view.FindViewById<RelativeLayout>(Resource.Id.rl_eAlert_create_footer);
            var deleteButton = view.FindViewById<ImageButton>(Resource.Id.btn_eAlert_create_delete_eAlert);
            // Asks for confirmation before deleting. It uses selectedeAlertTrigger.ID, so it needs
            // edit mode, which is where LoadeAlertTrigger makes the footer visible.
            deleteButton.Click += (a, c) =>
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity)
            .SetMessage($"Are you sure you want to delete this eAlert?")
            .SetPositiveButton("Yes", async (e, p) =>
            {
                progressBar.Visibility = ViewStates.Visible;
                
                // The delete call runs on a worker thread. The await resumes on the UI thread, so
                // the progress bar and toast that follow can safely touch views.
                var success = await Task.Run(() => TransactionManager.DeleteeAlert(selectedeAlertTrigger.ID));
                progressBar.Visibility = ViewStates.Gone;
                if (success)
                {
                    RefresheAlerts();
                    GoBack();
                }
                else
                {
                    Toast.MakeText(Activity, "Error deleting eAlert, please try again.", ToastLength.Long).Show();
                }
            })
            .SetNegativeButton("No", (v, x) =>
            {
            }).Show();
            };

            // bool.Parse accepts only "true" or "false" (in any case) and throws on anything else,
            // so this setting must hold one of those two values.
            if (bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.nav_arrow_left_filled);
                saveButton.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.nav_arrow_left_filled_black);
                saveButton.SetTextColor(Android.Graphics.Color.Black);
            }
            if (Colors.IsDarkMode)
            {
                footer.SetBackgroundColor(Colors.CellBackgroundColor);
                deleteButton.SetImageResource(Resource.Drawable.garbage_can);
            }

            // AdjustPan shifts the window to keep the focused field visible instead of resizing
            // the layout, which leaves the fixed 300 dp account list intact.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustPan);
            // This single check decides the mode for the life of the view, based on whether
            // EditeAlertTrigger was called first.
            if (selectedeAlertTrigger == null)
            {
                LoadeAlertTemplates();
            }
            else
            {
                LoadeAlertTrigger();
            }
            return view;
        }

        /// <summary>
        /// Fills the form from the trigger being edited: labels from its template, then every field
        /// from the trigger's own saved values. It shows the footer with the delete button, which
        /// LoadeAlertTemplate never does.
        /// </summary>
        public void LoadeAlertTrigger()
        {
            var template = selectedeAlertTrigger.Template;
            saveButton.Visibility = ViewStates.Visible;
            listView.Visibility = ViewStates.Gone;
            scrollView.Visibility = ViewStates.Visible;
            headerTextView.Text = template.Name;
            descriptionTextView.Text = template.Description;
            instructionsTextView.Text = template.Instructions;

            // Builds the single-choice account list with the trigger's first saved account
            // pre-checked.
            AddChooseSingleAccountList(template);

            if (template.ShowAmount)
            {
                ll_eAlertCreateAmount.Visibility = ViewStates.Visible;
                // Turns the stored operator back into button text, so a saved "Is between" shows
                // that label along with the second amount field below.
                amountOperatorButton.Text = OperatorToString(selectedeAlertTrigger.Operator);
                // The "C" format adds the current culture's currency symbol and grouping;
                // ValidateFields strips "$" and "," before parsing, so a saved 1234.5 shown as
                // "$1,234.50" parses back to 1234.5.
                amountEditText1.Text = selectedeAlertTrigger.Amount.ToString("C");
                if (selectedeAlertTrigger.Operator == eAlertOperator.IsBetween)
                {
                    amountEditText2.Visibility = ViewStates.Visible;
                    amountEditText2.Text = selectedeAlertTrigger.Amount2.ToString("C");
                }
                else
                {
                    amountEditText2.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                ll_eAlertCreateAmount.Visibility = ViewStates.Gone;
            }

            if (template.ShowCheckNumber)
            {
                checkNumberTextView.Visibility = ViewStates.Visible;
                checkNumberEditText.Visibility = ViewStates.Visible;
                // Shown as a plain integer with no formatting, which lets int.TryParse in
                // ValidateFields read it back unchanged.
                checkNumberEditText.Text = selectedeAlertTrigger.CheckNumber.ToString();
            }
            else
            {
                checkNumberTextView.Visibility = ViewStates.Gone;
                checkNumberEditText.Visibility = ViewStates.Gone;
            }

            // The one-time checkbox is set from the saved trigger's AutoDelete. An edited alert
            // therefore shows its own one-time choice.
            if (selectedeAlertTrigger.AutoDelete)
            {
                oneTimeCheckBox.Checked = true;
            }
            else
            {
                oneTimeCheckBox.Checked = false;
            }

            noteEditText.Text = selectedeAlertTrigger.Note;
            emailEditText.Text = selectedeAlertTrigger.Email;
            // MobileEmail is copied as stored, a semicolon-separated list in the same shape that
            // SetMobileAddresses builds.
            mobileAddressesEditText.Text = selectedeAlertTrigger.MobileEmail;

            footer.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Acts only on the Done and Next IME actions. It reformats a parsable amount as currency
        /// and hides the keyboard. Otherwise it shows a toast and leaves the text and keyboard as
        /// they are.
        /// </summary>
        public void AmountEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            EditText et = (EditText)sender;
            if (e.ActionId == ImeAction.Done || e.ActionId == ImeAction.Next)
            {
                // Strips "$" so that a field already formatted by an earlier Done can be parsed
                // again; "$12.5" becomes 12.5 and is shown again as "$12.50".
                var valid = double.TryParse(et.Text.Replace("$", ""), out double amount);
                if (valid)
                {
                    et.Text = amount.ToString("C");
                    InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    inputManager.HideSoftInputFromWindow(et.WindowToken, HideSoftInputFlags.None);
                }
                else
                {
                    Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Runs after every text change to keep at most one '.' and at most two digits after it.
        /// Each Text assignment here fires this handler again, and the repeat pass trims further or
        /// finds nothing to change.
        /// </summary>
        public void AmountAfterTextChanged(EditText editText)
        {
            char decimalSeperator = '.';

            // Differing first and last positions mean a second '.' is present. The last character
            // is dropped because typing adds it at the end: "12.3." becomes "12.3".
            if (editText.Text.IndexOf(decimalSeperator) != editText.Text.LastIndexOf(decimalSeperator))
            {
                editText.Text = editText.Text.Substring(0, editText.Text.Length - 1);
                // Assigning Text moves the cursor to the start, so it is placed back at the end
                // for continued typing.
                editText.SetSelection(editText.Text.Length);
            }

            if (editText.Text.Contains(decimalSeperator))
            {
                // Keeps at most two digits after the separator; for "12.345" the '.' is at index 2
                // and the length 6 exceeds 5, so the text becomes "12.34".
                if (editText.Text.Length > editText.Text.IndexOf(decimalSeperator) + 3)
                {
                    editText.Text = editText.Text.Substring(0, editText.Text.IndexOf(decimalSeperator) + 3);
                    editText.SetSelection(editText.Text.Length);
                }
            }
        }

        /// <summary>
        /// Fetches the template list on a worker thread, then binds it to listView after the await
        /// returns to the UI thread. A fresh adapter is created on each call.
        /// </summary>
        public async void LoadeAlertTemplates()
        {
            progressBar.Visibility = ViewStates.Visible;
            var eAlertTemplates = await  Task.Run(() => TransactionManager.GeteAlertTemplates());
            adapter = new eAlertTemplateListAdapter(Activity, eAlertTemplates);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Maps the tapped position to its template through the list's current adapter and opens
        /// the form for it.
        /// </summary>
        private async void onItemSelected(object sender, ItemClickEventArgs e)
        {
            var template = (eAlertTemplateListAdapter)listView.Adapter;
            var eAlertTemplate = template.GetRow(e.Position);
            LoadeAlertTemplate(eAlertTemplate);
        }

        /// <summary>
        /// Fills the form for a new alert from the template's defaults: the operator, the
        /// second-amount visibility, the check number visibility and the one-time flag. It then
        /// asynchronously pre-fills the email field from the saved address pairings.
        /// </summary>
        public async void LoadeAlertTemplate(eAlertTemplate template)
        {
            // Kept for ValidateFields, which takes the new trigger's template from here in create
            // mode.
            selectedTemplate = template;
            saveButton.Visibility = ViewStates.Visible;
            listView.Visibility = ViewStates.Gone;
            scrollView.Visibility = ViewStates.Visible;
            headerTextView.Text = template.Name;
            descriptionTextView.Text = template.Description;
            instructionsTextView.Text = template.Instructions;
            // Builds the multi-select account list with the "All" toggle; every account starts
            // unchecked.
            AddChooseAccountList(template);
            if (template.ShowAmount)
            {
                ll_eAlertCreateAmount.Visibility = ViewStates.Visible;
                amountOperatorButton.Text = OperatorToString(template.DefaultOperator);
                if(template.DefaultOperator == eAlertOperator.IsBetween)
                {
                    amountEditText2.Visibility = ViewStates.Visible;
                }
                else
                {
                    amountEditText2.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                ll_eAlertCreateAmount.Visibility = ViewStates.Gone;
            }
            if (template.ShowCheckNumber)
            {
                checkNumberTextView.Visibility = ViewStates.Visible;
                checkNumberEditText.Visibility = ViewStates.Visible;
            }
            else
            {
                checkNumberTextView.Visibility = ViewStates.Gone;
                checkNumberEditText.Visibility = ViewStates.Gone;
            }

            // A new alert starts with the template's AutoDelete setting, while an edited one uses
            // its own saved value in LoadeAlertTrigger.
            if (template.AutoDelete)
            {
                oneTimeCheckBox.Checked = true;
            }
            else
            {
                oneTimeCheckBox.Checked = false;
            }

            progressBar.Visibility = ViewStates.Visible;
            var pairings = await Task.Run(() => TransactionManager.GetEmailAddresses());
            // Picks the first pairing whose Alerts contain "Default". If none matches, the email
            // field keeps whatever text it already held.
            var defaultPairing = pairings.Where(p => p.Alerts[0] != null && p.Alerts.Contains("Default")).FirstOrDefault();
            if (defaultPairing != null)
            {
                emailEditText.Text = pairings.Where(p => p.Alerts[0] != null && p.Alerts.Contains("Default")).FirstOrDefault().EmailAddress;
            }
            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Produces the button labels that StringToOperator reads back.
        /// </summary>
        public string OperatorToString(eAlertOperator op)
        {
            switch (op)
            {
                case eAlertOperator.IsEqualTo:
                    return "Is equal to";
                case eAlertOperator.IsLessThan:
                    return "Is less than";
                case eAlertOperator.IsGreaterThan:
                    return "Is greater than";
                case eAlertOperator.IsBetween:
                    return "Is between";
                default:
                    return "Is equal To";
            }
        }

        /// <summary>
        /// Parses the operator button's label back into the enum; any text not in the four known
        /// labels maps to IsEqualTo.
        /// </summary>
        public eAlertOperator StringToOperator(string text)
        {
            switch (text)
            {
                case "Is equal to":
                    return eAlertOperator.IsEqualTo;
                case "Is less than":
                    return eAlertOperator.IsLessThan;
                case "Is greater than":
                    return eAlertOperator.IsGreaterThan;
                case "Is between":
                    return eAlertOperator.IsBetween;
                default:
                    return eAlertOperator.IsEqualTo;
            }
        }

        /// <summary>
        /// Rebuilds the account area for a template. A header row holds the instructions and the
        /// All/None toggle, with a fixed-height list below it. Each account of a type the template
        /// enables is added unchecked. The chooseAccountAdapter field ends up pointing at the new
        /// list's adapter.
        /// </summary>
        public void AddChooseAccountList(eAlertTemplate template)
        {
            var accountsChooseListView = new TouchyListView(Activity)
            {
                Id = View.GenerateViewId()
            };

            var selectAllRowLayout = new LinearLayout(Activity)
            {
                Id = View.GenerateViewId()
            };
            selectAllRowLayout.Orientation = Orientation.Horizontal;
            // The text gets weight 6 and the button weight 2 out of this sum of 8, so with zero
            // widths they split the row 75% to 25%.
            selectAllRowLayout.WeightSum = 8;

            var headerText = new TextView(Activity);
            headerText.TextSize = 12;
            headerText.Text = "Select accounts you wish to receive eAlerts for by clicking the checkboxes next to your chosen accounts.";
            headerText.SetTextColor(Colors.AccountCellTextColor);

            layoutParams = new LinearLayout.LayoutParams((int)(0f * density), ViewGroup.LayoutParams.WrapContent);
            layoutParams.Gravity = GravityFlags.CenterVertical;
            layoutParams.Weight = 6;
            layoutParams.SetMargins((int)(0f * density), 0, (int)(5f * density), (int)(0f * density));

            selectAllRowLayout.AddView(headerText, layoutParams);

            // Accounts are appended by type in a fixed order: checking, savings, loan, IRA, then
            // line of credit. Each type is fetched with its own GetViewAccounts call.
            List<Account> accounts = new List<Account>();
            if (template.Checking)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.Checking).ToList());
            }

            if (template.Savings)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.Savings).ToList());
            }

            if (template.Loan)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.Loan).ToList());
            }

            if (template.IraCD)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.IRA).ToList());
            }

            if (template.ReadyReserve)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.LineOfCredit).ToList());
            }

            List<eAlertsChooseAccount> eAlertAccounts = new List<eAlertsChooseAccount>();
            foreach (var account in accounts)
            {
                var eAlertAccount = new eAlertsChooseAccount();
                eAlertAccount.Selected = false;
                eAlertAccount.Account = account;
                eAlertAccounts.Add(eAlertAccount);
            }

            var selectAllButton = new Button(Activity);
            selectAllButton.SetAllCaps(false);
            selectAllButton.TextSize = 15;
            selectAllButton.Text = "All";
            selectAllButton.Gravity = GravityFlags.Center;
            selectAllButton.SetTextColor(Color.White);
            selectAllButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            // Captured by the click handler, so each list built by this method has its own toggle
            // starting at "All". Pressing once selects everything, and pressing again clears it.
            bool state = false;
            selectAllButton.Click += (a, c) =>
            {
                state = !state;
                // Sets the flag on every item of the list's current adapter. A new adapter over
                // eAlertAccounts is then assigned so the list redraws with the new check states.
                foreach (var item in ((eAlertsChooseAccountAdapter)accountsChooseListView.Adapter).items)
                {
                    item.Selected = state;
                }
                chooseAccountAdapter = new eAlertsChooseAccountAdapter(Activity, eAlertAccounts, false);
                accountsChooseListView.Adapter = chooseAccountAdapter;
                chooseAccountAdapter.NotifyDataSetChanged();
                if (state)
                {
                    selectAllButton.Text = "None";
                    selectAllButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
                    selectAllButton.SetBackgroundColor(Color.White);
                }
                else
                {
                    selectAllButton.Text = "All";
                    selectAllButton.SetTextColor(Color.White);
                    selectAllButton.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
                }
            };
            layoutParams = new LinearLayout.LayoutParams((int)(0f * density), (int)(40f * density));
            layoutParams.Weight = 2;

            selectAllRowLayout.AddView(selectAllButton, layoutParams);
            // Clears any rows left by a previously opened template, since going back to the list
            // and picking another template runs this method again.
            rl_eAlertCreateAccounts.RemoveAllViews();

            rl_layoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);
            rl_layoutParams.SetMargins(
                (int)(5f * density),
                0,
                (int)(5f * density),
                (int)(5f * density));
            // The header row is pinned to the top so the list below can be placed under it by Id,
            // which is why both views get generated Ids.
            rl_layoutParams.AddRule(LayoutRules.AlignParentTop);

            rl_eAlertCreateAccounts.AddView(selectAllRowLayout, rl_layoutParams);

            rl_layoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                (int)(300 * density));
            rl_layoutParams.SetMargins(
                (int)(5f * density),
                0,
                (int)(5f * density),
                (int)(0f * density));
            // Below needs selectAllRowLayout.Id to be set, which the generated Id above supplies.
            rl_layoutParams.AddRule(LayoutRules.Below, selectAllRowLayout.Id);
            rl_eAlertCreateAccounts.AddView(accountsChooseListView, rl_layoutParams);

            chooseAccountAdapter = new eAlertsChooseAccountAdapter(Activity, eAlertAccounts, false);
            accountsChooseListView.Adapter = chooseAccountAdapter;
            chooseAccountAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Edit-mode version of AddChooseAccountList. Its header row has only the instruction text,
        /// with no All/None button. An account is pre-checked when its Number and Type match the
        /// trigger's first selected account, so SelectedAccounts must contain at least one entry.
        /// The adapter is built with true instead of false.
        /// </summary>
        public void AddChooseSingleAccountList(eAlertTemplate template)
        {
            var accountsChooseListView = new TouchyListView(Activity)
            {
                Id = View.GenerateViewId()
            };

            var selectAllRowLayout = new LinearLayout(Activity)
            {
                Id = View.GenerateViewId()
            };
            selectAllRowLayout.Orientation = Orientation.Horizontal;
            selectAllRowLayout.WeightSum = 8;

            var headerText = new TextView(Activity);
            headerText.TextSize = 12;
            headerText.Text = "Select single account you wish to edit eAlert for by clicking the checkbox next to your chosen account.";
            headerText.SetTextColor(Colors.TextOnBackgroundColor);

            layoutParams = new LinearLayout.LayoutParams((int)(0f * density), ViewGroup.LayoutParams.WrapContent);
            layoutParams.Gravity = GravityFlags.CenterVertical;
            layoutParams.Weight = 6;
            layoutParams.SetMargins((int)(0f * density), 0, (int)(5f * density), (int)(0f * density));

            selectAllRowLayout.AddView(headerText, layoutParams);

            List<Account> accounts = new List<Account>();
            if (template.Checking)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.Checking).ToList());
            }

            if (template.Savings)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.Savings).ToList());
            }

            if (template.Loan)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.Loan).ToList());
            }

            if (template.IraCD)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.IRA).ToList());
            }

            if (template.ReadyReserve)
            {
                accounts.AddRange(AccountManager.GetViewAccounts(false).Where(a => a.Type == AcctType.LineOfCredit).ToList());
            }

            List<eAlertsChooseAccount> eAlertAccounts = new List<eAlertsChooseAccount>();
            foreach (var account in accounts)
            {
                var eAlertAccount = new eAlertsChooseAccount();
                eAlertAccount.Selected = false;
                // Both Number and Type are compared, so two accounts that share a number but
                // differ in type are not both checked.
                if (account.Number == selectedeAlertTrigger.SelectedAccounts[0].Number &&
                    account.Type == selectedeAlertTrigger.SelectedAccounts[0].Type)
                {
                    eAlertAccount.Selected = true;
                }
                eAlertAccount.Account = account;
                eAlertAccounts.Add(eAlertAccount);
            }

            rl_layoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                ViewGroup.LayoutParams.WrapContent);
            rl_layoutParams.SetMargins(
                (int)(5f * density),
                0,
                (int)(5f * density),
                (int)(5f * density));
            rl_layoutParams.AddRule(LayoutRules.AlignParentTop);

            rl_eAlertCreateAccounts.AddView(selectAllRowLayout, rl_layoutParams);

            rl_layoutParams = new RelativeLayout.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                (int)(300 * density));
            rl_layoutParams.SetMargins(
                (int)(5f * density),
                0,
                (int)(5f * density),
                (int)(0f * density));
            rl_layoutParams.AddRule(LayoutRules.Below, selectAllRowLayout.Id);
            rl_eAlertCreateAccounts.AddView(accountsChooseListView, rl_layoutParams);

            // Replaces the chooseAccountAdapter field, so ValidateFields reads its selections from
            // this list.
            chooseAccountAdapter = new eAlertsChooseAccountAdapter(Activity, eAlertAccounts, true);
            accountsChooseListView.Adapter = chooseAccountAdapter;
            chooseAccountAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Copies every control into a new trigger, then checks the rules in order: at least one
        /// account, a first amount if shown, a second amount for "Is between", a check number if
        /// shown, an email or mobile entry, and then the format of each. It shows a toast and
        /// returns null at the first failure. Hidden fields are still copied, with unparsable text
        /// becoming 0.
        /// </summary>
        public eAlertTrigger ValidateFields()
        {
            var trigger = new eAlertTrigger();
            if (selectedeAlertTrigger == null)
            {
                trigger.Template = selectedTemplate;
            }
            else 
            {
                trigger.Template = selectedeAlertTrigger.Template;
            }
            trigger.SelectedAccounts = new List<Account>();

            // Only the adapter built last counts, so the saved accounts are exactly the rows
            // checked in the list currently on screen.
            foreach (var item in chooseAccountAdapter.items.Where(a => a.Selected))
            {
                trigger.SelectedAccounts.Add(item.Account);
            }

            trigger.AutoDelete = oneTimeCheckBox.Checked;

            double amount = 0;
            // Strips "$" and "," so the currency text written by AmountEditorAction or
            // LoadeAlertTrigger parses; "$1,234.50" becomes 1234.5.
            bool validAmount = double.TryParse(amountEditText1.Text.Replace("$", "").Replace(",", ""), out amount);
            trigger.Amount = amount;

            double amount2 = 0;
            bool validAmount2 = double.TryParse(amountEditText2.Text.Replace("$", "").Replace(",", ""), out amount2);
            trigger.Amount2 = amount2;

            // The operator comes from the button text through StringToOperator rather than from
            // separate state.
            trigger.Operator = StringToOperator(amountOperatorButton.Text);

            int checkNumber = 0;
            bool validCheckNumber = int.TryParse(checkNumberEditText.Text, out checkNumber);
            trigger.CheckNumber = checkNumber;

            trigger.Note = noteEditText.Text;
            trigger.Email = emailEditText.Text;
            trigger.MobileEmail = mobileAddressesEditText.Text;

            if (trigger.SelectedAccounts.Count == 0)
            {
                Toast.MakeText(Activity, "You must select at least one account.", ToastLength.Long).Show();
                return null;
            }
            if (trigger.Template.ShowAmount)
            {
                if (!validAmount)
                {
                    Toast.MakeText(Activity, "You must enter a valid amount.", ToastLength.Long).Show();
                    return null;
                }
            }
            if (trigger.Template.ShowAmount && trigger.Operator == eAlertOperator.IsBetween)
            {
                if (!validAmount2)
                {
                    Toast.MakeText(Activity, "You must enter a valid second amount.", ToastLength.Long).Show();
                    return null;
                }
            }

            if (trigger.Template.ShowCheckNumber)
            {
                if (!validCheckNumber)
                {
                    Toast.MakeText(Activity, "You must enter a valid check number.", ToastLength.Long).Show();
                    return null;
                }
                // Rejects 0 and anything over nine digits; "1234567890" parses as an int but has
                // ten digits and is rejected here.
                if (trigger.CheckNumber == 0 || trigger.CheckNumber.ToString().Length > 9)
                {
                    Toast.MakeText(Activity, "Check number must be between 1 and 9 digits.", ToastLength.Long).Show();
                    return null;
                }
            }
            // At least one destination is required; either one alone is enough.
            if (string.IsNullOrWhiteSpace(trigger.Email) && string.IsNullOrWhiteSpace(trigger.MobileEmail))
            {
                Toast.MakeText(Activity, "You must enter a valid email or mobile email.", ToastLength.Long).Show();
                return null;
            }
            var regexString = string.Format(@"^({0})({1}\s?({0}))*$", Settings.Instance.EmailRegEx.Trim('^', '$'), ";");
            var emailAddressRegex = new System.Text.RegularExpressions.Regex(regexString);
            // Matched case-insensitively. A blank Email is allowed here because the earlier check
            // already required a mobile entry in that case.
            var emailMatch = System.Text.RegularExpressions.Regex.Match(trigger.Email, regexString,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!string.IsNullOrWhiteSpace(trigger.Email) && !emailMatch.Success)
            {
                Toast.MakeText(Activity, "You must enter a valid email.", ToastLength.Long).Show();
                return null;
            }
            emailMatch = System.Text.RegularExpressions.Regex.Match(trigger.MobileEmail, regexString,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // A mobile entry that fails the pattern is rejected only when no text number is
            // configured. With one configured, the field may hold entries that are not email
            // addresses.
            if (!string.IsNullOrWhiteSpace(trigger.MobileEmail) && !emailMatch.Success)
            {
                if (string.IsNullOrWhiteSpace(TransactionManager.SessionData.TwilioTextNumber))
                {
                    Toast.MakeText(Activity, "You must enter a valid mobile email.", ToastLength.Long).Show();
                    return null;
                }
            }
            return trigger;
        }

        /// <summary>
        /// Saves only if validation returns a trigger, and shows the progress bar during the
        /// background call. On success it refreshes the caller and leaves; on failure it shows a
        /// toast and keeps the form open.
        /// </summary>
        public async void SaveeAlert()
        {
            var alert = ValidateFields();
            if (alert == null) return;
            // In edit mode the existing ID is copied onto the new trigger so the save refers to
            // the alert being edited. In create mode the ID keeps its default.
            if (selectedeAlertTrigger != null) { 
                alert.ID = selectedeAlertTrigger.ID;
            }
            progressBar.Visibility = ViewStates.Visible;
            var success = await Task.Run(() => TransactionManager.SaveeAlert(alert));
            progressBar.Visibility = ViewStates.Gone;
            if (success)
            {
                RefresheAlerts();
                GoBack();
                
            }
            else
            {
                Toast.MakeText(Activity, "Failed to save eAlert, please try again.", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Overlays the picker as a child fragment inside mainView and pushes a back action that
        /// closes it. HideMobileAddresses pops the last back action, so each show must be matched
        /// by exactly one hide.
        /// </summary>
        public void ShowMobileAddresses()
        {
            mobileAddressesFragment = new MobileAddressesFragment();
            mobileAddressesFragment.GoBack = HideMobileAddresses;
            mobileAddressesFragment.SetMobileAddresses = SetMobileAddresses;
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(() => { HideMobileAddresses(); });
            transaction.Add(mainView.Id, mobileAddressesFragment, "mobileAddressesFragment");
            // CommitNow applies the transaction at once, so the picker is attached by the time
            // this method returns.
            transaction.CommitNow();
        }

        /// <summary>
        /// Reverses the visibility changes made by LoadeAlertTemplate and resets the header title.
        /// Form fields and selectedTemplate are left as they are until the next template is loaded.
        /// </summary>
        public void GoBackToTemplateList()
        {
            saveButton.Visibility = ViewStates.Gone;
            listView.Visibility = ViewStates.Visible;
            scrollView.Visibility = ViewStates.Gone;
            headerTextView.Text = "New eAlert";
        }

        /// <summary>
        /// Must be called before the fragment's view is created, because OnCreateView checks
        /// selectedeAlertTrigger only once.
        /// </summary>
        public void EditeAlertTrigger(eAlertTrigger trigger)
        {
            selectedeAlertTrigger = trigger;
        }

        /// <summary>
        /// Appends the picked addresses to the field, joined by ';', and then closes the picker. An
        /// empty pick clears the field. For existing "a@x" and picks ["b@y","c@z"], the text
        /// becomes "a@x;", then "a@x;b@y;c@z;", and finally "a@x;b@y;c@z" after TrimEnd.
        /// </summary>
        public void SetMobileAddresses(List<string> mobileAddresses)
        {
            if (mobileAddresses.Count == 0)
            {
                mobileAddressesEditText.Text = "";
            }
            if (!string.IsNullOrWhiteSpace(mobileAddressesEditText.Text))
            {
                // Adds a separator after existing text so the first appended address does not run
                // into it.
                mobileAddressesEditText.Text = mobileAddressesEditText.Text + ";";
            }
            foreach (var address in mobileAddresses)
            {
                mobileAddressesEditText.Text = mobileAddressesEditText.Text + address + ";";
            }
            mobileAddressesEditText.Text = mobileAddressesEditText.Text.TrimEnd(';');
            HideMobileAddresses();
        }

        /// <summary>
        /// Removes the picker and pops the most recent activity back action, which
        /// ShowMobileAddresses pushed. It is reached both through the picker's GoBack and through
        /// the activity's back handling.
        /// </summary>
        public void HideMobileAddresses()
        {
            if(mobileAddressesFragment != null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(mobileAddressesFragment);
                transaction.CommitNow();
            }
        }
    }
}
