/*
 * Binds the visible accounts to RecyclerView cards. Each card shows a name, masked number,
 * available balance, warning text and a real-time balance split into sign, dollars and cents, plus
 * a coloured badge and an icon chosen by account type. Hidden accounts are filtered out once in
 * the constructor. Click handlers are attached per holder in OnCreateViewHolder and read the
 * account stored on the holder during binding, so a recycled card reports the account it currently
 * shows.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Color = Android.Graphics.Color;
using DeviceBanking.DTO;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using static AndroidMobileBanking.AndroidMobileBanking;

namespace AndroidMobileBanking
{
	public class AccountsAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
	{
		/// <summary>
		/// A new list, built by the constructor, holding only accounts whose IsHidden is false;
		/// later changes to the caller's list do not reach it.
		/// </summary>
		public List<Account> accounts;
		Android.Text.SpannableString actSpan;
		Android.Text.SpannableString summSpan;

		Action<Account> RowClicked;

		public override int ItemCount
		{
			get { return accounts.Count; }
		}

		public AccountsAdapter(List<Account> acctslist, Action<Account> onItemSelected)
		{
			accounts = acctslist.Where(a => a.IsHidden == false).ToList();

			actSpan = new Android.Text.SpannableString("View Activity ");
			summSpan = new Android.Text.SpannableString("View Summary ");
			// The span ends one short of the length to leave the trailing space plain. "View
			// Activity " has length 14, so the range 0 to 13 (end exclusive) underlines "View
			// Activity".
			actSpan.SetSpan(new UnderlineSpan(), 0, actSpan.Length() - 1, 0);
			summSpan.SetSpan(new UnderlineSpan(), 0, summSpan.Length() - 1, 0);

			RowClicked = onItemSelected;
		}

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AccountCell, parent, false);

			AccountViewHolder holder = new AccountViewHolder(itemView);
			holder.ItemView.Click += (sender, e) =>
			{
				RowClicked.Invoke(holder.account);
			};

			return holder;
		}

		public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
		{
			AccountViewHolder vh = (AccountViewHolder)holder;
			Account acct = accounts[position];
			vh.account = acct;

			// Only dark mode sets a background here; in light mode the layout's own background
			// stays.
			if (Colors.IsDarkMode)
			{
				vh.View.SetBackgroundResource(Resource.Drawable.CellBG_dark);
			}

			// Falls back to ModuleDisplayName when NickName is null or empty.
			if (string.IsNullOrEmpty(acct.NickName)) { 
				vh.nickNameTextView.Text = acct.ModuleDisplayName;
			} else {
				vh.nickNameTextView.Text = acct.NickName;
			}
			vh.accountTextView.Text = acct.MaskedNumber;

			// The available balance uses the "C" currency format of the current culture, unlike
			// the real-time balance below.
			vh.balanceTextView.Text = "Available: " + acct.AvailBal.ToString("C");
			vh.warningTextTextView.Text = acct.WarningText;
			double bal = acct.RealTimeBal;
			string balAsString = "";

			// The sign is shown in its own view, so the amount is made positive before formatting.
			// For example, -12.50 becomes "12.50" with minusTextView visible.
			if (bal < 0)
			{
				// Invariant culture fixes "," as the group separator and "." as the decimal point,
				// which the Substring split below relies on.
				balAsString = (bal * -1d).ToString("N2", CultureInfo.InvariantCulture);
				vh.minusTextView.Visibility = Android.Views.ViewStates.Visible;
			} else {
				balAsString = (bal.ToString("N2", CultureInfo.InvariantCulture));
				vh.minusTextView.Visibility = Android.Views.ViewStates.Gone;
			}

			// The amount has exactly two decimals. For example, "1,234.56" gives dollars "1,234"
			// (drop the last 3 chars) and cents "56" (last 2 chars).
			vh.dollarTextView.Text = balAsString.Substring(0, balAsString.Length - 3);
			vh.centsTextView.Text = balAsString.Substring(balAsString.Length - 2, 2);

				
			// Badge colour and icon are chosen by type. The two loan types share one colour, as do
			// the three line-of-credit types, and each case picks a dark icon variant in dark
			// mode. Types not listed leave the badge and icon unchanged.
			GradientDrawable shape;
			int image;

			switch (acct.Type)
			{
				case AcctType.Checking:
					// The badge's background drawable is recoloured in place, which requires it to
					// be a GradientDrawable.
					shape = (GradientDrawable)vh.View.FindViewById<ImageView>(Resource.Id.accountImageLayout).Background;
					shape.SetColor(ParseColor("#2eabc9"));
					image = Colors.IsDarkMode ? Resource.Drawable.BlueChecking_dark : Resource.Drawable.BlueChecking;
						vh.View.FindViewById<ImageView>(Resource.Id.accountImage).SetImageResource(image);
					break;
				case AcctType.Savings:
					shape = (GradientDrawable)vh.View.FindViewById<ImageView>(Resource.Id.accountImageLayout).Background;
					shape.SetColor(ParseColor("#119714"));
					image = Colors.IsDarkMode ? Resource.Drawable.GreenSavings_dark : Resource.Drawable.GreenSavings;
					vh.View.FindViewById<ImageView>(Resource.Id.accountImage).SetImageResource(image);
					break;
				case AcctType.CertificateOfDeposit:
					shape = (GradientDrawable)vh.View.FindViewById<ImageView>(Resource.Id.accountImageLayout).Background;
					shape.SetColor(ParseColor("#aec326"));
					image = Colors.IsDarkMode ? Resource.Drawable.YellowCD_dark : Resource.Drawable.YellowCD;
					vh.View.FindViewById<ImageView>(Resource.Id.accountImage).SetImageResource(image);
					break;
				case AcctType.PersonalLoan:
				case AcctType.Mortgage:
					shape = (GradientDrawable)vh.View.FindViewById<ImageView>(Resource.Id.accountImageLayout).Background;
					shape.SetColor(ParseColor("#b72d2a"));
					image = Colors.IsDarkMode ? Resource.Drawable.RedHouse_dark : Resource.Drawable.RedHouse;
					vh.View.FindViewById<ImageView>(Resource.Id.accountImage).SetImageResource(image);
					break;
				case AcctType.CreditCard:
					shape = (GradientDrawable)vh.View.FindViewById<ImageView>(Resource.Id.accountImageLayout).Background;
					shape.SetColor(ParseColor("#d85e13"));
					image = Colors.IsDarkMode ? Resource.Drawable.OrangeCreditCard_dark : Resource.Drawable.OrangeCreditCard;
					vh.View.FindViewById<ImageView>(Resource.Id.accountImage).SetImageResource(image);
					break;
				case AcctType.LOC:
				case AcctType.LOC_AddOn:
				case AcctType.LOC_BaseAcct:
					shape = (GradientDrawable)vh.View.FindViewById<ImageView>(Resource.Id.accountImageLayout).Background;
					shape.SetColor(ParseColor("#885bb2"));
					image = Colors.IsDarkMode ? Resource.Drawable.PurpleLoc_dark : Resource.Drawable.PurpleLoc;
					vh.View.FindViewById<ImageView>(Resource.Id.accountImage).SetImageResource(image);
					break;
			}
		}

		/// <summary>
		/// Looks up all of the card's text views once and sets their colours at creation, so
		/// binding only sets text and visibility.
		/// </summary>
		public class AccountViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
		{
			public View View { get; set; }

			public Account account { get; set; }

			public TextView nickNameTextView { get; set; }
			public TextView accountTextView { get; set; }
			public TextView balanceTextView { get; set; }
			public TextView warningTextTextView { get; set; }
			public TextView minusTextView { get; set; }
			/// <summary>
			/// Only coloured here; binding never changes its text.
			/// </summary>
			public TextView dollarSignTextView { get; set; }
			public TextView dollarTextView { get; set; }
			public TextView centsTextView { get; set; }

			public AccountViewHolder(View itemView) : base(itemView)
			{
				View = itemView;

				nickNameTextView = base.ItemView.FindViewById<TextView>(Resource.Id.cellTitle);
				accountTextView = base.ItemView.FindViewById<TextView>(Resource.Id.cellAccountNumber);
				balanceTextView = base.ItemView.FindViewById<TextView>(Resource.Id.cellBalance);
				warningTextTextView = base.ItemView.FindViewById<TextView>(Resource.Id.cellLine);
				minusTextView = base.ItemView.FindViewById<TextView>(Resource.Id.minusTextView);
				dollarSignTextView = base.ItemView.FindViewById<TextView>(Resource.Id.currencyTextView);
				dollarTextView = base.ItemView.FindViewById<TextView>(Resource.Id.dollarAmount);
				centsTextView = base.ItemView.FindViewById<TextView>(Resource.Id.centsAmount);

				nickNameTextView.SetTextColor(Colors.AccountCellTextColor);
				accountTextView.SetTextColor(Colors.AccountCellTextColor);
				balanceTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);
				minusTextView.SetTextColor(Colors.CurrencyTextColor);
				dollarSignTextView.SetTextColor(Colors.CurrencyTextColor);
				dollarTextView.SetTextColor(Colors.CurrencyTextColor);
				centsTextView.SetTextColor(Colors.CurrencyTextColor);
			}
		}
	}
}
