/*
 * Supplies a RecyclerView with a list of accounts for the user to pick one. The constructor drops
 * hidden accounts, so every position indexes that filtered list. Each bind writes the row's
 * account into its holder. The click handler is added once, when the holder is created, and reads
 * the holder's current account. As a result, a recycled row reports whatever account it is bound
 * to at tap time. A check marker is shown only on the row that matches the account already
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    public class ChooseAccountAdapter : RecyclerView.Adapter
    {
        private List<Account> items { get; set; }
        private Account selectedAccount { get; set; }
        private bool showAvailableBalance { get; set; }
        /// <summary>
        /// Receives the tapped row's account and must be non-null, since it is invoked without a
        /// check.
        /// </summary>
        Action<Account> RowClicked;
        public override int ItemCount => items.Count;

        public ChooseAccountAdapter(List<Account> accts, Action<Account> onItemSelected, Account selectedAcct, bool showAvail = false)
        {
            // ToList builds a new list, so later changes to the caller's list are not seen by the
            // adapter.
            items = accts.Where(a => !a.IsHidden).ToList();
            selectedAccount = selectedAcct;
            showAvailableBalance = showAvail;
            this.RowClicked = onItemSelected;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.accountchoicecell, parent, false);
            var holder = new AccountChoiceViewHolder(itemView);

            // Reading holder.Account at click time, rather than capturing an item here, keeps the
            // callback correct after the holder is rebound to another position.
            holder.ItemView.Click += (object sender, EventArgs e) => RowClicked(holder.Account);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var holder1 = holder as AccountChoiceViewHolder;
            var item = items[position];
            holder1.Account = item;
            // Dark mode only swaps the marker image; its visibility is still decided further down.
            if (Colors.IsDarkMode)
            {
                holder1.imageView.SetImageResource(Resource.Drawable.chevron_right);
            }


            // The label uses NickName when it is non-empty, otherwise ModuleDisplayName, followed
            // by a space and the masked number.
            if (!String.IsNullOrEmpty(item.NickName))
            {
                holder1.accountTextView.Text = item.NickName + " " + item.MaskedNumber;
            }
            else
            {
                holder1.accountTextView.Text = item.ModuleDisplayName + " " + item.MaskedNumber;
            }

            // With showAvailableBalance every account type shows its available balance. Otherwise
            // loans show a payoff amount and all other accounts show the real-time balance, under
            // a label taken from Settings. "C" formats with the current culture's currency.
            if (showAvailableBalance)
            {
                holder1.balanceTextView.Text = "Available Balance: " + item.AvailBal.ToString("C");
            }
            else
            {
                if (item.Type == AcctType.Loan || item.Type == AcctType.ConsumerLoan)
                {
                    Double amt = 0.0;
                    // A null payoff amount is shown as zero currency rather than hidden.
                    if (item.LoanPayoffAmount != null)
                    {
                        amt = (double)item.LoanPayoffAmount;
                    }
                    holder1.balanceTextView.Text = "Payoff Amount: " + amt.ToString("C");
                }
                else
                {
                    holder1.balanceTextView.Text = Settings.Instance.RealTimeBalanceName + ": " + item.RealTimeBal.ToString("C");
                }
            }

            // AllowView hides only the balance line; the account name still shows and the row
            // stays clickable.
            if (!item.AllowView)
            {
                holder1.balanceTextView.Visibility = ViewStates.Gone;
            }
            else
            {
                holder1.balanceTextView.Visibility = ViewStates.Visible;
            }

            // Visibility is set in every branch because recycled row views keep whatever marker
            // state they last showed. The match uses ==, so it depends on how Account defines
            // equality.
            if (selectedAccount != null)
            {
                if (item == selectedAccount)
                {
                    holder1.imageView.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder1.imageView.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                holder1.imageView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Caches the row's views so binding avoids repeated lookups; text colours are applied
        /// once, when the holder is created.
        /// </summary>
        public class AccountChoiceViewHolder : RecyclerView.ViewHolder
        {
            public View View { get; set; }
            public Account Account { get; set; }
            public TextView accountTextView { get; set; }
            public TextView balanceTextView { get; set; }
            public ImageView imageView { get; set; }
            public AccountChoiceViewHolder(View itemView) : base(itemView)
            {
                View = itemView;
                accountTextView = itemView.FindViewById<TextView>(Resource.Id.tv_accountchoicecell_account);
                balanceTextView = itemView.FindViewById<TextView>(Resource.Id.tv_accountchoicecell_balance);
                imageView = itemView.FindViewById<ImageView>(Resource.Id.iv_accountchoicecell_selected);

                accountTextView.SetTextColor(Colors.AccountCellTextColor);
                balanceTextView.SetTextColor(Colors.AccountCellTextColor);
            }
        }
    }
}
