/*
 * Defines one project step, holding members for several step kinds at once: account choice
 * settings, a question with its answer type, numeric bounds and choices, and email addresses.
 */
using System;
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	public class ProjectStep
	{
		// column 1
		public long ID { get; set; } // each step has ID (system-defined)

		public string DisplayName { get; set; }

		// column 2
		public ProjectStepType StepType { get; set; }

		// column 3
		public ProjectCustomContent Content { get; set; }

		public string AgreeButtonText { get; set; }

		/// <summary>
		/// These flags and Accounts serve account-choosing steps; nothing here clears them for
		/// other StepType values.
		/// </summary>
		public bool AllowMobileNumbers { get; set; }

		public bool RequireAllAccounts { get; set; }

		public bool ShowSavingsAccounts { get; set; }

		public bool ShowCheckingAccounts { get; set; }

		public bool ShowLoanAccounts { get; set; }

		public bool ShowCDAccounts { get; set; }

		public List<ProjectChooseAccount> Accounts { get; set; }

		/// <summary>
		/// Null while the step has no completion time.
		/// </summary>
		public DateTime? Completed { get; set; }

		public string QuestionText { get; set; }

		public ProjectStepAnswerType AnswerType { get; set; }

		public bool AllowAnswerChangeAfterComplete { get; set; }

		/// <summary>
		/// MinAnswer and MaxAnswer both default to 0 until assigned.
		/// </summary>
		public decimal MinAnswer { get; set; }
		
		public decimal MaxAnswer { get; set; }

		public List<ProjectAnswer> MultipleChoiceAnswers { get; set; }

		public List<BouncingEmailAddress> EmailAddresses { get; set; }
	}
}
