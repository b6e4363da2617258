using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Widget;
using DeviceBanking.DTO;
using static AndroidMobileBanking.LoggedInActivity;

/*
 * Description: Handles loading the ChooseMobileProviderFragment.axml layout that is used when selecting
 *              a mobile provider when using mobile phone delivery for p2p payment.
 */
namespace AndroidMobileBanking
{
    /// <summary>
    /// Lists carriers for text delivery. GoBack, SelectMobileProvider and mobileProviders must be
    /// set before the view is created or used.
    /// </summary>
    public class ChooseMobileProviderFragment : Fragment
    {
        #region Properties

        // Delegate action to return to the previous fragment.
        public Action GoBack { get; set; }
        // A list of MobileProviders to display for the user select.
        public List<MobileProvider> mobileProviders { get; set; }
        // The pre-selected MobileProvider if any.
        public MobileProvider selectedMobileProvider { get; set; }
        // Delegate action to be used when the selected MobileProvider is clicked.
        public Action<MobileProvider> SelectMobileProvider { get; set; }

        // Listview of MobileProviders.
        private ListView listView { get; set; }

        // Adapter for displaying the list of MobileProviders.
        private ChooseMobileProviderAdapter adapter { get; set; }
        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        // Inflate main view and set default values for design. Load the list of MobileProviders.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.ChooseMobileProviderFragment, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            // Set design aspects.
            RelativeLayout header = view.FindViewById<RelativeLayout>(Resource.Id.headerRelativeLayout);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            TextView headerText = view.FindViewById<TextView>(Resource.Id.headerText);
            headerText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            backButton.Click += delegate
            {
                GoBack();
            };

            listView = view.FindViewById<ListView>(Resource.Id.listview);
            listView.ItemClick += onItemSelected;
            listView.SetBackgroundColor(Colors.CellBackgroundColor);

            // A null mobileProviders would make Count throw when the list binds.
            adapter = new ChooseMobileProviderAdapter(this.Activity, mobileProviders,
                selectedMobileProvider);

            listView.Adapter = adapter;

            adapter.NotifyDataSetChanged();
            return view;
        }

        // Handle when a MobileProvider is selected and trigger the select mobile provider
        // event handler: SelectMobileProvider.
        private void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            MobileProvider provider = ((ChooseMobileProviderAdapter)listView.Adapter).GetRow(e.Position);

            // The picker is closed before the choice is passed to the host.
            GoBack();
            SelectMobileProvider(provider);
        }
    }
}
