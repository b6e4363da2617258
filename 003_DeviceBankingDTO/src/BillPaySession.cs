/*
 * Public fields for a bill pay session: a Guid token, an id, an acceptance time, a business flag
 * and a URL.
 */
using System;

namespace DeviceBanking.DTO
{	
	public class BillPaySession
	{
		public Guid Token;
		public string Id;
		public DateTime Accepted;
		public bool Business;
		public string Url;
	}
}
