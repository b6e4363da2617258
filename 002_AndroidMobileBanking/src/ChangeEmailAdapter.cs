/*
 * Binds a list of email address pairings to a list view. Each row shows the address, the pairing's
 * first alert after "Used for: ", and the alert count in brackets. GetItem returns null, so
 * callers read the pairing behind a tapped row through GetRow.
 */
using System;
using System.Linq;

using Android.App;
using Android.Views;
using Android.Widget;

using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
	public class ChangeEmailAdapter : BaseAdapter
	{
		Activity context;
		System.Collections.Generic.List<EmailAddressPairing> pairings { get; set; }

		public ChangeEmailAdapter(Activity context, System.Collections.Generic.List<EmailAddressPairing> pairs) : base()
		{
			this.context = context;
			this.pairings = pairs;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// convertView is not reused, so a new cell is inflated for every row the list asks
			// for.
			View view = context.LayoutInflater.Inflate(Resource.Layout.ChangeEmailCell, parent, false);
			View row = view;

			EmailAddressPairing pairing = pairings.ElementAt(position);

			TextView headerTextView = row.FindViewById<TextView>(Resource.Id.textViewHeader);
			headerTextView.Text = pairing.EmailAddress;
			headerTextView.SetTextColor(Colors.AccountCellTextColor);

			TextView descriptionTextView = row.FindViewById<TextView>(Resource.Id.textViewDescription);
			// Only the first alert is named here, which needs Alerts to hold at least one entry;
			// for example, three alerts show the first one and "[3]".
			descriptionTextView.Text = "Used for: " + pairing.Alerts[0];
			descriptionTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			TextView countTextView = row.FindViewById<TextView>(Resource.Id.textViewCount);
			countTextView.Text = "[" + pairing.Alerts.Count.ToString() + "]";
			countTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);

			// Only dark mode swaps in the gray arrow; otherwise the layout's own image stays.
			if (Colors.IsDarkMode)
			{
				var arrowImageView = row.FindViewById<ImageView>(Resource.Id.imageViewArrow);
				arrowImageView.SetImageResource(Resource.Drawable.grayarrow);
			}

			return row;
		}
		public override int Count
		{
			get { return pairings.Count(); }
		}

		public EmailAddressPairing GetRow(int position)
		{
			return pairings.ElementAt(position);
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		public override long GetItemId(int position)
		{
			return position;
		}
	}
}
