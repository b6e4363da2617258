/*
 * A notice with a title, branch number, GfraCd, date and account.
 */
using System;

namespace DeviceBanking.DTO
{
    public class Notice
    {
		public string Title { get; set; }
		
		public int BranchNr { get; set; }
		
		public string GfraCd { get; set; }
		
		public DateTime Date { get; set; }

		public string Account { get; set; }
    }
}
