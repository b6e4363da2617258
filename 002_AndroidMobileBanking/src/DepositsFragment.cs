/*
 * Runs the mobile check deposit screen: the user picks a checking or savings account, enters an
 * amount and an optional memo, photographs the front and back of a check, and submits. Each photo
 * is turned into a small on-screen thumbnail, then recompressed, stored in DepositManager and
 * uploaded in the background before the deposit is allowed. DepositButtonClick copies the form
 * into DepositManager, validates it in a fixed order and starts VerifyCheck on a worker thread.
 * VerificationComplete is the callback from that check: it finalizes the deposit and maps the
 * finalize status to a dialog or the success overlay. Overlays (help, account chooser, agreement,
 * success, camera) are child fragments added over the main view, and each one registers a handler
 * on the activity's BackActions list. ResetDeposit clears the form and DepositManager and reruns
 * the SendMitekInfo handshake, so it runs at startup and after every finished attempt.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using Android.Text;
using Android.Content;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Provider;
using DataAccess;
using DataAccess.Logging;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Camera2Basic;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Screen state lives in two places: these view and value properties, and the static
    /// DataAccess.DepositManager, which the image, upload, validation and finalize steps all read
    /// and write.
    /// </summary>
    public class DepositsFragment : Fragment
    {
        /// <summary>
        /// Root inflated view; its Id is the container every overlay fragment is added to.
        /// </summary>
        View mainView { get; set; }
        ProgressBar progressBar { get; set; }

        TextView toAccountTextView { get; set; }
        EditText amountEditText { get; set; }
        EditText descriptionEditText { get; set; }

        ImageView frontCheckImageView { get; set; }
        TextView frontValueTextView { get; set; }
        ImageView backCheckImageView { get; set; }
        TextView backValueTextView { get; set; }

        TextView pendingDepositsTextView { get; set; }
        ListView listView { get; set; }
        /// <summary>
        /// Rebuilt on every LoadPendingDeposits call rather than refreshed in place.
        /// </summary>
        PendingDepositsAdapter adapter { get; set; }

        private DepositsHelpFragment helpFragment;
        private ChooseAccountFragment chooseAccountFragment;
        private DepositsSuccessFragment successFragment;
        private AgreementFragment agreementFragment;
        /// <summary>
        /// Each overlay fragment is created on first use and reused afterwards, so values set on it
        /// in a Show method replace those from the previous showing.
        /// </summary>
        private Camera2BasicFragment camera2BasicFragment;

        /// <summary>
        /// The account chosen in the chooser; null until one is picked and after ResetDeposit.
        /// </summary>
        Account toAccount { get; set; }
        /// <summary>
        /// Amount in dollars as last parsed from the amount field; DepositButtonClick converts it
        /// to cents for DepositManager.
        /// </summary>
        double amount { get; set; }
        string description { get; set; }

        /// <summary>
        /// The values double as camera request codes for StartActivityForResult and as selectors in
        /// GetScaledImage for which thumbnail view to fill.
        /// </summary>
        enum ViewType
        {
            CHECK_FRONT_VIEW    = 2,
            CHECK_BACK_VIEW     = 3
        }

        /// <summary>
        /// Gate for SendMitekInfo: set true by ResetDeposit and after a failed handshake, cleared
        /// when a handshake starts, so repeated calls do not repeat the network calls while one is
        /// in progress.
        /// </summary>
        bool needSendInfo { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Wires every control, then sets the initial state with ResetDeposit, the help check and
        /// the agreement check, and finally loads pending deposits. The handlers registered here
        /// all call back into the methods below.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With AdjustNothing the window neither resizes nor pans when the keyboard opens, so
            // the layout stays fixed.
            Activity.Window.SetSoftInputMode(SoftInput.AdjustNothing);

            View view = inflater.Inflate(Resource.Layout.deposits_layout, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            RelativeLayout fdicHeaderWithoutMenu = view.FindViewById<RelativeLayout>(Resource.Id.fdicHeaderWithoutMenu);
            RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.header);

            // Header colors come from the string settings and are parsed per use; the same pair is
            // reused on the deposit button below.
            header.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());

            TextView title = view.FindViewById<TextView>(Resource.Id.title);
            title.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());

            ImageButton menu = view.FindViewById<ImageButton>(Resource.Id.menu);
            // Both text fields lose the keyboard before the menu opens; the same two-field hide
            // appears before the chooser and before a deposit.
            menu.Click += delegate 
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
                imm.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);

                ((LoggedInActivity)Activity).ShowMenu();
            };

            // HeaderIconsLight is stored as a string, so bool.Parse throws unless it reads "true"
            // or "false" in any letter case; false swaps in the black menu icon.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                menu.SetImageResource(Resource.Drawable.ic_menu_34dp_black);
            }
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            Button chooseAccountButton = view.FindViewById<Button>(Resource.Id.chooseAccountButton);
            // Opens the account chooser overlay after dismissing the keyboard.
            chooseAccountButton.Click += delegate 
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
                imm.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);

                 ShowChooseAccount();
            };
            toAccountTextView = view.FindViewById<TextView>(Resource.Id.toAccountTextView);
            amountEditText = view.FindViewById<EditText>(Resource.Id.amountEditText);
            // On focus the "$" added by currency formatting is stripped, so the user edits the
            // plain number, and the keyboard is forced open.
            amountEditText.FocusChange += (sender, e) =>
            {
                if(e.HasFocus)
                {
                    amountEditText.Text = amountEditText.Text.Replace("$", "");

                    InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                    imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                }
            };
            // Pressing Done or Next parses the typed value and shows it back as currency; on a
            // parse failure the field is left as typed and amount keeps its previous value.
            amountEditText.EditorAction += (sender, e) =>
            {
                if(e.ActionId == Android.Views.InputMethods.ImeAction.Done || e.ActionId == ImeAction.Next)
                {
                    double dAmount = 0;

                    // NumberStyles.Number with the invariant culture accepts digits, one "."
                    // decimal point, "," group separators, a sign and surrounding spaces;
                    // "1,250.50" parses to 1250.5.
                    bool success = double.TryParse(amountEditText.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out dAmount);

                    if(success)
                    {
                        amount = dAmount;
                        // Format "C" adds the currency symbol of the current culture, which is why
                        // the focus handler and DepositButtonClick strip "$" before parsing.
                        amountEditText.Text = dAmount.ToString("C");
                    }
                    else
                    {
                        Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
                    }
                }
            };
            // Keeps the amount to at most one decimal point and two decimals. Setting Text inside
            // the handler fires it again, and the second pass finds nothing left to trim.
            amountEditText.AfterTextChanged += (a, c) => 
            {
                char decimalSeparator = '.';

                // A second "." makes the first and last index differ, and the last character is
                // dropped: typing "1.2." at the end leaves "1.2".
                if(!(amountEditText.Text.IndexOf(decimalSeparator) == amountEditText.Text.LastIndexOf(decimalSeparator)))
                {
                    amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.Length - 1);
                    amountEditText.SetSelection(amountEditText.Text.Length);
                }

                // Cuts anything past two decimals: in "12.345" the point is at index 2, the length
                // 6 exceeds 5, so the text becomes "12.34"; the cursor is moved back to the end
                // after each trim.
                if(amountEditText.Text.Contains(decimalSeparator) && amountEditText.Text.Length > amountEditText.Text.IndexOf(decimalSeparator) + 3)
                {
                    amountEditText.Text = amountEditText.Text.Substring(0, amountEditText.Text.IndexOf(decimalSeparator) + 3);
                    amountEditText.SetSelection(amountEditText.Text.Length);
                }
            };

            frontValueTextView = view.FindViewById<TextView>(Resource.Id.frontValueTextView);
            frontCheckImageView = view.FindViewById<ImageView>(Resource.Id.frontCheckImageView);
            Button frontTakePix = view.FindViewById<Button>(Resource.Id.frontTakePix);
            // Front capture path using the media plugin instead of CameraActivity2: initialize,
            // check for a camera, take a rear-camera photo, then hand the bytes to SetImages.
            frontTakePix.Click += async delegate 
            {
                // Initialize has to finish before the availability flags and TakePhotoAsync are
                // used.
                await CrossMedia.Current.Initialize();
                
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    Toast.MakeText(Activity, "No Camera", ToastLength.Long).Show();
                    return;
                }

                // MaxWidthHeight asks for the largest size the plugin supports; SetImages scales
                // the result down to a 1920-pixel long side afterwards.
                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight
                });

                // A null file means no photo came back, and the current image is left unchanged.
                if (file == null)
                    return;

                // The photo stream is read fully into memory because SetImages decodes it several
                // times from a byte array.
                byte[] fileBytes = ReadFully(file.GetStream());
                SetImages(fileBytes, DeviceBanking.DTO.ImageSide.CheckFront  );
            };

            backValueTextView = view.FindViewById<TextView>(Resource.Id.backValueTextView);
            backCheckImageView = view.FindViewById<ImageView>(Resource.Id.backCheckImageView);
            Button backTakePix = view.FindViewById<Button>(Resource.Id.backTakePix);
            // Same flow as the front button, with the result stored as the back image.
            backTakePix.Click += async delegate 
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    Toast.MakeText(Activity, "No Camera", ToastLength.Long).Show();
                    return;
                }

                var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight
                });

                if (file == null)
                    return;

                byte[] fileBytes = ReadFully(file.GetStream());
                SetImages(fileBytes, DeviceBanking.DTO.ImageSide.CheckBack);
            };

            descriptionEditText = view.FindViewById<EditText>(Resource.Id.descriptionEditText);
            // Caps the memo at 27 characters by cutting the text whenever it grows past that
            // length.
            descriptionEditText.TextChanged += (a, c) => 
            {
                if(descriptionEditText.Text.Length > 27)
                {
                    descriptionEditText.Text = descriptionEditText.Text.Substring(0, 27);
                }
            };

            Button depositButton = view.FindViewById<Button>(Resource.Id.depositButton);
            depositButton.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());
            depositButton.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());
            // Dismisses the keyboard and runs the full submit flow in DepositButtonClick.
            depositButton.Click += delegate 
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
                imm.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);

                DepositButtonClick();
            };

            pendingDepositsTextView = view.FindViewById<TextView>(Resource.Id.pendingDepositsTextView);
            pendingDepositsTextView.SetTextColor(Colors.AccountCellTextColor);

            listView = view.FindViewById<ListView>(Resource.Id.listView);

            //---We're ready... Set up the initial state now---
            ResetDeposit();
            // Passing false shows help only when the stored settings call for it; the help button
            // passes true to force it.
            ShowHelp(false);

            // Can put a blocking dialog or the agreement overlay over the form right after setup.
            CheckIfNeedShowAgreement();

            Button helpButton = view.FindViewById<Button>(Resource.Id.helpButton);
            helpButton.SetTextColor(Colors.AccountCellTextColor);
            helpButton.Click += delegate 
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);

                ShowHelp(true);
            };

            TextView toLabel = view.FindViewById<TextView>(Resource.Id.toLabel);
            toLabel.SetTextColor(Colors.AccountCellTextColor);

            toAccountTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

            TextView amountLabel = view.FindViewById<TextView>(Resource.Id.amountLabel);
            amountLabel.SetTextColor(Colors.AccountCellTextColor);
            TextView amountLimitTextView = view.FindViewById<TextView>(Resource.Id.amountLimitTextView);
            amountLimitTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            // DepositLimit from the session is shown in the current culture's currency format,
            // e.g. "Limit: $2,500.00" under en-US.
            amountLimitTextView.Text = "Limit: " + DataAccess.TransactionManager.SessionData.DepositLimit.ToString("C");

            // The limit line is hidden when the ShowMobileDepositLimitInApp setting parses to
            // false.
            if(!bool.Parse(Settings.Instance.ShowMobileDepositLimitInApp))
            {
                amountLimitTextView.Visibility = ViewStates.Gone;
            }

            // When the FDICImageLocation setting is "top" (any case) the header icon setting picks
            // the image variant; otherwise dark mode does.
            AndroidMobileBanking.AddFDICImage(Activity, fdicHeaderWithoutMenu, null, Settings.Instance.FDICImageLocation.ToLower() == "top" ? bool.Parse(Settings.Instance.HeaderIconsLight) : Colors.IsDarkMode);

            amountEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            TextView frontLabel = view.FindViewById<TextView>(Resource.Id.frontLabel);
            frontLabel.SetTextColor(Colors.AccountCellTextColor);
            frontValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            TextView backLabel = view.FindViewById<TextView>(Resource.Id.backLabel);
            backLabel.SetTextColor(Colors.AccountCellTextColor);
            backValueTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

            descriptionEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            // In dark mode the account container takes the cell color and the four dividers switch
            // to the dark line image.
            if (Colors.IsDarkMode)
            {
                view.FindViewById<RelativeLayout>(Resource.Id.yourAccountContainer).SetBackgroundColor(Colors.CellBackgroundColor);
                view.FindViewById<ImageView>(Resource.Id.yourAccountUnderline).SetImageResource(Resource.Drawable.line_divider_dark);
                view.FindViewById<ImageView>(Resource.Id.amountUnderline).SetImageResource(Resource.Drawable.line_divider_dark);
                view.FindViewById<ImageView>(Resource.Id.frontCheckUnderline).SetImageResource(Resource.Drawable.line_divider_dark);
                view.FindViewById<ImageView>(Resource.Id.backCheckUnderline).SetImageResource(Resource.Drawable.line_divider_dark);
            }

            // Called here and also from ResetDeposit earlier in this method; each call replaces
            // the list adapter.
            LoadPendingDeposits();

            return view;
        }

        //---Members---

        public async void LoadPendingDeposits()
        {
            // The fetch runs off the UI thread. The list and its header are hidden when the
            // result is empty and shown otherwise.
            List<PendingDepositListItem> pendingDeposits = await Task.Run(() => DataAccess.TransactionManager.GetPendingDeposits());

            // Activity is read after the await, so the list is built with whatever activity the
            // fragment is attached to at that point.
            adapter = new PendingDepositsAdapter(Activity, pendingDeposits);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            if(pendingDeposits.Count == 0)
            {
                pendingDepositsTextView.Visibility = ViewStates.Gone;
                listView.Visibility = ViewStates.Gone;
            }
            else
            {
                pendingDepositsTextView.Visibility = ViewStates.Visible;
                listView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Buffers the whole stream into a byte array and returns it; the caller's stream is not
        /// disposed here.
        /// </summary>
        public static byte[] ReadFully(System.IO.Stream input)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Clears the form, the fragment's values and DepositManager, reloads pending deposits, and
        /// reruns the handshake. Runs at startup, after a failed verification, after the cancel-all
        /// path and whenever the success overlay is dismissed.
        /// </summary>
        public void ResetDeposit()
        {
            LoadPendingDeposits();

            toAccountTextView.Text = "Select Account";
            amountEditText.Text = "";
            descriptionEditText.Text = "";

            frontCheckImageView.SetImageResource(Android.Resource.Color.Transparent);
            frontValueTextView.Visibility = ViewStates.Visible;
            backCheckImageView.SetImageResource(Android.Resource.Color.Transparent);
            backValueTextView.Visibility = ViewStates.Visible;

            toAccount = null;
            amount = 0;
            description = "";

            // Clearing DepositManager also drops the chosen account, the images and their upload
            // state that DepositButtonClick checks later.
            DataAccess.DepositManager.Reset();

            // Forces a new handshake even if one already succeeded for this session.
            needSendInfo = true;
            SendMitekInfo();
        }

        /// <summary>
        /// Starts CameraActivity2 for a result; the front or back request code comes back in
        /// OnActivityResult, which reads the captured JPEG from CameraActivity2.JpegData.
        /// </summary>
        public void TakePixClick(bool front)
        {
            try
            {
                Intent takePictureIntent = new Intent(Activity, typeof(CameraActivity2));

                if (front)
                    StartActivityForResult(takePictureIntent, (int)ViewType.CHECK_FRONT_VIEW);
                else
                    StartActivityForResult(takePictureIntent, (int)ViewType.CHECK_BACK_VIEW);
            }
            catch (Exception ex)
            {
                DataAccess.TransactionManager.LogError("Error starting camera activity: " + ex.Message);
                DataAccess.TransactionManager.LogException(ex);
            }
        }

        /// <summary>
        /// Three-step handshake, each step awaited on a worker thread with its result saved in
        /// DepositManager: fetch an image password, send user info, then send that password. It
        /// only runs when needSendInfo is set and the session is logged in.
        /// </summary>
        public async void SendMitekInfo()
        {
            if (needSendInfo && DataAccess.TransactionManager.LoggedIn)
            {
                // Cleared before the first await so a second call during the handshake returns at
                // once.
                needSendInfo = false;

                progressBar.Visibility = ViewStates.Visible;
                // This must finish before the third step, which sends DepositManager.ImagePassword
                // set here.
                await Task.Run(new Func<Guid>( () => 
                {
                    Guid result = DataAccess.TransactionManager.GetImagePassword();
                    DataAccess.DepositManager.ImagePassword = result;
                    return result; 
                }));
                // The string "theBank" is passed as-is to SendUserInfo.
                await Task.Run(new Func<bool>(() => 
                {
                    bool result = DataAccess.TransactionManager.SendUserInfo("theBank");
                    DataAccess.DepositManager.UserInfoSent = result;
                    return result; 
                }));
                await Task.Run(new Func<bool>(() => 
                {
                    bool result = DataAccess.TransactionManager.SendImagePassword(DataAccess.DepositManager.ImagePassword);
                    DataAccess.DepositManager.PasswordSent = result;
                    return result;
                }));
                Console.WriteLine ("DONE!");
                progressBar.Visibility = ViewStates.Gone;

                // Any failed step re-arms needSendInfo, shows a toast and leaves the screen for
                // the shortcuts menu, so a deposit cannot go ahead without a completed handshake.
                if (DataAccess.DepositManager.ImagePassword == new Guid() || !DataAccess.DepositManager.UserInfoSent || !DataAccess.DepositManager.PasswordSent)
                {
                    needSendInfo = true;
                    Toast.MakeText(Activity, "There was a problem communicating with the server.", ToastLength.Long).Show();
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                }
            }
        }

        /// <summary>
        /// Callback given to the chooser. Besides updating the label, it sets DepositManager's
        /// current account, which DepositButtonClick tests first.
        /// </summary>
        public void SelectAccount(Account acct)
        {
            toAccount = acct;
            toAccountTextView.Text = acct.Display;

            DataAccess.DepositManager.SetCurrentAccount(acct);
        }

        /// <summary>
        /// Shows the chooser overlay limited to Checking and Saving accounts, with the current
        /// choice marked. HideChooseAccount is pushed on BackActions before the fragment is added,
        /// so the back key closes it.
        /// </summary>
        public void ShowChooseAccount()
        {
            if(chooseAccountFragment == null)
                chooseAccountFragment = new ChooseAccountFragment();

            // Callbacks are reassigned on every showing because the fragment instance is reused.
            chooseAccountFragment.GoBack = HideChooseAccount;

            //---Only show deposit accounts---
            chooseAccountFragment.accounts = DataAccess.AccountManager.GetDPAccounts().FindAll(acct => acct.Type == AcctType.Checking || acct.Type == AcctType.Saving);
            chooseAccountFragment.selectedAccount = toAccount;
            chooseAccountFragment.SelectAccount = SelectAccount;

            FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

            //---Register back button handling before adding---
            ((LoggedInActivity)Activity).BackActions.Add(HideChooseAccount);

            // Overlays are added over the main view's container instead of replacing it, so the
            // form's contents stay in place underneath.
            ft.Add(mainView.Id, chooseAccountFragment, "chooseAccountFragment");
            ft.Commit();
        }

        /// <summary>
        /// Pops the last BackActions entry, which relies on the matching Show having pushed the
        /// most recent one, then removes the overlay. Nothing happens if the chooser was never
        /// created.
        /// </summary>
        public void HideChooseAccount()
        {
            if(chooseAccountFragment != null)
            {
                FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

                //---Remove the back action first---
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);

                ft.Remove(chooseAccountFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Same overlay and back-action pattern as the chooser, for Camera2BasicFragment.
        /// </summary>
        public void ShowCamera()
        {
            if (camera2BasicFragment == null)
                camera2BasicFragment = new Camera2BasicFragment();

            FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

            //---Register back button handling before adding---
            ((LoggedInActivity)Activity).BackActions.Add(HideCamera);

            ft.Add(mainView.Id, camera2BasicFragment, "camera2BasicFragment");
            ft.Commit();
        }

        /// <summary>
        /// Pops the top back action and removes the camera overlay, if it was ever created.
        /// </summary>
        public void HideCamera()
        {
            if (camera2BasicFragment != null)
            {
                FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

                //---Remove the back action first---
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);

                ft.Remove(camera2BasicFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Decides at startup whether to block the screen with a pending-enrollment dialog or show
        /// the deposit agreement; when both flags are false the form stays usable.
        /// </summary>
        public void CheckIfNeedShowAgreement()
        {
            // && binds tighter than ||, so this is true whenever DepositAgreementPending is set,
            // whatever the other flags; without pending it needs a non-null agreement, deposits
            // allowed, agreement accepted and auto-register off.
            bool needRegisterDeposit = DataAccess.AgreementsManager.DepositAgreement != null && DataAccess.TransactionManager.AllowDeposit && DataAccess.AgreementsManager.DepositAgreementAccepted && !DataAccess.AgreementsManager.AutoRegisterDeposit || DataAccess.AgreementsManager.DepositAgreementPending;
            // True only for an agreement that exists, deposits allowed, not pending, not enrolled,
            // not yet accepted and marked Delay.
            bool needAcceptAgreement = DataAccess.AgreementsManager.DepositAgreement != null && DataAccess.TransactionManager.AllowDeposit && !DataAccess.AgreementsManager.DepositAgreementPending && !DataAccess.AgreementsManager.DepositAgreement.Enrolled && !DataAccess.AgreementsManager.DepositAgreementAccepted && DataAccess.AgreementsManager.DepositAgreement.Delay;

            // The pending-enrollment dialog takes priority and cannot be cancelled; its only
            // button leaves for the shortcuts menu.
            if(needRegisterDeposit)
            {
                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                    .SetMessage("We are currently processing your enrollment request.  If you have any questions, please contact your bank representative.  Thank you for your patience.")
                    .SetPositiveButton("Ok", delegate 
                    {
                        ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                    })
                    .SetCancelable(false)
                    .Show();
            }
            else if(needAcceptAgreement)
            {
                ShowDepositAgreement();
            }
        }

        /// <summary>
        /// Adds the agreement overlay. Its back action navigates to the shortcuts menu instead of
        /// just closing the overlay.
        /// </summary>
        public void ShowDepositAgreement()
        {
            if(agreementFragment == null)
                agreementFragment = new AgreementFragment();

            // isDuringLogin is false because the agreement is shown from this screen, not from the
            // login flow.
            agreementFragment.isDuringLogin = false;

            FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

            //---Register back button handling before adding---
            ((LoggedInActivity)Activity).BackActions.Add(() => { ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts); });

            ft.Add(mainView.Id, agreementFragment, "agreementFragment");
            ft.Commit();
        }

        /// <summary>
        /// Removes the agreement overlay only; unlike the other Hide methods it leaves BackActions
        /// unchanged.
        /// </summary>
        public void HideDepositAgreement()
        {
            if(agreementFragment != null)
            {
                FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

                ft.Remove(agreementFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Fetches the help text in the background and shows the help overlay when the settings
        /// require it or Override is true. A changed help text from the server re-enables automatic
        /// display.
        /// </summary>
        public async void ShowHelp(bool Override)
        {
            progressBar.Visibility = ViewStates.Visible;

            string helpText = "";
            // The group id comes from a string resource and long.Parse throws if it is not
            // numeric.
            long groupId = long.Parse(Resources.GetString(Resource.String.GroupId));

            await Task.Run(() => helpText = DataAccess.TransactionManager.GetDepositHelpText(groupId));

            // An empty or null reply keeps the stored help text and flag as they were.
            if(!string.IsNullOrEmpty(helpText))
            {
                helpText = helpText.Replace("\r", "");
                // Carriage returns are removed before comparing, so a reply that differs from the
                // stored text only by "\r" does not count as new.
                if (helpText != Settings.Instance.DepositHelpText)
                {
                    Settings.Instance.DepositHelpText = helpText;
                    Settings.Instance.HideDepositHelp = "false";
                }
            }

            progressBar.Visibility = ViewStates.Gone;

            // Shown when HideDepositHelp is "false", or when the session's HideMobileDepositSwitch
            // is set, or when forced by the help button.
            if ((bool.Parse(Settings.Instance.HideDepositHelp) == false || DataAccess.TransactionManager.SessionData.HideMobileDepositSwitch) || Override)
            {
                if (helpFragment == null)
                    helpFragment = new DepositsHelpFragment();

                helpFragment.GoBack = HideHelp;

                FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

                //---Register back button handling before adding---
                ((LoggedInActivity)Activity).BackActions.Add(HideHelp);

                ft.Add(mainView.Id, helpFragment, "helpFragment");
                ft.Commit();
            }
        }

        public void HideHelp()
        {
            if(helpFragment != null)
            {
                FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

                //---Remove the back action first---
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);

                ft.Remove(helpFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Shows the success overlay with the chosen account, amount and message, registers
        /// HideSuccess for the back key and vibrates for 150 ms.
        /// </summary>
        public void ShowSuccess(string message)
        {
            if(successFragment == null)
                successFragment = new DepositsSuccessFragment();

            successFragment.GoBack = HideSuccess;

            // The account and amount are copied before ResetDeposit clears them, which happens
            // when the overlay is dismissed.
            successFragment.toAccount = toAccount;
            successFragment.amount = amount;

            successFragment.message = message;

            FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

            //---Register back button handling before adding---
            ((LoggedInActivity)Activity).BackActions.Add(HideSuccess);

            ft.Add(mainView.Id, successFragment, "successFragment");
            ft.Commit();

            Vibrator v = (Vibrator)Activity.GetSystemService(Context.VibratorService);
            v.Vibrate(150);
        }

        /// <summary>
        /// Resets the form first, then pops the back action and removes the overlay, so the user
        /// returns to an empty form.
        /// </summary>
        public void HideSuccess()
        {
            ResetDeposit();

            if(successFragment != null)
            {
                FragmentTransaction ft = ChildFragmentManager.BeginTransaction();

                //---Remove the back action first---
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);

                ft.Remove(successFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Validates and submits the deposit. The progress dialog shown first is hidden by each
        /// failing branch; on the last branch it stays up until VerificationComplete hides it.
        /// </summary>
        public void DepositButtonClick()
        {
            ((LoggedInActivity)Activity).ShowProgressDialog("Depositing...");

            // "$0.00" and an empty field skip parsing, and the amount from an earlier Done/Next
            // parse is used as it stands.
            if (amountEditText.Text != "$0.00" && amountEditText.Text != "")
            {
                // Removes the "$" that currency formatting added, so the invariant parse can
                // succeed.
                amountEditText.Text = amountEditText.Text.Replace("$", "");

                double dAmount = 0;

                // When parsing fails, amount is cleared, so the validation chain below rejects
                // the deposit instead of using an older figure.
                amount = 0;
                bool success = double.TryParse(amountEditText.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out dAmount);

                if(success)
                {
                    amount = dAmount;
                    // On success the field is reformatted as currency, matching the EditorAction
                    // handler.
                    amountEditText.Text = dAmount.ToString("C");
                }
                else
                {
                    Toast.MakeText(Activity, "The amount entered is invalid. Please enter a valid amount.", ToastLength.Long).Show();
                }
            }

            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(amountEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(descriptionEditText.WindowToken, 0);

            // Dollars become whole cents: 12.34 becomes 1234; the cast to long drops any fraction
            // left after multiplying by 100.
            decimal decimalAmount = (decimal)amount * 100;
            long amountLong = (long) decimalAmount;
            DataAccess.DepositManager.Amount = amountLong;

            // An empty memo is sent as "Mobile Deposit".
            if (descriptionEditText.Text == "")
            {
                DataAccess.DepositManager.Memo = "Mobile Deposit";
            }
            else
            {
                DataAccess.DepositManager.Memo = descriptionEditText.Text;     
            }

            // Checks run in this order: account, amount, end of day, then front and back upload;
            // the first failure shows its toast and stops the submit.
            if (DataAccess.DepositManager.CurrentAccount == null)
            {
                ((LoggedInActivity)Activity).HideProgressDialog();

                Toast.MakeText(Activity, "Please enter a valid account.", ToastLength.Long).Show();
            }
            else if (DataAccess.DepositManager.Amount <= 0 || DataAccess.DepositManager.Amount == null)
            {
                ((LoggedInActivity)Activity).HideProgressDialog();

                Toast.MakeText(Activity, "Please enter a valid amount.", ToastLength.Long).Show();
            }
            else if(DataAccess.TransactionManager.IsEOD())
            {
                ((LoggedInActivity)Activity).HideProgressDialog();

                Toast.MakeText(Activity, "End of Day: " + Settings.Instance.EodProcessingMessage, ToastLength.Long).Show();
            }
            else if(!DataAccess.DepositManager.FrontImageComplete)
            {
                ((LoggedInActivity)Activity).HideProgressDialog();

                Toast.MakeText(Activity, "Front Image: Your image is still uploading. Please try again in a few seconds.", ToastLength.Long).Show();
            }
            else if(!DataAccess.DepositManager.BackImageComplete)
            {
                ((LoggedInActivity)Activity).HideProgressDialog();

                Toast.MakeText(Activity, "Back Image: Your image is still uploading. Please try again in a few seconds.", ToastLength.Long).Show();
            }
            else
            {
                // Verification runs on a worker thread and reports through VerificationComplete;
                // the task itself is not awaited.
                Task.Run(() => DataAccess.DepositManager.VerifyCheck(VerificationComplete));
            }
        }

        /// <summary>
        /// Receives the verification result, finalizes when verification finished, and chooses a
        /// dialog or the success overlay from the outcome. Hides the progress dialog in every
        /// branch.
        /// </summary>
        public void VerificationComplete(bool finished)
        {
            // Called from the worker thread started in DepositButtonClick, so all dialog and view
            // work is posted to the UI thread.
            Activity.RunOnUiThread(() =>
            {
                bool cancelAll = false;

                // FinalizeDeposits runs only after a finished verification; its return value
                // selects the cancel-all branch below.
                if (finished)
                {
                    cancelAll = DataAccess.DepositManager.FinalizeDeposits();
                }

                if (!finished)
                {
                    // An unfinished verification with an image still uploading only asks the user
                    // to retry and keeps the form as it is.
                    if(!DataAccess.DepositManager.FrontImageComplete || !DataAccess.DepositManager.BackImageComplete)
                    {
                        
                        ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                            .SetTitle("One Moment")
                            .SetMessage("Your images are still uploading. Please try again in a few seconds.")
                            .SetPositiveButton("Ok", delegate
                            {
                            })
                            .Show();
                    }
                    else
                    {
                        // With an error message present, the attempt counts as a failure and the
                        // form is reset after the dialog; with no message a generic connection
                        // error is shown and the form is kept.
                        if(DataAccess.DepositManager.Errors.Values.FirstOrDefault() != null)
                        {
                            // FailedCount accumulates across attempts in DepositManager and is set
                            // back to zero once the threshold is reached.
                            DataAccess.DepositManager.FailedCount = DataAccess.DepositManager.FailedCount + 1;

                            // The comparison is by string, so it fires only on an exact match:
                            // with the setting "3", the third failure triggers it and the count
                            // returns to 0.
                            if (DataAccess.DepositManager.FailedCount.ToString() == Settings.Instance.MobileDepositFailureThreshold)
                            {
                                Encryptor encryptor = new Encryptor();

                                // The concatenated log files are encrypted and sent with the
                                // cached front image in one secure message; a second message
                                // carries the cached back image.
                                string frontImage = encryptor.EncryptString(DataAccess.TransactionManager.DataLogger.ReadAllLogFiles());

                                Task.Run(() => DataAccess.TransactionManager.SendSecureMessage(
                                       "Mobile Deposit Error - Android Phone - OS " + Build.VERSION.Release + " - " + Resources.GetString(Resource.String.AppName) + " - Front Image"
                                       , frontImage
                                       , DataAccess.TransactionManager.CachedFrontImage)
                                );

                                Task.Run(() => DataAccess.TransactionManager.SendSecureMessage(
                                    "Mobile Deposit Error - Android Phone - OS " + Build.VERSION.Release + " - " + Resources.GetString(Resource.String.AppName) + " - Back Image"
                                    , "Back Image"
                                    , TransactionManager.CachedBackImage)
                                );


                                // Restarting the count means the next report needs another full
                                // run of failures.
                                DataAccess.DepositManager.FailedCount = 0;
                            }
				            ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
					            .SetTitle("Failed")
					            .SetMessage(DataAccess.DepositManager.Errors.Values.FirstOrDefault())
					            .SetPositiveButton("Ok", delegate 
						        {
						        })
					            .Show();

                            // Runs right after the failure dialog is shown, clearing the images
                            // and rerunning the handshake for the next try.
                            ResetDeposit();
                        }
                        else
                        {
                            ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                            .SetTitle("Connection Error")
                            .SetMessage("Please try again and if this issue continues, please contact your bank representative.")
                            .SetPositiveButton("Ok", delegate 
                            {
                            })
                            .Show();
                        }
                    }
                }
                else if(finished && !cancelAll)
                {
                    // Statuses of 2000 and above are handled by the switch; anything lower shows
                    // the generic finalize error with the UnknownFinalizeReturn message.
                    if(DataAccess.TransactionManager.FinalizeStatus >= 2000)
                    {
                        bool success = false;

                        // Statuses 2000, 2001, 2002, 2005, 2006, 2008, 2009 and 2011 set success;
                        // 2003, 2004, 2007, 2010 and 2012 show their own error dialogs.
                        switch(DataAccess.TransactionManager.FinalizeStatus)
                        {
                            // Any status from 2000 up that has no case, such as 2013, shows the
                            // generic finalize error.
                            default:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Error")
                                    .SetMessage("There was an error finalizing your deposit: " + DataAccess.DepositManager.Errors[DataAccess.DepositErrorType.UnknownFinalizeReturn] + "  Please deposit the check directly with your bank.")
                                    .SetPositiveButton("Ok", delegate 
                                    {
                                    })
                                    .Show();
                                break;

                            case 2000:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2001:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2002:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2003:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Error")
                                    .SetMessage("There was an error with your deposit. Please try again. If this continues, please deposit the check directly with your bank or contact your bank representative if you have any questions.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                break;
                            case 2004:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Duplicate Check!")
                                    .SetMessage("The check you tried to deposit has either already been deposited or is currently a pending deposit. Please contact your bank representative if you have any questions.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                break;
                            case 2005:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been received but no deposit account was selected.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2006:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2007:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Error")
                                    .SetMessage("There was an error finalizing your deposit: The check failed to upload. Please try again. If this continues, please deposit the check directly with your bank or contact your bank representative if you have any questions.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                break;
                            case 2008:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2009:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2010:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Error")
                                    .SetMessage("We are running update procedures and this function is temporarily disabled. Please try again in a few minutes.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();
                                break;
                            case 2011:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Success!")
                                    .SetMessage("Your deposit has been successfully received and is being reviewed.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();

                                success = true;
                                break;
                            case 2012:
                                ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                                    .SetTitle("Exceeded Limit")
                                    .SetMessage("The current deposit amount exceeds your limits. Please deposit the check directly with your bank or contact your bank representative to discuss raising your deposit limits.")
                                    .SetPositiveButton("Ok", delegate
                                    {
                                    })
                                    .Show();
                                break;
                        }

                        // A success dialog is followed by the success overlay, whose text is the
                        // configured template with $$CurrentDate$$ replaced by today's short date.
                        if (success)
                        {
                            string message = Settings.Instance.DepositSuccessText;
                            message = message.Replace("$$CurrentDate$$", DateTime.Now.ToShortDateString());
                            ShowSuccess(message);
                            success = false;
                        }
                    }
                    else
                    {
                        ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                            .SetTitle("Error")
                            .SetMessage("There was an error finalizing your deposit: " + DataAccess.DepositManager.Errors[DataAccess.DepositErrorType.UnknownFinalizeReturn] + "  Please deposit the check directly with your bank.")
                            .SetPositiveButton("Ok", delegate 
                            {
                            })
                            .Show();
                    }
                }
                else
                {
                    // Reached when verification finished and FinalizeDeposits returned true; the
                    // success overlay is shown and the form reset at once.
                    string message = Settings.Instance.DepositSuccessText;
                    message = message.Replace("$$CurrentDate$$", DateTime.Now.ToShortDateString());
                    ShowSuccess(message);
                    // ResetDeposit also runs when this overlay is later dismissed through
                    // HideSuccess.
                    ResetDeposit();
                }
                ((LoggedInActivity)Activity).HideProgressDialog();
            });
        }

        /// <summary>
        /// Handles bytes from the media plugin path: shows the 1/8 thumbnail, scales the photo to a
        /// 1920-pixel long side, recompresses at JPEG quality 30, stores it in DepositManager and
        /// uploads it in the background. Any exception is logged and a retry toast is shown.
        /// </summary>
        public async void SetImages(byte[] checkImg, ImageSide side)
        {
            try
            {
                if(side == ImageSide.CheckFront)
                {
                    GetScaledImage((int)ViewType.CHECK_FRONT_VIEW, checkImg);

                    // The thumbnail is built from the original bytes before they are replaced by
                    // the scaled copy.
                    checkImg = GetScaledImageForMitek(checkImg);

                    using (Bitmap bmpCheckImage = BitmapFactory.DecodeByteArray(checkImg, 0, checkImg.Length))//Check Image Front 
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // Quality 30 makes the stored JPEG much smaller than the quality-100
                            // scaled copy it is decoded from.
                            bmpCheckImage.Compress(Bitmap.CompressFormat.Jpeg, 30, ms);//Check Image Front
                            DataAccess.DepositManager.SetImage(side, ms.ToArray());
                        }
                    }
                    checkImg = null;

                    // Upload runs off the UI thread; OnImageComplete reacts on the UI thread after
                    // the await.
                    bool success = await Task.Run(() => DataAccess.DepositManager.UploadImage(side));
                    OnImageComplete(success, side);
                }
                else if(side == ImageSide.CheckBack)
                {
                    GetScaledImage((int)ViewType.CHECK_BACK_VIEW, checkImg);

                    checkImg = GetScaledImageForMitek(checkImg);

                    using (Bitmap bmpCheckImage = BitmapFactory.DecodeByteArray(checkImg, 0, checkImg.Length))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            bmpCheckImage.Compress(Bitmap.CompressFormat.Jpeg, 30, ms);
                            DataAccess.DepositManager.SetImage(side, ms.ToArray());
                        }
                    }
                    checkImg = null;


                    bool success = await Task.Run(() => DataAccess.DepositManager.UploadImage(side));
                    OnImageComplete(success, side);
                }
            }
            catch (Exception ex)
            {
                DataAccess.TransactionManager.LogException(ex);
                Toast.MakeText(Activity, "An error occurred while returning from the Camera.  Please try again.", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Result of the CameraActivity2 path started by TakePixClick. The captured JPEG is read
        /// from the static CameraActivity2.JpegData, thumbnailed, recompressed at quality 30
        /// without the 1920 scaling, stored and uploaded.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            try
            {
                if (resultCode == (int)Result.Ok)
                {
                    // Only request code 2 maps to the front side; any other code is treated as the
                    // back.
                    ImageSide side = requestCode == (int)ViewType.CHECK_FRONT_VIEW ? ImageSide.CheckFront : ImageSide.CheckBack;
                    // Must run before JpegData is cleared below, since this overload reads the
                    // same static buffer.
                    GetScaledImage(requestCode);

                    using (Bitmap bmpCheckImage = BitmapFactory.DecodeByteArray(CameraActivity2.JpegData, 0, CameraActivity2.JpegData.Length))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            bmpCheckImage.Compress(Bitmap.CompressFormat.Jpeg, 30, ms);
                            DataAccess.DepositManager.SetImage(side, ms.ToArray());
                        }
                    }
                    // Clearing the static buffer keeps a later result from reusing this photo.
                    CameraActivity2.JpegData = null;

                    bool success = await Task.Run(() => DataAccess.DepositManager.UploadImage(side));
                    OnImageComplete(success, side);
                }
                else if(resultCode == (int)Result.Canceled)
                {
                    
                }
            }
            catch (Exception ex)
            {
                DataAccess.TransactionManager.LogException(ex);
                Toast.MakeText(Activity, "An error occurred while returning from the Camera.  Please try again.", ToastLength.Long).Show();
            }
        }


        /// <summary>
        /// A failed upload shows a retake toast; a successful one overwrites the stored image for
        /// that side with an empty array.
        /// </summary>
        public void OnImageComplete(bool complete, ImageSide side)
        {
            if(!complete)
            {
                Toast.MakeText(Activity, "There was an error uploading your image. Please re-take the photo and try again.", ToastLength.Long).Show();
            }
            else
            {
                DataAccess.DepositManager.SetImage(side, new byte[0]);
            }
        }

        /// <summary>
        /// Scales the image so its longer side becomes exactly 1920 pixels and re-encodes it as
        /// JPEG at quality 100. Smaller images are scaled up the same way.
        /// </summary>
        private byte[] GetScaledImageForMitek(byte[] checkImg)
        {
            byte[] vb;
            using (Bitmap bmp = BitmapFactory.DecodeByteArray(checkImg, 0, checkImg.Length))
            {
                int height = bmp.Height;
                int width = bmp.Width;
                decimal scale = 0;
                // For 4032x3024 the width is longer, so scale = 4032 / 1920 = 2.1; a 960x720 image
                // gives 0.5.
                if (width > height)
                    scale = (decimal)width / 1920;
                else
                    scale = (decimal)height / 1920;

                // 3024 / 2.1 = 1440 and 4032 / 2.1 = 1920, so the result is 1920x1440; Floor drops
                // any fraction of a pixel.
                int maxHeight = Convert.ToInt32(Math.Floor((decimal)height / scale));
                int maxWidth = Convert.ToInt32(Math.Floor((decimal)width / scale));

                using (Bitmap originalScaledImage = Bitmap.CreateScaledBitmap(bmp, maxWidth, maxHeight, false))
                {
                    using (var vbStream = new MemoryStream())
                    {
                        originalScaledImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, vbStream);
                        vb = vbStream.ToArray();
                    }
                }
            }
            return vb;
        }

        /// <summary>
        /// Builds the on-screen thumbnail from the given bytes at one eighth of each side, stores
        /// it in DepositManager as Base64, and shows it in place of the placeholder text for the
        /// side chosen by requestCode.
        /// </summary>
        private void GetScaledImage(int requestCode, byte[] checkImg)
        {
            using (Bitmap bmp = BitmapFactory.DecodeByteArray(checkImg, 0, checkImg.Length))
            {
                // Integer division: a 4032x3024 photo gives a 504x378 thumbnail.
                using (Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(bmp, bmp.Width / 8, bmp.Height / 8, false))
                {
                    byte[] jpegData;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                        jpegData = ms.ToArray();
                    }
                    if(requestCode == (int)ViewType.CHECK_FRONT_VIEW)
                    {
                        // The Base64 string in DepositManager is what the view shows, decoded back
                        // into a bitmap.
                        DataAccess.DepositManager.FrontThumbnail = Convert.ToBase64String(jpegData);

                        Bitmap bitmap = AndroidMobileBanking.StringToBitmap(DataAccess.DepositManager.FrontThumbnail);

                        BitmapDrawable drawable = new BitmapDrawable(Resources, bitmap);

                        frontCheckImageView.SetImageDrawable(drawable);
                        frontValueTextView.Visibility = ViewStates.Gone;
                    }
                    else if(requestCode == (int)ViewType.CHECK_BACK_VIEW)
                    {
                        DataAccess.DepositManager.BackThumbnail = Convert.ToBase64String(jpegData);

                        Bitmap bitmap = AndroidMobileBanking.StringToBitmap(DataAccess.DepositManager.BackThumbnail);

                        BitmapDrawable drawable = new BitmapDrawable(Resources, bitmap);

                        backCheckImageView.SetImageDrawable(drawable);
                        backValueTextView.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// Same thumbnail steps as the overload above, reading the bytes from
        /// CameraActivity2.JpegData, which must still be set when this is called.
        /// </summary>
        private void GetScaledImage(int requestCode)
        {
            using (Bitmap bmp = BitmapFactory.DecodeByteArray(CameraActivity2.JpegData, 0, CameraActivity2.JpegData.Length))
            {
                using (Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(bmp, bmp.Width / 8, bmp.Height / 8, false))
                {
                    byte[] jpegData;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        scaledBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                        jpegData = ms.ToArray();
                    }
                    if (requestCode == (int)ViewType.CHECK_FRONT_VIEW)
                    {
                        DataAccess.DepositManager.FrontThumbnail = Convert.ToBase64String(jpegData);

                        Bitmap bitmap = AndroidMobileBanking.StringToBitmap(DataAccess.DepositManager.FrontThumbnail);

                        BitmapDrawable drawable = new BitmapDrawable(Resources, bitmap);

                        frontCheckImageView.SetImageDrawable(drawable);
                        frontValueTextView.Visibility = ViewStates.Gone;
                    }
                    else if (requestCode == (int)ViewType.CHECK_BACK_VIEW)
                    {
                        DataAccess.DepositManager.BackThumbnail = Convert.ToBase64String(jpegData);

                        Bitmap bitmap = AndroidMobileBanking.StringToBitmap(DataAccess.DepositManager.BackThumbnail);

                        BitmapDrawable drawable = new BitmapDrawable(Resources, bitmap);

                        backCheckImageView.SetImageDrawable(drawable);
                        backValueTextView.Visibility = ViewStates.Gone;
                    }
                }
            }
        }
    }
}
