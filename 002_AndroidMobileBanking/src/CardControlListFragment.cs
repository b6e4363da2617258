/*
 * Lists the user's cards and opens one card's control screen when a row is tapped. GetCards
 * fetches the cards on a worker thread and binds them through a new adapter; an empty result shows
 * a message in place of the list. ShowCardControl hosts a CardControlFragment as a child inside
 * this view. It gives the child HideCardControl to close itself and GetCards to reload the list
 * after a save. It also registers HideCardControl in the activity's BackActions, so a back press
 * closes the child too.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;

using DataAccess;
using DeviceBanking.DTO;
using static Android.Provider.MediaStore;
using static Android.Content.ClipData;

namespace AndroidMobileBanking
{
    public class CardControlListFragment : Fragment
    {
        private View mainView { get; set; }
        private ProgressBar progressBar { get; set; }
        private ListView listView { get; set; }
        private CardControlAdapter adapter { get; set; }
        private TextView messageTextView { get; set; }
        private Button updateEmailButton { get; set; }
        /// <summary>
        /// Holds the most recently opened card screen so HideCardControl can remove it. It stays
        /// null until a row is first tapped.
        /// </summary>
        CardControlFragment cardControlFragment { get; set; }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.cardcontrollist, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            mainView = view;

            var headerView = view.FindViewById<RelativeLayout>(Resource.Id.headerView);
            headerView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            var headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);
            headerTextView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            var hamburgerButton = view.FindViewById<ImageButton>(Resource.Id.hamburgerButton);
            hamburgerButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowMenu();
            };
            // The menu icon is replaced only when header icons are not light; otherwise the icon
            // from the layout stays. Boolean.Parse throws unless the setting reads "true" or
            // "false".
            if (Boolean.Parse(Settings.Instance.HeaderIconsLight) == false)
                hamburgerButton.SetImageResource(Resource.Drawable.icon_menu);

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar);

            listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.ItemClick += onItemSelected;

            messageTextView = view.FindViewById<TextView>(Resource.Id.messageTextView);
            messageTextView.SetTextColor(Colors.AccountCellTextColor);

            updateEmailButton = view.FindViewById<Button>(Resource.Id.updateEmailButton);
            updateEmailButton.SetTextColor(Colors.TextOnBackgroundColor);
            updateEmailButton.Click += delegate
            {
                ((LoggedInActivity)Activity).ShowChangeEmail();
            };

            // Starts loading right away, so the list fills in after the view is returned.
            GetCards();

            return view;
        }

        /// <summary>
        /// Also handed to each CardControlFragment as RefreshCards, so a save reloads this list and
        /// builds a fresh adapter each time.
        /// </summary>
        public async void GetCards()
        {
            progressBar.Visibility = ViewStates.Visible;

            List<CardBlock> cards = new List<CardBlock>();
            await Task.Run(() => cards = TransactionManager.GetCards());

            // The fragment can be detached while the fetch runs. In that case it returns before
            // touching any views or using Activity.
            if (Activity == null || !IsAdded)
                return;

            // With no cards the message is shown and the list hidden; otherwise the reverse.
            if (cards.Count == 0)
            {
                messageTextView.Visibility = ViewStates.Visible;
                listView.Visibility = ViewStates.Gone;
            }
            else
            {
                messageTextView.Visibility = ViewStates.Gone;
                listView.Visibility = ViewStates.Visible;
            }

            adapter = new CardControlAdapter(Activity, cards);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            progressBar.Visibility = ViewStates.Gone;
        }

        private void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // GetRow is used because the adapter's position is the index into the fetched card
            // list.
            var selectedCard = ((CardControlAdapter)listView.Adapter).GetRow(e.Position);
            ShowCardControl(selectedCard);
        }

        public void ShowCardControl(CardBlock card)
        {
            cardControlFragment = new CardControlFragment();
            cardControlFragment.GoBack = HideCardControl;
            cardControlFragment.RefreshCards = GetCards;
            cardControlFragment.card = card;
            var transaction = ChildFragmentManager.BeginTransaction();
            ((LoggedInActivity)Activity).BackActions.Add(HideCardControl);
            transaction.Add(mainView.Id, cardControlFragment, "cardControlFragment");
            transaction.Commit();
        }

        public void HideCardControl()
        {
            // Does nothing before any card has been opened. After that it pops the last
            // BackActions entry, which assumes HideCardControl is still on top.
            if (cardControlFragment != null)
            {
                var transaction = ChildFragmentManager.BeginTransaction();
                ((LoggedInActivity)Activity).BackActions.RemoveAt(((LoggedInActivity)Activity).BackActions.Count - 1);
                transaction.Remove(cardControlFragment);
                transaction.Commit();
            }
        }
    }
}
