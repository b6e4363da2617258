/*
 * Links one email address to a list of alert names, which stays null until assigned.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	public class EmailAddressPairing
	{
		public string EmailAddress { get; set; }

		public List<string> Alerts { get; set; }
	}
}
