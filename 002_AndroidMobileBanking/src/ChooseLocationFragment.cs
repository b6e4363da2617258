/*
 * Lets the user pick travel memo destinations from a recycler list and reports the outcome through
 * the select callback. The host must set dests, selectedDest, select and GoBack before the view is
 * created, because OnCreateView uses all of them. LoadLocations first copies the entries of
 * selectedDest into tempDest, then hands selectedDest itself to the adapter. The back button
 * reports the copy, which holds the selection as it was on entry, so it undoes changes. The done
 * button reports the selectedDest instance the adapter was given. Both buttons then call GoBack.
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
    public class ChooseLocationFragment : AndroidX.Fragment.App.Fragment
    {
        public Action GoBack { get; set; }

        public List<TravelMemoDestination> dests { get; set; }

        public Action<List<TravelMemoDestination>> select { get; set; }

        public List<TravelMemoDestination> selectedDest { get; set; }

        /// <summary>
        /// A snapshot of selectedDest taken in LoadLocations; a separate list holding the same
        /// items, so the back button can return the selection as it was on entry.
        /// </summary>
        List<TravelMemoDestination> tempDest = new List<TravelMemoDestination>();

        private RecyclerView recyclerView { get; set; }

        private ChooseLocationAdapter adapter { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentChooseLocations, container, false);
            view.SetBackgroundColor(Colors.ScreenBackgroundColor);

            RelativeLayout headerLayout = view.FindViewById<RelativeLayout>(Resource.Id.HeaderRelativeLayout);
            headerLayout.SetBackgroundColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderBackgroundColor));

            TextView textViewTitle = view.FindViewById<TextView>(Resource.Id.TitleTextView);
            textViewTitle.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));

            ImageButton backButton = view.FindViewById<ImageButton>(Resource.Id.BackButton);
            backButton.Click += (object sender, EventArgs e) =>
            {
                // Reporting the snapshot before GoBack hands the caller the original selection,
                // undoing changes made in the list.
                select(tempDest);
                GoBack();
            };

            recyclerView = view.FindViewById<RecyclerView>(Resource.Id.LayoutList);
            if (Colors.IsDarkMode) recyclerView.SetBackgroundColor(Colors.CellBackgroundColor);

            // HeaderIconsLight must parse as "true" or "false"; Boolean.Parse throws on any other
            // text. When it is false, the dark back icon is used.
            if (!Boolean.Parse(Settings.Instance.HeaderIconsLight))
            {
                backButton.SetImageResource(Resource.Drawable.back_dark);
            }

            Button button = view.FindViewById<Button>(Resource.Id.doneButton);
            button.SetTextColor(AndroidMobileBanking.ParseColor(Settings.Instance.HeaderTextColor));
            button.Click += (object sender, EventArgs e) =>
            {
                // Reports the same list instance that was passed to the adapter, so it carries
                // whatever the list screen changed in it.
                select(selectedDest);
                GoBack();
            };

            LoadLocations();

            return view;
        }

        void onItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        public void LoadLocations()
        {
            // Copies the entries before the adapter receives selectedDest, so later changes to
            // that list do not reach tempDest; a null selectedDest would throw here.
            foreach (var item in selectedDest)
                tempDest.Add(item);

            adapter = new ChooseLocationAdapter(Activity, dests, selectedDest);
            recyclerView.SetAdapter(adapter);
            // The layout manager is set so the RecyclerView lays out its rows as a vertical list.
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            adapter.NotifyDataSetChanged();
        }
    }
}
