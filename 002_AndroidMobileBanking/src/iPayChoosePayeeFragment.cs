/*
 * Lets the user pick one payee from a list supplied by the host and returns it through callbacks.
 * The host fills payees, selectedPayee, GoBack and SelectPayee before the view is created.
 * OnCreateView applies the header colours, wires the back button and list taps, then LoadAccounts
 * binds an iPayPayeeAdapter. On a tap the payee is read from that adapter, GoBack runs, then
 * SelectPayee receives it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using DataAccess.wrBillPayService;
using System;
using System.Collections.Generic;

namespace AndroidMobileBanking
{
    public class iPayChoosePayeeFragment : AndroidX.Fragment.App.Fragment
    {
        public Action GoBack { get; set; }

        public List<Payee> payees { get; set; }
        public Payee selectedPayee { get; set; }
        /// <summary>
        /// Invoked after GoBack with the tapped payee; a null value throws NullReferenceException
        /// on the first tap.
        /// </summary>
        public Action<Payee> SelectPayee { get; set; }

        ListView listView { get; set; }

        iPayPayeeAdapter adapter { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = inflater.Inflate(Resource.Layout.fragment_ipay_choose_payee, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.headerview);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView title = view.FindViewById<TextView>(Resource.Id.title);
            title.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton back = view.FindViewById<ImageButton>(Resource.Id.back);
            back.Click += (a, c) =>
            {
                GoBack();
            };

            listView = view.FindViewById<ListView>(Resource.Id.listView1);
            listView.ItemClick += onItemSelected;

            LoadAccounts();

            return view;
        }

        /// <summary>
        /// Replaces the adapter rather than updating it, so the list matches payees and
        /// selectedPayee as they are at the call. Because listView is only assigned in
        /// OnCreateView, this must not run earlier.
        /// </summary>
        public void LoadAccounts()
        {
            adapter = new iPayPayeeAdapter(Activity, payees, selectedPayee);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row comes from the adapter on the sending list, not from payees. This local
            // hides the selectedPayee property, which is left unchanged.
            Payee selectedPayee = ((iPayPayeeAdapter)((ListView)sender).Adapter).GetRow(e.Position);
            GoBack();
            SelectPayee(selectedPayee);
        }
    }
}
