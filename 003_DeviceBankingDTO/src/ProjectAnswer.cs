/*
 * One multiple-choice answer: a Guid ID, its text and a visibility flag.
 */
using System;

namespace DeviceBanking.DTO
{
	public class ProjectAnswer
	{
		public Guid ID { get; set; }

		public string Text { get; set; }

		public bool Visible { get; set; }
	}
}
