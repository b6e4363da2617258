/*
 * Feeds an ExpandableListView from an AccountSummary: each section is a group headed by its title,
 * and each row is a child showing title, date and data. Views are reused when Android passes a
 * convertView and inflated otherwise. GetGroupView expands each group whenever it is drawn, so
 * sections show open, and no child can be selected. ObjectRef wraps the managed section and row
 * objects so they can be returned where the Java adapter API expects a Java object.
 */
using System;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables.Shapes;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidMobileBanking;
using DataAccess;
using DeviceBanking.DTO;
using Java.Lang;
using Javax.Net.Ssl;

namespace AndroidMobileBanking
{
    public class AccountSummaryAdapter : BaseExpandableListAdapter
    {
        private Activity activityContext;

        private AccountSummary summary;

        public AccountSummaryAdapter(Activity context, AccountSummary sum)
        {
            activityContext = context;
            summary = sum;
        }

        public override Java.Lang.Object GetChild(int groupPos, int childPos)
        {
            return new ObjectRef<SummaryRow>(summary.Sections[groupPos].Rows[childPos]);
        }

        public override long GetChildId(int group, int child)
        {
            // Child and group ids are their positions, which HasStableIds declares stable.
            return child;
        }

        public override int GetChildrenCount(int group)
        {
            return summary.Sections[group].Rows.Count();
        }

        public override View GetChildView(int groupPos, int ChildPos, bool isLastChild, View convertView, ViewGroup parent)
        {
            View v = convertView;

            if (v == null)
            {
                v = (activityContext.LayoutInflater.Inflate(Resource.Layout.RowCell, parent, false) as LinearLayout);

            }

            // GET ROW
            SummaryRow row = summary.Sections[groupPos].Rows[ChildPos];

            // ROW NAME
            TextView nameView = v.FindViewById<TextView>(Resource.Id.name);
            nameView.Text = row.Title;

            // ROW DATE
            TextView dateView = v.FindViewById<TextView>(Resource.Id.date);
            // A null date gives an empty string, and a trailing space is appended in both cases.
            dateView.Text = (row.Date == null ? string.Empty : row.Date.Value.ToShortDateString()) + " ";

            // ROW DATA
            TextView dataView = v.FindViewById<TextView>(Resource.Id.data);
            dataView.Text = row.Data;

            nameView.SetTextColor(Colors.BlackWhiteTextColor);
            dateView.SetTextColor(Colors.BlackWhiteTextColor);
            dataView.SetTextColor(Colors.BlackWhiteTextColor);

            return v;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new ObjectRef<SummarySection>(summary.Sections[groupPosition]);
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPos, bool isExpanded, View convertView, ViewGroup parent)
        {
            View v = convertView;

            // GET SECTION
            SummarySection section = summary.Sections[groupPos];

            if (v == null)
            {
                // CREATE HEADER
                v = (activityContext.LayoutInflater.Inflate(Resource.Layout.HeaderCell, parent, false) as TextView);
            }

            // SET HEADER TEXT
            TextView header = (TextView)v;
            header.Text = section.Header;

            header.SetTextColor(Colors.BlackWhiteTextColor);

			// Assumes the parent is an ExpandableListView; expanding here opens each group every
			// time its header is drawn.
			var listview = (ExpandableListView)parent;
			listview.ExpandGroup(groupPos);

            return v;
        }

        public override int GroupCount
        {
            get
            {
                return summary.Sections.Count();
            }
        }

        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // Rows are display only; returning false keeps every child from being selected.
            return false;
        }
    }

	/// <summary>
	/// Wraps a managed value in a Java.Lang.Object so it can pass through Android APIs typed on
	/// Java objects; the wrapped value is read back through Value.
	/// </summary>
	public class ObjectRef<T> : Java.Lang.Object
	{
		public T Value { get; private set; }
		public ObjectRef(T value) { Value = value; }
	}
}
