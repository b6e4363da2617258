/*
 * Shows a full-screen account picker. The caller fills in accounts, selectedAccount,
 * showAvailableBalance, GoBack and SelectAccount. OnCreateView and LoadAccounts read these to
 * theme the header and build a ChooseAccountAdapter over the list. Tapping a row leaves the screen
 * through GoBack and then hands the chosen account to SelectAccount.
 */
using System;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using DataAccess;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using DeviceBanking.DTO;
using Android.Widget;
using static Android.Icu.Text.ListFormatter;

namespace AndroidMobileBanking
{
    public class ChooseAccountFragment : Fragment
    {
        /// <summary>
        /// The constructor takes no arguments, so all the public members must be set before the
        /// view is created. accounts must be non-null because the adapter filters it.
        /// </summary>
        public Action GoBack { get; set; }
        public List<Account> accounts { get; set; }
        public Account selectedAccount { get; set; }
        public Action<Account> SelectAccount { get; set; }
        public bool showAvailableBalance { get; set; } = false;
        private RecyclerView recyclerView { get; set; }
        private ChooseAccountAdapter adapter { get; set; }
        public ChooseAccountFragment()
        {
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.chooseaccount, container, false);

            // Set Colors
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            var headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.chooseaccount_header);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));
            var titleView = view.FindViewById<TextView>(Resource.Id.chooseaccount_title);
            titleView.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var backButton = view.FindViewById<ImageButton>(Resource.Id.chooseaccount_back_button);
            backButton.Click += (a, c) => GoBack();

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.chooseaccount_recyclerview);
            recyclerView.HasFixedSize = true; // For performance
            recyclerView.AddItemDecoration(new DividerItemDecoration(recyclerView.Context, DividerItemDecoration.Vertical));
            if (Colors.IsDarkMode)
            {
                recyclerView.SetBackgroundColor(Colors.CellBackgroundColor);
            }

            // Only the black arrow is set here; in the light case the image from the layout is
            // kept.
            if (!bool.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.arrow_left_black);
            }
            LoadAccounts();


            return view;
        }

        /// <summary>
        /// GoBack runs before SelectAccount, so the selection callback executes after leaving the
        /// screen has been requested.
        /// </summary>
        private void onItemSelected(Account item)
        {
            GoBack();
            SelectAccount(item);
        }

        /// <summary>
        /// Each call builds a new adapter from the current member values, so changing accounts or
        /// selectedAccount and calling this again refreshes the list. It requires recyclerView, so
        /// it is valid only after OnCreateView has run.
        /// </summary>
        public void LoadAccounts()
        {
            adapter = new ChooseAccountAdapter(accounts, onItemSelected, selectedAccount, showAvailableBalance);

            recyclerView.SetAdapter(adapter);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            adapter.NotifyDataSetChanged();
        }
    }
}
