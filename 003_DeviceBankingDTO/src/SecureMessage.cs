/*
 * One secure message with sender, recipient, sent date, opened flag, subject and body.
 */
using System;
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	public class SecureMessage
	{
		public long ID { get; set; }

		public string From { get; set; }

		public string To { get; set; }

		public DateTime SentDate { get; set; }

		public bool Opened { get; set; }

		public string Subject { get; set; }

		public string Body { get; set; }

		/// <summary>
		/// Each attachment pairs a long key with a string; the list stays null until assigned.
		/// </summary>
		public List<KeyValuePair<long, string>> Attachments { get; set; }
	}
}
