/*
 * Carries a deposit check result with image strings, account, amount and key, and has a
 * constructor that sets pass or fail from the message.
 */
using System;

namespace DeviceBanking.DTO
{
	public class DepositResponse
	{
		public DepositResponse() { }

		public DepositResponse(string msg)
		{ 
			Message = msg;
			// Passed is true only when msg equals "IQAGOOD" exactly, case included; any other
			// text, or null, gives false.
			Passed = (msg == "IQAGOOD");  
		}

		public string FrontImage { get; set; }
		public string BackImage  { get; set; }
		public bool Passed { get; set; }
		public string Message { get; set; }
		public int Seq { get; set; }
		public string AccountNum { get; set; }
		public AcctType AccountType { get; set; }
		public long Amount { get; set; }
		public Guid Key { get; set; }
		public string Memo { get; set; }
	}
}
