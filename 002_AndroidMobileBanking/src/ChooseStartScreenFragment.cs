/*
 * Lets the user choose between two fixed start screens, "Accounts Screen" and "Shortcuts Screen",
 * shown in a ListView. The host sets GoBack and SelectStartScreen before the view is created. The
 * adapter gets the current value from Settings.Instance.StartScreen to mark the current choice; it
 * does not use the selectedStartScreen property. Tapping a row calls GoBack and then passes that
 * row's string to SelectStartScreen. The back button only calls GoBack and reports nothing. Header
 * and list colours come from Settings and Colors.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.Gms.Common;
using Android.Graphics;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChooseStartScreenFragment : AndroidX.Fragment.App.Fragment
    {
        public Action GoBack { get; set; }

        public string selectedStartScreen { get; set; }

        public Action<string> SelectStartScreen { get; set; }


        private ListView listView { get; set; }
        private ChooseStartScreenAdapter adapter { get; set; }

        /// <summary>
        /// The options shown, in display order; the string of the tapped row is what
        /// SelectStartScreen receives.
        /// </summary>
        private List<string> startScreens = new List<string>() { "Accounts Screen", "Shortcuts Screen" };

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentChooseStartScreen, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.HeaderRelativeLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView textViewTitle = view.FindViewById<TextView>(Resource.Id.TitleTextView);
            textViewTitle.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.BackButton);

            backButton.Click += (object sender, EventArgs e) =>
            {
                GoBack();
            };

            TextView textViewSubTitle = view.FindViewById<TextView>(Resource.Id.subTitleTextView);
            textViewSubTitle.SetTextColor(Colors.AccountCellTextColor);

            listView = view.FindViewById<ListView>(Resource.Id.LayoutList);
            listView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(onItemSelected);
            if (Colors.IsDarkMode) listView.SetBackgroundResource(Resource.Drawable.border_line_dark);

            // HeaderIconsLight must parse as "true" or "false"; Boolean.Parse throws on any other
            // text. It picks the light or dark back icon to contrast with the header colour.
            if (Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.back_light);
            }
            else
            {
                backButton.SetImageResource(Resource.Drawable.back_dark);
            }

            LoadStartScreens();

            return view;
        }

        public void LoadStartScreens()
        {
            // The current setting is passed in so the adapter can mark the screen already in use.
            adapter = new ChooseStartScreenAdapter(Activity, startScreens, Settings.Instance.StartScreen);
            listView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Reads the row through the adapter set on the list; e.Position indexes startScreens,
            // so 0 gives "Accounts Screen".
            string selectedLocation = ((ChooseStartScreenAdapter)listView.Adapter).GetRow(e.Position);
            // GoBack runs before the choice is reported, so the caller receives the selection
            // after navigation back has been requested.
            GoBack();
            SelectStartScreen(selectedLocation);
        }
    }
}
