/*
 * Shows a list of dates for the host to pick from and reports the tapped date back through
 * callbacks. The host sets dates, selectedDate, GoBack and SelectDate before the view is created.
 * OnCreateView colours the header from Settings.Instance, then LoadAccounts binds the values to an
 * iPayDateAdapter. A tap reads the row from that adapter, calls GoBack, then passes the date to
 * SelectDate.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace AndroidMobileBanking
{
    public class iPayChooseDateFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Runs on the back button and before every selection; if the host leaves it unset,
        /// invoking it throws NullReferenceException.
        /// </summary>
        public Action GoBack { get; set; }

        public List<DateTime> dates { get; set; }
        public DateTime selectedDate { get; set; }
        public Action<DateTime> SelectDate { get; set; }

        ListView listView { get; set; }

        iPayDateAdapter adapter { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = inflater.Inflate(Resource.Layout.fragment_ipay_choose_account, container, false);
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
        /// Builds a fresh adapter from the current dates and selectedDate, so calling it again
        /// after the host changes them redraws the list. Before OnCreateView, listView is null and
        /// this throws.
        /// </summary>
        public void LoadAccounts()
        {
            adapter = new iPayDateAdapter(Activity, dates, selectedDate);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // This local shadows the selectedDate property, which keeps its earlier value.
            DateTime selectedDate = ((iPayDateAdapter)((ListView)sender).Adapter).GetRow(e.Position);
            GoBack();
            SelectDate(selectedDate);
        }
    }
}
