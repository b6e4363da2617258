/*
 * One row of an alert list: a Guid UniqueID, a name, an account and a note.
 */
using System;

namespace DeviceBanking.DTO
{
	public class eAlertTriggerListItem
	{
		public Guid UniqueID { get; set; }

		public string Name { get; set; }
		
		public string Account { get; set; }

		public string Note { get; set; }
	}
}
