/*
 * Models a summary as sections of rows, each row carrying a title, an optional date and a text
 * value.
 */
using System;
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
    public class AccountSummary
    {
        public List<SummarySection> Sections;

        /// <summary>
        /// Both list-owning constructors create empty lists, so callers can add sections or rows
        /// without a null check.
        /// </summary>
        public AccountSummary()
        {
            Sections = new List<SummarySection>();
        }
    }

    public class SummarySection
    {
        public string Header;
        public List<SummaryRow> Rows;

        public SummarySection()
        {
            Rows = new List<SummaryRow>();
        }
    }

    public class SummaryRow
    {
        public string Title;
        public DateTime? Date;
        public string Data;

        public SummaryRow()
        {}

        public SummaryRow(string title, DateTime? date, string data)
        {
            Title = title;
            Date = date;
            Data = data;
        }
    }

}
