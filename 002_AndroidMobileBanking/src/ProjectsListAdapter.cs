using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    /// <summary>
    /// List adapter for the customer's projects. A title entry is drawn as a section header;
    /// every other project shows its name, date and status.
    /// </summary>
    public class ProjectsListAdapter : BaseAdapter
    {
        Activity context;
        List<Project> items;

        public ProjectsListAdapter(Activity context, List<Project> projects) : base()
        {
            this.context = context;
            this.items = projects;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items.ElementAt(position);

            // A new row is inflated on every call, because title and project rows use different
            // layouts.
            if (item.IsTitle)
            {
                TextView header = context.LayoutInflater.Inflate(Resource.Layout.HeaderCell, parent, false) as TextView;
                header.Text = item.Name;
                header.SetTextColor(Colors.BlackWhiteTextColor);
                return header;
            }

            LinearLayout view = context.LayoutInflater.Inflate(Resource.Layout.RowCell, parent, false) as LinearLayout;
            view.SetBackgroundColor(Colors.CellBackgroundColor);

            TextView nameView = view.FindViewById<TextView>(Resource.Id.name);
            nameView.Text = item.Name;
            nameView.SetTextColor(Colors.AccountCellTextColor);

            TextView dateView = view.FindViewById<TextView>(Resource.Id.date);
            dateView.Text = item.Date.ToShortDateString() + " ";
            dateView.SetTextColor(Colors.AccountCellTextColor);

            TextView dataView = view.FindViewById<TextView>(Resource.Id.data);
            dataView.Text = item.Status;
            dataView.SetTextColor(Colors.AccountCellTextColor);

            return view;
        }

        public override int Count
        {
            get { return items.Count(); }
        }

        public Project GetRow(int position)
        {
            return items.ElementAt(position);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // Callers read projects through GetRow; this always returns null.
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }
    }
}
