/*
 * Binds a list of statements to RecyclerView rows, each showing the statement's date range, and
 * reports a tapped row to the callback passed in. OnCreateViewHolder attaches the click handler
 * once per holder. OnBindViewHolder stores the current statement on the holder, so the handler
 * reports whatever statement the recycled row shows at the time of the tap. The callback always
 * receives a null notice.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DeviceBanking.DTO;

namespace AndroidMobileBanking
{
    internal class AccountStatementsAdapter: RecyclerView.Adapter
    {
        List<Statement> items { get; set; }
        Statement selectedStatement { get; set; }

        Action<Statement, Notice?> RowClicked;

        public override int ItemCount
        {
            // Count of the list given to the constructor; the field holds that same list, not a
            // copy.
            get { return items.Count; }
        }

        public AccountStatementsAdapter(List<Statement> statements, Action<Statement, Notice?> onItemSelected, Statement selectedStmt)
        {
            items = statements;
            selectedStatement = selectedStmt;
            RowClicked = onItemSelected;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.AccountStatementRow, parent, false);

            AccountStatementViewHolder holder = new AccountStatementViewHolder(itemView);
            holder.ItemView.Click += (sender, e) => {
                RowClicked.Invoke(holder.statement, null);
            };

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            AccountStatementViewHolder vh = (AccountStatementViewHolder)holder;
            Statement stmt = items[position];

            vh.statement = stmt;
            // With an end date the row reads the start date, then "to", then the end date; without
            // one only the start date is shown. Both dates use the device's short date format.
            vh.textView.Text = stmt.EndDate.HasValue ? stmt.StartDate.ToShortDateString() + " to " + stmt.EndDate.Value.ToShortDateString() : stmt.StartDate.ToShortDateString();
        }

        public class AccountStatementViewHolder : RecyclerView.ViewHolder
        {
            public View View { get; set; }

            public Statement statement { get; set; }

            public TextView textView { get; set; }

            public AccountStatementViewHolder(View itemView) : base(itemView)
            {
                View = itemView;

                // Text colour is set once when the holder is created, not on each bind.
                textView = View.FindViewById<TextView>(Resource.Id.textView);

                textView.SetTextColor(Colors.AccountCellTextColor);
            }
        }
    }
}
