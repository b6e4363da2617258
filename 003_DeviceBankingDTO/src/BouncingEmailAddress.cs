/*
 * Pairs an email address with a validation flag and a list of its uses, which stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	public class BouncingEmailAddress
	{
		public string EmailAddress { get; set; }

		public bool IsValidated { get; set; }

		public List<string> UsedFor { get; set; }
	}
}
