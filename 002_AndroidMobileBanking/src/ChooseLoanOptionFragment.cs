/*
 * Shows a list of loan payment options loaded through TransferManager, with a checkmark on
 * selectedOption. OnCreateView sets up the header, the back button and the list, then starts
 * LoadLoanOptions. When the load finishes, the strings are copied into options and bound through
 * ChooseLoanOptionAdapter. Tapping a row calls GoBack and then SelectOption with the row's
 * position and text, so the host must set both callbacks first.
 */
using DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace AndroidMobileBanking
{
    public class ChooseLoanOptionFragment : Fragment
    {
        public Action GoBack { get; set; }
        /// <summary>
        /// Replaced on every load, so any value set before the view is created is overwritten.
        /// </summary>
        public List<string> options { get; set; }
        /// <summary>
        /// Must be set before LoadLoanOptions runs, because it is passed to the adapter once; -1 or
        /// any value outside the list marks no row.
        /// </summary>
        public int selectedOption { get; set; }
        public Action<int, string> SelectOption { get; set; }

        private ProgressBar progressBar { get; set; }
        private ListView listView { get; set; }
        ChooseLoanOptionAdapter adapter { get; set; }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Transfers_ChooseFromList, container, false);

            view.SetBackgroundColor(Colors.ScreenBackgroundColor);
            var header = view.FindViewById<RelativeLayout>(Resource.Id.headerRL);
            header.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            var bottomText = view.FindViewById<TextView>(Resource.Id.bottom_text_textView);
            bottomText.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            var bottomImageBtn = view.FindViewById<ImageButton>(Resource.Id.bottom_imageButton);
            bottomImageBtn.Click += delegate
            {
                GoBack();
            };

            progressBar = view.FindViewById<ProgressBar>(Resource.Id.list_progressBar);
            listView = view.FindViewById<ListView>(Resource.Id.list_listView);
            if (Colors.IsDarkMode == true)
            {
                listView.SetBackgroundResource(Resource.Drawable.borderless_listview_dark);
            }
            listView.ItemClick += onItemSelected;

            LoadLoanOptions();

            return view;
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The text comes from GetRow because the adapter's GetItem returns null.
            var txt = ((ChooseLoanOptionAdapter)listView.Adapter).GetRow(e.Position);

            // GoBack runs first, so the host's SelectOption handler runs after the back navigation
            // call has returned.
            GoBack();
            SelectOption(e.Position, txt);
        }

        /// <summary>
        /// This method is async void, so the catch handles every failure. On an error the
        /// progress bar is hidden, a message is shown and the list stays empty.
        /// </summary>
        public async void LoadLoanOptions()
        {
            try
            {
                progressBar.Visibility = ViewStates.Visible;

                // The load runs on a worker thread so the UI thread stays responsive. After the
                // await, the code continues on the UI thread, where the views may be changed.
                await Task.Run(() => TransferManager.LoadLoanPaymentOptions(null));

                // ToList copies the strings, so later changes to
                // TransferManager.LoanOptionsStrings do not change the bound list.
                options = TransferManager.LoanOptionsStrings.ToList();

                adapter = new ChooseLoanOptionAdapter(Activity, options, selectedOption);
                listView.Adapter = adapter;
                adapter.NotifyDataSetChanged();

                progressBar.Visibility = ViewStates.Gone;
            }
            catch (Exception)
            {
                progressBar.Visibility = ViewStates.Gone;
                if (Activity != null)
                {
                    Toast.MakeText(Activity, "Unable to load loan payment options.", ToastLength.Long).Show();
                }
            }
        }
    }
}
