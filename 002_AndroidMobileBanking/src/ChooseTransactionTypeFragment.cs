/*
 * Lets the user pick a transaction type from Debit, Credit, Tax and Check, shown in that order.
 * The host sets selectedTransactionType, GoBack and SelectTransactionType before the view is
 * created. The adapter marks the current type with a check. A tap closes this screen through
 * GoBack and then reports the tapped type through SelectTransactionType.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System.Collections.Generic;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChooseTransactionTypeFragment : Fragment
    {
        /// <summary>
        /// Supplied by the host and called by both the back button and a row tap, so it must be set
        /// before either can happen.
        /// </summary>
        public Action GoBack { get; set; }
        public List<string> options { get; set; }
		public TransactionTypes selectedTransactionType { get; set; }
        /// <summary>
        /// Receives the tapped type after GoBack has run, and must be set before any row is tapped.
        /// </summary>
        public Action<TransactionTypes> SelectTransactionType { get; set; }
        ListView listView { get; set; }
        ChooseTransactionTypeAdapter adapter { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ChooseTransactionType, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout headerView = view.FindViewById<RelativeLayout>(Resource.Id.headerView);
            headerView.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerLabel = view.FindViewById<TextView>(Resource.Id.headerLabel);
            headerLabel.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += (s, e) =>
            {
                GoBack();
            };

            listView = view.FindViewById<ListView>(Resource.Id.listView);
            listView.ItemClick += onItemSelected;
            listView.SetBackgroundColor(Colors.CellBackgroundColor);

            // The order of this list sets the row order and the positions that GetRow maps back to
            // types.
            List<TransactionTypes> allTypes = new List<TransactionTypes>() { TransactionTypes.Debit, TransactionTypes.Credit, TransactionTypes.Tax, TransactionTypes.Check };
            adapter = new ChooseTransactionTypeAdapter(Activity, allTypes, selectedTransactionType);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();

            return view;
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            TransactionTypes item = ((ChooseTransactionTypeAdapter)listView.Adapter).GetRow(e.Position);
            // GoBack runs before the selection is reported, so the host's close step happens
            // before its selection handler.
            GoBack();
            SelectTransactionType(item);
        }
    }
}
