/*
 * Statement results, with status, message, disclaimer and an external link.
 */
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
	public class StatementList
	{
		public bool Success { get; set; }

		public string Message { get; set; }

		public string Disclaimer { get; set; }

		public string ExternalLink { get; set; }

		public string ExternalLinkText { get; set; }

		/// <summary>
		/// Starts as an empty list, so reading it needs no null check unless a caller assigns null.
		/// </summary>
		public List<Statement> Statements { get; set; } = new List<Statement>();
	}
}
