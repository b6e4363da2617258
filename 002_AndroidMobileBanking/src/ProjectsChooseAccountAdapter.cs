using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Check-box list of the accounts a project step offers. The check boxes write straight into
    /// the items' Selected flags, and items is the list passed in, so the step reads the choice
    /// from its own account objects. With singleSelect true, checking one row clears the others;
    /// null or false lets any number stay checked.
    /// </summary>
    public class ProjectsChooseAccountAdapter : BaseAdapter
    {
        Activity context;

        public List<ProjectChooseAccount> items { get; set; }

        bool SingleSelect { get; set; }

        public ProjectsChooseAccountAdapter(
            Activity context,
            List<ProjectChooseAccount> accts,
            bool? singleSelect)
            : base()
        {
            this.context = context;
            this.items = accts;
            this.SingleSelect = singleSelect == true;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items.ElementAt(position);

            // A new row is inflated on every call, so each row gets a fresh handler.
            RelativeLayout view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.AccountRow, parent, false);

            view.SetBackgroundColor(Colors.CellBackgroundColor);

            var descriptionText = view.FindViewById<TextView>(Resource.Id.rowLabel);
            descriptionText.Text = item.DisplayName;
            descriptionText.SetTextColor(Colors.AccountCellTextColor);

            var secondText = view.FindViewById<TextView>(Resource.Id.rowLabel2);
            secondText.Visibility = ViewStates.Gone;

            var checkBox = view.FindViewById<CheckBox>(Resource.Id.checkBox);

            CompoundButtonCompat.SetButtonTintList(checkBox, ColorStateList.ValueOf(Colors.TextOnBackgroundColor));

            checkBox.Checked = item.Selected;

            checkBox.CheckedChange += (sender, e) =>
            {
                if (SingleSelect && e.IsChecked)
                {
                    foreach (var x in items)
                        x.Selected = false;

                    // A redraw shows the other rows cleared.
                    item.Selected = true;
                    NotifyDataSetChanged();
                }
                else
                {
                    item.Selected = e.IsChecked;
                }
            };

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        public ProjectChooseAccount GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Callers use items or GetRow for the data object; this always returns null.
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
