/*
 * Lists scheduled bill payments or payment history, switched by two radio buttons. It opens
 * detail, create/edit, disclosure and enrollment screens as child fragments laid over its root
 * view. OnCreateView wires the controls and calls CheckEnrollment. For an enrolled user,
 * CheckEnrollment calls GetToken, which fetches a token, payees, process dates and disclosures as
 * needed before GetScheduledPayments fills the list. The details, create and disclosure screens
 * each push their hide method onto the activity's BackActions, and their Hide methods pop the last
 * entry, so these overlays must close in reverse order of opening. The shared loadRequest counter
 * lets only the newest list load apply its results.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DataAccess;
using DataAccess.wrBillPayService;
using DeviceBanking.DTO;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using Payment = DataAccess.wrBillPayService.Payment;

namespace AndroidMobileBanking
{
	public class iPayScheduledFragment : Fragment
	{
        #region Properties

        View mainView { get; set; }
        RadioButton scheduledRadio { get; set; }
        RadioButton historyRadio { get; set; }
        ProgressBar progressBar { get; set; }
        ListView listView { get; set; }
        iPayScheduledAdapter adapter { get; set; }
        TextView messageTextView { get; set; }
        /// <summary>
        /// Every list load increments this counter. A load applies its results only if it still
        /// holds the latest number. For example, a scheduled load takes 3 and a history load then
        /// takes 4. When the scheduled fetch returns and sees 4, it discards its data.
        /// </summary>
        int loadRequest;

        /// <summary>
        /// These child fragments are created on first use and reused. Their callbacks and data are
        /// reassigned on every show, so no earlier setup carries over.
        /// </summary>
        iPayPaymentDetailsFragment detailsFragment { get; set; }
        iPayCreatePaymentFragment createFragment { get; set; }
        iPayDisclosureFragment disclosureFragment { get; set; }

        iPayEnrollFragment iPayEnrollFragment { get; set; }

        #endregion

        public override void OnCreate(Bundle savedInstanceState)
		{
		    base.OnCreate(savedInstanceState);
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.ipay_scheduled, container, false);
            v.SetBackgroundColor(Colors.ScreenBackgroundColor);
            this.mainView = v;

            RelativeLayout headerLayout = (RelativeLayout)v.FindViewById(Resource.Id.headerLayout);
            headerLayout.SetBackgroundColor(Settings.Instance.HeaderBackgroundColor.ParseColor());

            TextView headerTextView = (TextView)v.FindViewById(Resource.Id.headerLabel);
            headerTextView.SetTextColor(Settings.Instance.HeaderTextColor.ParseColor());

            ImageButton menuButton = (ImageButton)v.FindViewById(Resource.Id.menuButton);
            menuButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };
            // A false setting swaps in the hamburger icon. A value other than true or false makes
            // bool.Parse throw.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
                menuButton.SetImageResource(Resource.Drawable.icon_hamburger);

            RadioGroup radioGroup = (RadioGroup)v.FindViewById(Resource.Id.radioGroup);
            // The handler reads scheduledRadio, which is assigned on the next line, before any tap
            // can fire it.
            radioGroup.CheckedChange += RadioGroup_CheckedChange;
            this.scheduledRadio = (RadioButton)v.FindViewById(Resource.Id.scheduledRadio);
            this.scheduledRadio.SetTextColor(Colors.BlackWhiteTextColor);
            this.historyRadio = (RadioButton)v.FindViewById(Resource.Id.historyRadio);
            this.historyRadio.SetTextColor(Colors.BlackWhiteTextColor);

            if (Colors.IsDarkMode)
            {
                scheduledRadio.ButtonTintList = Colors.DarkModeTintList;
                historyRadio.ButtonTintList = Colors.DarkModeTintList;
            }

            this.progressBar = (ProgressBar)v.FindViewById(Resource.Id.listProgressBar);

            this.listView = (ListView)v.FindViewById(Resource.Id.listView);
            this.listView.ItemClick += (onItemSelected);
            this.messageTextView = (TextView)v.FindViewById(Resource.Id.messageTextView);
            this.messageTextView.SetTextColor(Colors.BlackWhiteTextColor);

            ImageButton addButton = (ImageButton)v.FindViewById(Resource.Id.addButton);
            // Passes no payment, so the create screen opens for a new payment and not an edit.
            addButton.Click += delegate {

                ShowCreatePayment();
                
            };

            if (Colors.IsDarkMode)
            {
                addButton.SetBackgroundColor(Colors.CellBackgroundColor);
                addButton.SetImageResource(Resource.Drawable.icon_add);
            }

            // Starts the enrollment check, which leads through GetToken to the first list load.
            // progressBar and listView must be assigned before this call.
            CheckEnrollment();

            return v;
        }

        /// <summary>
        /// Runs the enrollment request off the UI thread. NeedsEnrolled takes priority and opens
        /// the enrollment screen. Enrolled goes on to GetToken. Neither flag set means an
        /// enrollment was submitted, so the user is told and sent to Shortcuts.
        /// </summary>
        public async void CheckEnrollment()
        {
            progressBar.Visibility = ViewStates.Visible;
            iPayCheckEnrollmentResponse response = new iPayCheckEnrollmentResponse();
            await Task.Run(() => response = TransactionManager.iPayCheckEnrollment());

            progressBar.Visibility = ViewStates.Gone;

            if (response.NeedsEnrolled)
            {
                ShowEnrollment();
            }
            else if (response.Enrolled)
            {
                GetToken();
            }
            else
            {
                ((LoggedInActivity)Activity).alertDialog = new AlertDialog.Builder(Activity).SetMessage("Your enrollment has been successfully submitted.").SetNegativeButton("Ok", delegate
                {
                
                }).Show();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            }

        }

        /// <summary>
        /// Fires for both the radio that is unchecked and the one that is checked, so one tap can
        /// start two loads; only the last one started replaces the adapter when it finishes.
        /// </summary>
        private void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (scheduledRadio.Checked)
            {
                GetScheduledPayments();
            }
            else
            {
                GetHistoryPayments();
            }
        }

        /// <summary>
        /// Takes its request number before awaiting. It then binds an empty adapter so the other
        /// tab's rows disappear during the fetch. Scheduled payments are fetched on a worker
        /// thread.
        /// </summary>
        public async void GetScheduledPayments()
        {
            int request = ++loadRequest;
            progressBar.Visibility = ViewStates.Visible;
            adapter = new iPayScheduledAdapter(Activity, new System.Collections.Generic.List<Payment>());
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            System.Collections.Generic.List<Payment> payments = new System.Collections.Generic.List<Payment>();

            await Task.Run(() => payments = BillPayManager.Instance.GetScheduled(true));
            // A newer load started while this one waited, so its results win. This load drops its
            // data and leaves the list, the message and the progress bar to the newer load.
            if (request != loadRequest)
                return;

            // An empty result shows the message text in place of the list. Otherwise the list is
            // shown and the message is hidden.
            if (payments.Count == 0)
            {
                messageTextView.Visibility = ViewStates.Visible;
                listView.Visibility = ViewStates.Gone;
            }
            else
            {
                messageTextView.Visibility = ViewStates.Gone;
                listView.Visibility = ViewStates.Visible;
            }

            // A new adapter replaces the previous one, so onItemSelected reads rows from the list
            // that is currently shown.
            adapter = new iPayScheduledAdapter(Activity, payments);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Follows the same steps as GetScheduledPayments but fetches GetPaymentHistory. Both share
        /// loadRequest, so switching tabs mid-load discards the older tab's result.
        /// </summary>
        public async void GetHistoryPayments()
        {
            int request = ++loadRequest;
            progressBar.Visibility = ViewStates.Visible;
            adapter = new iPayScheduledAdapter(Activity, new System.Collections.Generic.List<Payment>());
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            System.Collections.Generic.List<Payment> payments = new System.Collections.Generic.List<Payment>();

            await Task.Run(() => payments = BillPayManager.Instance.GetPaymentHistory(true));
            if (request != loadRequest)
                return;

            if (payments.Count == 0)
            {
                messageTextView.Visibility = ViewStates.Visible;
                listView.Visibility = ViewStates.Gone;
            }
            else
            {
                messageTextView.Visibility = ViewStates.Gone;
                listView.Visibility = ViewStates.Visible;
            }

            adapter = new iPayScheduledAdapter(Activity, payments);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            progressBar.Visibility = ViewStates.Gone;
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The sender is the ListView. The cast holds because only iPayScheduledAdapter
            // instances are ever bound to it in this class.
            iPayScheduledAdapter temp = (iPayScheduledAdapter)(((AdapterView<IListAdapter>)sender).Adapter);

            Payment payment = temp.GetRow(e.Position);

            ShowPaymentDetails(payment);
        }

        /// <summary>
        /// Wires the details screen back to this fragment. GoBack closes it, RefreshPayments
        /// reloads the scheduled tab, and EditPayment opens the create screen with the payment.
        /// isHistory is true whenever the history radio is selected.
        /// </summary>
        public void ShowPaymentDetails(Payment payment)
        {
            if (detailsFragment == null)
            {
                detailsFragment = new iPayPaymentDetailsFragment();
            }
            detailsFragment.GoBack = HidePaymentDetails;
            detailsFragment.RefreshPayments = GetScheduledPayments;
            detailsFragment.EditPayment = EditScheduledPayment;
            detailsFragment.payment = payment;
            detailsFragment.isHistory = !scheduledRadio.Checked;

            // Pushes HidePaymentDetails before committing, so a back press runs the same close
            // path as the screen's own GoBack.
            FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HidePaymentDetails);
            trans.Add(mainView.Id, detailsFragment, "detailsFragment");
            trans.Commit();
        }


        public void HidePaymentDetails()
        {
            if (detailsFragment != null)
            {
                // Pops the last back action, which must be the one this overlay pushed. If the
                // list is empty, RemoveAt(-1) throws ArgumentOutOfRangeException.
                FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                trans.Remove(detailsFragment);
                trans.Commit();
            }
        }

        /// <summary>
        /// Reuses the create screen, passing the existing payment where a new payment passes null.
        /// </summary>
        public void EditScheduledPayment(Payment payment)
        {
            ShowCreatePayment(payment);
        }

        public void ShowCreatePayment(Payment payment = null)
        {
            if (createFragment == null)
            {
                createFragment = new iPayCreatePaymentFragment();
            }
            createFragment.GoBack = HideCreatePayment;
            createFragment.RefreshPayments = GetScheduledPayments;
            // Assigned on every show, so an earlier edit's payment does not remain for a new
            // payment.
            createFragment.payment = payment;

            FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideCreatePayment);
            trans.Add(mainView.Id, createFragment, "createFragment");
            trans.Commit();
        }

        public void HideCreatePayment()
        {
            if (createFragment != null)
            {
                // Pops the action ShowCreatePayment pushed. This holds only if no later screen's
                // action sits above it.
                FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                trans.Remove(createFragment);
                trans.Commit();
            }
        }

        /// <summary>
        /// Opened by GetToken when the server asks for disclosures. A back press or the screen's
        /// GoBack runs HideDisclosure.
        /// </summary>
        public void ShowDisclosure()
        {
            if (disclosureFragment == null)
            {
                disclosureFragment = new iPayDisclosureFragment();
            }
            disclosureFragment.GoBack = HideDisclosure;

            FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideDisclosure);
            trans.Add(mainView.Id, disclosureFragment, "disclosureFragment");
            trans.Commit();
        }

        public void HideDisclosure()
        {
            if (disclosureFragment != null)
            {
                // Pops the last back action, expecting it to be the one ShowDisclosure pushed.
                FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                trans.Remove(disclosureFragment);
                trans.Commit();
            }
        }

        /// <summary>
        /// Fetches a token only when the manager does not already hold one. After a successful
        /// fetch it loads payees, makes the first payee current, loads its process dates, and asks
        /// whether disclosures must be shown. Each network step runs on a worker thread.
        /// </summary>
        public async void GetToken()
        {
            bool showDisclosure = false;
            progressBar.Visibility = ViewStates.Visible;

            if (!BillPayManager.Instance.TokenReceived)
            {
                bool success = false;
                await Task.Run(() => success = BillPayManager.Instance.GetToken());

                if (success)
                {
                    bool gotDates = false;
                    if (!gotDates)
                    {
                        await Task.Run(() => BillPayManager.Instance.FindPayees());

                        // Process dates are loaded only when at least one payee exists. With no
                        // payees, CurrentPayee keeps its earlier value.
                        if (BillPayManager.Instance.Payees.Count > 0)
                        {
                            BillPayManager.Instance.CurrentPayee = BillPayManager.Instance.Payees[0];
                            await Task.Run(() => BillPayManager.Instance.LoadProcessDates());
                        }

                        gotDates = true;
                    }

                    // For business users this navigates to Shortcuts and stops without
                    // fetching disclosures or loading payments.
                    if (BillPayManager.Instance.BusinessBillPay)
                    {
                        Toast.MakeText(Activity, "Bill Pay is currently not enabled for Businesses. Please contact your bank representative if you have any questions.", ToastLength.Long).Show();
                        ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                        return;
                    }

                    await Task.Run(() => showDisclosure = BillPayManager.Instance.GetDisclosures());
                }
            }
            else
            {
                // When a token was already held, only the business check runs. Disclosures are not
                // fetched again, so showDisclosure stays false.
                if (BillPayManager.Instance.BusinessBillPay)
                {
                    Toast.MakeText(Activity, "Bill Pay is currently not enabled for Businesses. Please contact your bank representative if you have any questions.", ToastLength.Long).Show();
                    ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                    return;
                }
            }

            // A failed token fetch leaves TokenReceived false. The user is then told to enroll
            // online and sent to Shortcuts, and no payments are loaded.
            if (!BillPayManager.Instance.TokenReceived)
            {
                Toast.MakeText(Activity, "Please make sure you have already enrolled for Bill Pay from your Online Banking site.", ToastLength.Long).Show();
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
                return;
            }

            // The disclosure overlay is added over this view, and the list below it still loads.
            if (showDisclosure)
            {
                ShowDisclosure();
            }

            progressBar.Visibility = ViewStates.Gone;

            // Reached only when the user stays on this screen, so the list is then loaded.
            GetScheduledPayments();
        }

        /// <summary>
        /// The pushed back action opens Shortcuts instead of closing the overlay. HideEnrollment
        /// does not pop this action.
        /// </summary>
        public void ShowEnrollment()
        {
            if (iPayEnrollFragment == null)
            {
                iPayEnrollFragment = new iPayEnrollFragment();
            }

            FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(new Action(() => {
                ((LoggedInActivity)Activity).ShowMenuFragment(MenuFragmentTypes.MenuFragmentType.Shortcuts);
            }));
            trans.Add(mainView.Id, iPayEnrollFragment, "iPayEnrollFragment");
            trans.Commit();
        }

        /// <summary>
        /// Removes the enrollment overlay if one was ever created, without changing BackActions.
        /// </summary>
        public void HideEnrollment()
        {
            if (iPayEnrollFragment != null)
            {
                FragmentTransaction trans = ChildFragmentManager.BeginTransaction();
                trans.Remove(iPayEnrollFragment);
                trans.Commit();
            }
        }
    }
}
