/*
 * History search filters; the nullable amount and check ranges can be left unset, unlike the
 * dates, which default to DateTime.MinValue.
 */
using System;

namespace DeviceBanking.DTO
{	
	public class HistorySearchSettings
	{
		public HistoryCycle SelectedView;
		public DateTime StartDate;
		public DateTime EndDate;
		public decimal? FromAmount;
		public decimal? ToAmount;
		public int? FromCheck;
		public int? ToCheck;
		public TransactionTypes TransactionType;
	}
}
