/*
 * A titled block of content, tagged with a ProjectContentFormat and a Guid UniqueID.
 */
using System;

namespace DeviceBanking.DTO
{
	public class ProjectCustomContent
	{
		public Guid UniqueID { get; set; }
		
		public string Title { get; set; }

		public string Content { get; set; }

		public ProjectContentFormat Format { get; set; }
	}
}
