/*
 * Offers a list of rush options and hands the tapped one back to the host. The host assigns
 * rushOptions, selectedRushOption, GoBack and SelectRushOption before the view exists, because
 * OnCreateView reads them through LoadRushOptions. After styling the header and hooking the back
 * button, it attaches list taps and binds an iPayRushAdapter. A tap takes the option at that
 * position from the adapter, invokes GoBack, then passes the option to SelectRushOption.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using DataAccess.wrBillPayService;
using System;
using System.Collections.Generic;

namespace AndroidMobileBanking
{
    public class iPayChooseRushFragment : AndroidX.Fragment.App.Fragment
    {
        public Action GoBack { get; set; }

        /// <summary>
        /// Read only when LoadRushOptions runs, so later changes show only after another call.
        /// </summary>
        public List<RushOptions> rushOptions { get; set; }
        public RushOptions selectedRushOption { get; set; }
        public Action<RushOptions> SelectRushOption { get; set; }

        ListView listView { get; set; }

        iPayRushAdapter adapter { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = inflater.Inflate(Resource.Layout.fragment_ipay_choose_rush, container, false);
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

            LoadRushOptions();

            return view;
        }

        /// <summary>
        /// Needs listView from OnCreateView, otherwise it throws. Each call creates a new adapter
        /// from the current rushOptions and selectedRushOption.
        /// </summary>
        public void LoadRushOptions()
        {
            adapter = new iPayRushAdapter(Activity, rushOptions, selectedRushOption);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Shadows the selectedRushOption property; the property keeps its old value after a
            // tap.
            RushOptions selectedRushOption = ((iPayRushAdapter)((ListView)sender).Adapter).GetRow(e.Position);
            GoBack();
            // Runs after GoBack; if this callback is unset, the tap throws NullReferenceException
            // once GoBack has already run.
            SelectRushOption(selectedRushOption);
        }
    }
}
