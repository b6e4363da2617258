/*
 * Bundles a titled list of AccountHist entries with two display flags; Transactions starts null.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
    public class AccountHistoryGrid
    {
        public string Title;
        public bool ShowBalanceInfo;
        public bool ShowDates;

        public List<AccountHist> Transactions;
    }
}
