/*
 * Adapts scheduled bill payments for a list view, with one row per payment showing the payee,
 * date, amount and a method icon. GetView splits each amount into whole-dollar and cent views and
 * shows the minus sign in a separate view. It picks the icon colors by whether the payment method
 * is Transfer. Callers read a row's payment through GetRow, because GetItem returns null.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DataAccess.wrBillPayService;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace AndroidMobileBanking
{
    public class iPayScheduledAdapter : BaseAdapter
    {
        private Activity context;
        private List<Payment> payments;
        public iPayScheduledAdapter(Activity context, List<Payment> thePayments)
        {
            this.context = context;
            payments = thePayments;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Each call inflates a fresh row and ignores convertView.
            var view = (RelativeLayout)context.LayoutInflater.Inflate(Resource.Layout.iPayScheduledCellLayout, parent, false);

            var payment = payments.ElementAt(position);
            var payeeTextView = view.FindViewById<TextView>(Resource.Id.ipayscheduledpayeetextview);
            payeeTextView.Text = payment.ToName + " " + payment.ToNumber;
            payeeTextView.SetTextColor(Colors.AccountCellTextColor);
            var dateTextView = view.FindViewById<TextView>(Resource.Id.ipayscheduleddatetextview);
            dateTextView.Text = payment.Date.ToShortDateString();
            dateTextView.SetTextColor(Colors.DescriptionSecondaryTextColor);
            var amountDecimal = payment.Amount;
            var amountString = "";
            // A negative amount is formatted by its absolute value and the minus is shown by its
            // own view; for a non-negative amount that view is set to Gone so it takes no space.
            if (amountDecimal < 0)
            {
                // N2 with the invariant culture always gives comma group separators and a period
                // with exactly two decimals; for example, -1234.5 becomes 1,234.50.
                amountString = (amountDecimal * -1).ToString("N2", CultureInfo.InvariantCulture);
                view.FindViewById<TextView>(Resource.Id.ipayscheduledamountnegativesign).Visibility = ViewStates.Visible;
            }
            else
            {
                amountString = amountDecimal.ToString("N2", CultureInfo.InvariantCulture);
                view.FindViewById<TextView>(Resource.Id.ipayscheduledamountnegativesign).Visibility = ViewStates.Gone;
            }
            // The amount carries no currency symbol; a separate dollar sign view shows it.
            var amountColorTextView = view.FindViewById<TextView>(Resource.Id.ipayscheduledamountnegativesign);
            // This is the same minus-sign view toggled above; here only its color is set.
            amountColorTextView.SetTextColor(Colors.CurrencyTextColor);
            var dollarAmountTextView = view.FindViewById<TextView>(Resource.Id.ipayscheduledamountdollarsigntextview);
            dollarAmountTextView.SetTextColor(Colors.CurrencyTextColor);
            var dollarTextView = view.FindViewById<TextView>(Resource.Id.ipayscheduledamountdollartextview);
            // Dropping the last three characters removes the period and cents, so 1,234.50 gives
            // 1,234.
            dollarTextView.Text = amountString.Substring(0, amountString.Length - 3);
            dollarTextView.SetTextColor(Colors.CurrencyTextColor);
            var centTextView = view.FindViewById<TextView>(Resource.Id.ipayscheduledamountcenttextview);
            // The last two characters are the cents, so 1,234.50 gives 50.
            centTextView.Text = amountString.Substring(amountString.Length - 2, 2);
            centTextView.SetTextColor(Colors.CurrencyTextColor);

            // Transfers and all other methods use the same two image views; only the background
            // color and the light or dark arrow drawable differ.
            if (payment.Method == PaymentMethod.Transfer)
            {
                // The cast needs the image's background in the layout to be a GradientDrawable;
                // otherwise it throws InvalidCastException.
                var iconBackground = (GradientDrawable)view.FindViewById<ImageView>(Resource.Id.ipayscheduledimagebacklight).Background;
                iconBackground.SetColor((int)AndroidMobileBanking.ParseColor("#15304b"));
                var transferDrawable = AndroidX.Core.Content.ContextCompat.GetDrawable(context, Resource.Drawable.mini_transfer_arrows_light);
                view.FindViewById<ImageView>(Resource.Id.ipayscheduledimagelight).SetImageDrawable(transferDrawable);
            }
            else
            {
                var iconBackground = (GradientDrawable)view.FindViewById<ImageView>(Resource.Id.ipayscheduledimagebacklight).Background;
                iconBackground.SetColor((int)AndroidMobileBanking.ParseColor("#6d7e8f"));
                var transferDrawable = AndroidX.Core.Content.ContextCompat.GetDrawable(context, Resource.Drawable.mini_transfer_arrows_dark);
                view.FindViewById<ImageView>(Resource.Id.ipayscheduledimagelight).SetImageDrawable(transferDrawable);
            }

            return view;
        }
        public override int Count
        {
            get { return payments.Count(); }
        }
        public Payment GetRow(int position)
        {
            return payments.ElementAt(position);
        }
        /// <summary>
        /// Returns null for every position; GetRow gives the Payment.
        /// </summary>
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
