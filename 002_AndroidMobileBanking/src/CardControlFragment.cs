/*
 * Shows one card's controls (nickname, freeze, international block, card-not-present block and a
 * per-transaction limit) and saves them. The owning screen sets card, GoBack and RefreshCards
 * before the view is created. OnCreateView wires the widgets and then calls LoadCard, which
 * fetches the card by its UniqueID and fills the form. UpdateCard copies the form back onto card,
 * sends it, and after a success calls RefreshCards and GoBack. Card alerts and travel memos open
 * as child fragments inside this view. Each one pushes its hide action onto the activity's
 * BackActions when it opens and pops the last entry when it is hidden.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;

using DataAccess;

namespace AndroidMobileBanking
{
    /// <summary>
    /// The caller must assign card, with at least its UniqueID, before the view is created, because
    /// OnCreateView ends by calling LoadCard, which reads card.UniqueID straight away.
    /// </summary>
    public class CardControlFragment : Fragment
    {
        /// <summary>
        /// Supplied by the owner to close this screen. The back button and a successful UpdateCard
        /// both invoke it directly, so it must be set before either can happen.
        /// </summary>
        public Action GoBack { get; set; }
        /// <summary>
        /// Supplied by the owner so the list behind this screen reloads after a save. UpdateCard
        /// invokes it directly once an update succeeds.
        /// </summary>
        public Action RefreshCards { get; set; }
        /// <summary>
        /// Starts as the card passed in and is replaced by the fetched copy in LoadCard. UpdateCard
        /// writes the form values into this same object before sending it, and both child screens
        /// receive this reference.
        /// </summary>
        public DeviceBanking.DTO.CardBlock card { get; set; }

        private TextView headerTextView { get; set; }
        private EditText nicknameEditText { get; set; }
        private Switch freezeSwitch { get; set; }
        private Switch freezeInternationalSwitch { get; set; }
        private Switch inPersonSwitch { get; set; }
        private EditText transactionLimitEditText { get; set; }
        private TextView fiBlockedTextView { get; set; }
        private ProgressBar progressBar { get; set; }
        /// <summary>
        /// Kept so HideCardAlert and HideTravelMemo can remove the exact instance they added. Each
        /// button press creates a new one.
        /// </summary>
        CardControlCardAlertFragment cardControlCardAlertFragment { get; set; }
        CardControlTravelMemoFragment cardControlTravelMemoFragment { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false, because the fragment manager attaches the returned
            // view itself.
            var view = inflater.Inflate(Resource.Layout.cardcontrol, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            var headerView = view.FindViewById<RelativeLayout>(Resource.Id.headerView);
            headerView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += delegate
            {
                Boolean hasChanges = false;
                // The form counts as changed when any field differs from the loaded card. The
                // limit only takes part when the card holder has a limit of their own, and a blank
                // or unparseable limit field counts as a change.
                if (freezeSwitch.Checked != card.CardHolderBlocked ||
                    freezeInternationalSwitch.Checked != card.BlockInternationalByCardHolder ||
                    inPersonSwitch.Checked != card.BlockNotPresentByCardHolder ||
                    (nicknameEditText.Text != card.Nickname) ||
                    (card.BlockHighAmountByCardHolder.HasValue && (!Decimal.TryParse(transactionLimitEditText.Text, System.Globalization.NumberStyles.Currency, null, out var limit) || limit != card.BlockHighAmountByCardHolder.Value)))
                {
                    hasChanges = true;
                }
                else
                {
                    hasChanges = false;
                }
                // The dialog's positive button is labelled "No" and only dismisses it. The
                // negative "Yes" button leaves without saving by calling GoBack. The dialog is
                // stored in the activity's alertDialog field.
                if (hasChanges)
                {
                    ((LoggedInActivity)Activity).alertDialog = new Android.App.AlertDialog.Builder(Activity)
                        .SetTitle("Are you sure?")
                        .SetMessage("You have changes that have not been saved. Are you sure you want to leave?")
                        .SetPositiveButton("No", new EventHandler<DialogClickEventArgs>((object sender2, DialogClickEventArgs e2) =>
                        {
                        }))
                        .SetNegativeButton("Yes", new EventHandler<DialogClickEventArgs>((object sender2, DialogClickEventArgs e2) =>
                        {
                            GoBack();
                        }))
                        .Show();
                }
                else
                {
                    GoBack();
                }
                
            };
            // Boolean.Parse accepts only "true" or "false", in any letter case, and throws on
            // anything else, so the HeaderIconsLight setting must hold one of those; true selects
            // the white back arrow.
            if (Boolean.Parse(Settings.Instance.HeaderIconsLight) == true)
            {
                backButton.SetImageResource(Resource.Drawable.icon_back_white);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.icon_back);
            }

            var updateButton = view.FindViewById<Button>(Resource.Id.updateButton);
            updateButton.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            updateButton.Click += delegate
            {
                UpdateCard();
            };

            var cardAlertsRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.cardAlertsRelativeLayout);
            var cardAlertButton = view.FindViewById<Button>(Resource.Id.cardAlertButton);
            cardAlertButton.Click += delegate
            {
                // The alert screen gets the same card object, and HideCardAlert as its way back.
                cardControlCardAlertFragment = new CardControlCardAlertFragment();
                cardControlCardAlertFragment.GoBack = HideCardAlert;
                cardControlCardAlertFragment.card = card;
                // The hide action is pushed onto BackActions so the activity's back handling can
                // close the child. HideCardAlert pops the last entry, so shows and hides must pair
                // in last-in, first-out order.
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideCardAlert);
                // Added into this fragment's own layout, using the root view's id as the container
                // and "cardAlert" as the tag.
                transaction.Add(view.Id, cardControlCardAlertFragment, "cardAlert");
                transaction.Commit();
            };
            // The alerts row is removed from the layout with Gone when the session has card alerts
            // turned off.
            if (!TransactionManager.SessionData.CardControlAlertsEnabled)
            {
                cardAlertsRelativeLayout.Visibility = ViewStates.Gone;
            }

            var travelMemosRelativeLayout = view.FindViewById<RelativeLayout>(Resource.Id.travelMemosRelativeLayout);
            var travelMemosButon = view.FindViewById<Button>(Resource.Id.travelMemosButton);
            travelMemosButon.Click += delegate
            {
                // Follows the card alert pattern: a new child gets the same card as theCard,
                // HideTravelMemo as its way back, and a matching BackActions entry pushed before
                // it is added.
                cardControlTravelMemoFragment = new CardControlTravelMemoFragment();
                cardControlTravelMemoFragment.GoBack = HideTravelMemo;
                cardControlTravelMemoFragment.theCard = card;
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.Add(HideTravelMemo);
                transaction.Add(view.Id, cardControlTravelMemoFragment, "travelMemo");
                transaction.Commit();
            };
            if (!TransactionManager.SessionData.CardControlTravelMemosEnabled)
            {
                travelMemosRelativeLayout.Visibility = ViewStates.Gone;
            }

            var serviceLevelTextView = view.FindViewById<TextView>(Resource.Id.ServiceLevelTextView);
            serviceLevelTextView.SetTextColor(Colors.AccountCellTextColor);
            // In dark mode the three section containers switch to the dark list item background.
            // Otherwise they keep the background set in the layout.
            if (Colors.IsDarkMode)
            {
                var cardControlLinearLayout = view.FindViewById<RelativeLayout>(Resource.Id.cardControlLinearLayout);
                cardControlLinearLayout.SetBackgroundResource(Resource.Drawable.listitembackground_dark);

                cardAlertsRelativeLayout.SetBackgroundResource(Resource.Drawable.listitembackground_dark);

                travelMemosRelativeLayout.SetBackgroundResource(Resource.Drawable.listitembackground_dark);
            }

            var nicknameTextView = view.FindViewById<TextView>(Resource.Id.NicknameTextView);
            nicknameTextView.SetTextColor(Colors.AccountCellTextColor);
            nicknameEditText = view.FindViewById<EditText>(Resource.Id.NicknameEditText);
            nicknameEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            var frozenTextView = view.FindViewById<TextView>(Resource.Id.FrozenTextView);
            frozenTextView.SetTextColor(Colors.AccountCellTextColor);
            var descriptionFrozenTextView = view.FindViewById<TextView>(Resource.Id.DescriptionFrozenTextView);
            descriptionFrozenTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            freezeSwitch = view.FindViewById<Switch>(Resource.Id.FreezeSwitch);

            var freezeInternationalTextView = view.FindViewById<TextView>(Resource.Id.FreezeInternationalTextView);
            freezeInternationalTextView.SetTextColor(Colors.AccountCellTextColor);
            var descriptionFreezeInternationalTextView = view.FindViewById<TextView>(Resource.Id.DescriptionFreezeInternationalTextView);
            descriptionFreezeInternationalTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            freezeInternationalSwitch = view.FindViewById<Switch>(Resource.Id.FreezeInternationalSwitch);

            var inPersonOnlyTextView = view.FindViewById<TextView>(Resource.Id.InPersonOnlyTextView);
            inPersonOnlyTextView.SetTextColor(Colors.AccountCellTextColor);
            var descriptionInPersonOnlyTextView = view.FindViewById<TextView>(Resource.Id.DescriptionInPersonOnlyTextView);
            descriptionInPersonOnlyTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            inPersonSwitch = view.FindViewById<Switch>(Resource.Id.InPersonOnlySwitch);

            var transactionLimitTextView = view.FindViewById<TextView>(Resource.Id.TransactionLimitTextView);
            transactionLimitTextView.SetTextColor(Colors.AccountCellTextColor);
            var descriptionTransactionLimitTextView = view.FindViewById<TextView>(Resource.Id.DescriptionTransactionLimitTextView);
            descriptionTransactionLimitTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            transactionLimitEditText = view.FindViewById<EditText>(Resource.Id.TransactionLimitEditText);
            transactionLimitEditText.SetTextColor(Colors.DescriptionSecondaryTextColor);

            var cardControlCardAlert = view.FindViewById<TextView>(Resource.Id.cardControlCardAlert);
            cardControlCardAlert.SetTextColor(Colors.AccountCellTextColor);

            var travelTextView = view.FindViewById<TextView>(Resource.Id.travelTextView);
            travelTextView.SetTextColor(Colors.AccountCellTextColor);

            // LoadCard shows this label only when card.FIBlocked is set, and hides it otherwise.
            fiBlockedTextView = view.FindViewById<TextView>(Resource.Id.FiBlockedTextView);

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            // Called after every widget field has been assigned, because LoadCard writes into all
            // of them.
            LoadCard();

            return view;
        }

        /// <summary>
        /// Removes the alert child and pops the last BackActions entry, which is expected to be the
        /// HideCardAlert pushed when the child opened.
        /// </summary>
        private void HideCardAlert()
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(cardControlCardAlertFragment);
            transaction.Commit();
        }

        /// <summary>
        /// Mirror of HideCardAlert for the travel memo child. It relies on the same last-in,
        /// first-out order of BackActions.
        /// </summary>
        private void HideTravelMemo()
        {
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
            transaction.Remove(cardControlTravelMemoFragment);
            transaction.Commit();
        }

        /// <summary>
        /// The fetch runs on a worker thread while the progress bar shows. The await resumes on the
        /// UI thread, where the widgets are then filled from the new card.
        /// </summary>
        public async void LoadCard()
        {
            progressBar.Visibility = ViewStates.Visible;

            // The whole card object is replaced by the fetched one, so the back button's change
            // check and UpdateCard both work against these values.
            card = await Task.Run(() => TransactionManager.GetCard(card.UniqueID));

            if (card.FIBlocked)
            {
                fiBlockedTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                fiBlockedTextView.Visibility = ViewStates.Gone;
            }
            headerTextView.Text = card.Nickname;
            nicknameEditText.Text = card.Nickname;
            freezeSwitch.Checked = card.CardHolderBlocked;
            freezeInternationalSwitch.Checked = card.BlockInternationalByCardHolder;
            inPersonSwitch.Checked = card.BlockNotPresentByCardHolder;
            
            // The service limit is written first, and the card holder's own limit, when present,
            // overwrites it. With "C" in a US-dollar culture, 500 becomes "$500.00" and then
            // "$500", while 12.50 stays "$12.50" because only ".00" is removed.
            if (card.BlockHighAmountByService.HasValue) {
                transactionLimitEditText.Text = card.BlockHighAmountByService.Value.ToString("C").Replace(".00", "");
            }

            if (card.BlockHighAmountByCardHolder.HasValue)
            {
                transactionLimitEditText.Text = card.BlockHighAmountByCardHolder.Value.ToString("C").Replace(".00", "");
            }

            progressBar.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Validates the limit, copies every form value onto card and sends it on a worker thread.
        /// On success it waits eight seconds and then refreshes the list and closes. On failure the
        /// form stays open.
        /// </summary>
        public async void UpdateCard()
        {
            var imm = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(nicknameEditText.WindowToken, 0);
            imm.HideSoftInputFromWindow(transactionLimitEditText.WindowToken, 0);

            // A blank limit field leaves amount at 0, and that 0 is saved as the card holder
            // limit. A field reading "$250" parses to 250.
            decimal amount = 0;
            if (!String.IsNullOrEmpty(transactionLimitEditText.Text))
            {
                // Only "$" is stripped before parsing. A grouped value such as "$1,000" depends on
                // the current culture accepting the comma, and text that does not parse as currency
                // stops the update with a message.
                if (!Decimal.TryParse(transactionLimitEditText.Text.Replace("$", ""), System.Globalization.NumberStyles.Currency, null, out amount))
                {
                    Toast.MakeText(Activity, "Please enter a valid transaction limit.", ToastLength.Long).Show();
                    return;
                }
            }

            // From here on, card itself holds the edited values, even if the update then fails.
            // The back button's change check will compare against these values.
            card.Nickname = nicknameEditText.Text;
            card.CardHolderBlocked = freezeSwitch.Checked;
            card.BlockInternationalByCardHolder = freezeInternationalSwitch.Checked;
            card.BlockNotPresentByCardHolder = inPersonSwitch.Checked;
            card.BlockHighAmountByCardHolder = amount;
            var success = false;
            progressBar.Visibility = ViewStates.Visible;
            // success is assigned inside the worker lambda and read only after the await
            // completes.
            await Task.Run(() => success = TransactionManager.UpdateCard(card));
            if (success)
            {
                Toast.MakeText(Activity, "Your card has been successfully updated!", ToastLength.Long).Show();

                // During the eight-second wait the success toast stays up and the progress bar
                // remains visible. RefreshCards and GoBack run only after the wait.
                await Task.Delay(8000);
                RefreshCards();
                GoBack();
            }
            else
            {
                Toast.MakeText(Activity, "There was an error updating your card. Please try again.", ToastLength.Long).Show();
            }
            // Reached on both paths; on success, only after GoBack has already been called.
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
