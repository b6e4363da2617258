/*
 * Binds a list of CardBlock records to rows of a card-control list. GetView builds each row from
 * the card at its position: the nickname, masked number and description, a logo chosen by
 * CardType, and a block overlay. The overlay is visible when the institution or the cardholder has
 * blocked the card. Callers fetch a typed card through GetRow, because GetItem returns null.
 */
using System.Linq;
using Android.Util;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.App;
using System;
using System.Collections.Generic;
using DataAccess;
using DeviceBanking.DTO;
using Android.Content;

namespace AndroidMobileBanking
{
	public class CardControlAdapter : BaseAdapter
	{
		private Activity context;
        /// <summary>
        /// Holds the caller's list by reference, and Count and GetRow index into it directly. Valid
        /// positions therefore run from 0 to Count-1.
        /// </summary>
        List<CardBlock> items { get; set; }

        public CardControlAdapter(Activity context, List<CardBlock> cards) : base()
		{
            this.context = context;
            this.items = cards;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            // Inflates a new row on every call, with attachToRoot false so the ListView attaches
            // it. The layout's root must be a RelativeLayout, or the cast throws.
            RelativeLayout v = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.rps_cardcontrol_row, parent, false);
            v.SetBackgroundColor(Colors.CellBackgroundColor);

            //Getting row pertaining to position
            CardBlock card = items.ElementAt(position);

            ImageView topImage = v.FindViewById<ImageView>(Resource.Id.topImageView);
            ImageView logoImage = v.FindViewById<ImageView>(Resource.Id.logoImageView);
            TextView nameTextView = v.FindViewById<TextView>(Resource.Id.nameTextView);
            nameTextView.SetTextColor(Colors.AccountCellTextColor);
            TextView maskTextView = v.FindViewById<TextView>(Resource.Id.maskTextView);
            maskTextView.SetTextColor(Colors.AccountCellTextColor);
            TextView descriptionTextView = v.FindViewById<TextView>(Resource.Id.descriptionTextView);
            descriptionTextView.SetTextColor(Colors.AccountCellSecondaryTextColor);
            ImageView overlayView = v.FindViewById<ImageView>(Resource.Id.cardOverlayView);

            // The top image's background must be a GradientDrawable, or this cast throws. Its fill
            // is then set to a fixed color.
            var background = (GradientDrawable)((ImageView)v.FindViewById(Resource.Id.topImageView)).Background;
            background.SetColor("#15304b".ParseColor());

            nameTextView.Text = card.Nickname;
            maskTextView.Text = card.MaskedNumber;
            descriptionTextView.Text = card.Description;

            // Any CardType not listed here leaves the layout's default logo. ATM cards use the
            // loan icon.
            switch (card.CardType)
            {
                case CardType.CreditCard:
                    logoImage.SetImageResource(Resource.Drawable.icon_credit_card);
                    break;
                case CardType.DebitCard:
                    logoImage.SetImageResource(Resource.Drawable.icon_new_debit_card);
                    break;
                case CardType.Certificate:
                    logoImage.SetImageResource(Resource.Drawable.icon_certificate);
                    break;
                case CardType.ATM:
                    logoImage.SetImageResource(Resource.Drawable.icon_loan);
                    break;
            }

            // In dark mode the logo gets a white backdrop and the overlay switches to its white
            // image. Otherwise the layout's defaults stay.
            if (Colors.IsDarkMode)
            {
                logoImage.SetBackgroundColor(Color.White);
                overlayView.SetImageResource(Resource.Drawable.card_block_overlay_white);
            }

            // Either block flag shows the overlay. Invisible, unlike Gone, keeps the overlay's
            // space in the row's layout.
            if (card.FIBlocked || card.CardHolderBlocked)
                overlayView.Visibility = ViewStates.Visible;
            else
                overlayView.Visibility = ViewStates.Invisible;

            return v;
		}

		public override int Count
		{
            get { return items.Count(); }
		}

        /// <summary>
        /// Returns the typed card for a position. ElementAt throws ArgumentOutOfRangeException for
        /// a position outside the list.
        /// </summary>
        public CardBlock GetRow(int position)
        {
            return items.ElementAt(position);
        }

		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}

		/// <summary>
		/// The id is the position itself, so an id follows the row's place in the list and not the
		/// card.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}
	}
}
