using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	/// <summary>
	/// One input in a multi-key prompt: question and answer types, a required flag, a name, the
	/// question choices, the entered answer and a validation error text.
	/// </summary>
	public class MultiKeyInput
	{
		public MultiKeyQuestionType QuestionType { get; set; }

		public MultiKeyAnswerType AnswerType { get; set; }

		public bool Required { get; set; }

		public string Name { get; set; }

		public List<string> Questions { get; set; }

		public string Answer { get; set; }

		public string ValidationError { get; set; }
	}
}
