/*
 * Describes a project and the content for its details, success and status pages; the
 * ProjectCustomContent members stay null until assigned.
 */
using System;

namespace DeviceBanking.DTO
{
	public class Project
	{
		public long ID { get; set; }
		public long UserProjectID { get; set; }
		public string Name { get; set; }
		public string Status { get; set; }
		public DateTime Date { get; set; }
		public bool IsTitle { get; set; }

		// project details page
		public ProjectCustomContent Header { get; set; }
		public ProjectCustomContent Description { get; set; }
		public string SignUpButtonText { get; set; }
		/// <summary>
		/// CanDecline and CanPostpone each pair with their own text members, but nothing here
		/// requires that text when a flag is true.
		/// </summary>
		public bool CanDecline { get; set; }
		public string DeclineWarning { get; set; }
		public ProjectCustomContent DeclineText { get; set; }
		public bool CanPostpone { get; set; }
		public ProjectCustomContent PostponeText { get; set; }

		// success page
		public ProjectCustomContent FinishedText { get; set; }

		// status page
		public bool CanUnsubscribe { get; set; }
	}
}
