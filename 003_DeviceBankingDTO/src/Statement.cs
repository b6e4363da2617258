/*
 * A statement's ID, with a start date and an optional end date.
 */
using System;

namespace DeviceBanking.DTO
{
	public class Statement
	{
		public string ID { get; set; }
		
		public DateTime StartDate { get; set; }

		public DateTime? EndDate { get; set; }
	}
}
