/*
 * Describes one account history transaction: amount, descriptions, check and document identifiers,
 * sequence numbers and optional dates. ResultingBalance, PostingDate and TransactionDate are
 * nullable, so a missing value stays distinct from zero or the default date.
 */
using System;

namespace DeviceBanking.DTO
{
    public class AccountHist
    {
        public double Amount;
        public string FormatString;
        public Double? ResultingBalance;
        public int CheckNumber;
        public int Code;
        public bool CurrentDay;
        public int DateSequence;
        public string Description1;
        public string Description2;
        public string Description3;
        public string DocID;
        public string ViewCheckQueryString;
        public DateTime? PostingDate;
        public DateTime? TransactionDate;
        public int Sequence;
        public int Source;
        public string GroupId;
    }
}
