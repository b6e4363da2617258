/*
 * Holds one transaction's document data and derives a signed currency string for display from
 * Amount and IsDebit.
 */
using System;

namespace DeviceBanking.DTO
{
    public class TransactionDocument
    {
        public long DocumentID { get; set; }
        public string DescriptionText { get; set; }
        public decimal Amount { get; set; }
        public bool IsDebit { get; set; }
        public string AccountNumber { get; set; }
        public int ImageCount { get; set; }
        public long BatchId { get; set; }
        public int BatchNr { get; set; }
        public int SeqNr { get; set; }
        public long CheckNr { get; set; }
        public int TranCd { get; set; }
        public DateTime ProcDt { get; set; }

        /// <summary>
        /// Debits keep Amount's sign and credits negate it, shown as two-decimal currency in the
        /// current culture: under en-US, 12.5 shows $12.50 as a debit and a negative $12.50 as a
        /// credit.
        /// </summary>
        public string DisplayAmount
        {
            get
            {
                if (IsDebit)
                {
                    return Amount.ToString("C2");
                }
                else
                {
                    return (-Amount).ToString("C2");
                }
            }
        }
    }
}
