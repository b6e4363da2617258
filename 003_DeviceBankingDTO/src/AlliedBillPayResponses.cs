/*
 * Defines the nested objects a picture response carries. RawResponse and AlliedResponse share a
 * core of PictureId, Processor, Message, ScanResponse, ProcessingTime and Accepted, each with its
 * own Data type. IntelligentResult, PostnetResult and Responses each pair an Id with an untyped
 * Values list. None of the classes has constructors or logic, so lists and nested objects stay
 * null until assigned.
 */
using System.Collections.Generic;


namespace DeviceBanking.DTO
{
	public class RawResponse
	{
		public string Id { get; set; }
		public IQAFields IQAFields { get; set; }
		public ExtractedFields ExtractedFields { get; set; }
		public object GreyscaleImageLink { get; set; }
		public object OriginalImageLink { get; set; }
		public string PictureId { get; set; }
		public string Processor { get; set; }
		public object Message { get; set; }
		public object ScanResponse { get; set; }
		public RawResponseData Data { get; set; }
		public string ProcessingTime { get; set; }
		/// <summary>
		/// A plain bool, so it reads false when never set.
		/// </summary>
		public bool Accepted { get; set; }
	}

	public class IntelligentResult
	{
		public string Id { get; set; }
		public List<object> Values { get; set; }
	}

	public class PostnetResult
	{
		public string Id { get; set; }
		public List<object> Values { get; set; }
	}

	public class AlliedResponseData
	{
		public string Id { get; set; }
		public object PayeeName { get; set; }
		public object CouponName { get; set; }
		public object PayeeAddress1 { get; set; }
		public object PayeeAddress2 { get; set; }
		public object PayeeCity { get; set; }
		public object PayeeState { get; set; }
		public object PayeeZip { get; set; }
		public object AccountNumber { get; set; }
		public object DueDate { get; set; }
		public object AmountDue { get; set; }
		public object PayeeRecipient { get; set; }
		/// <summary>
		/// Every member except Id is typed object, so it holds whatever value of any type is
		/// assigned and needs a type check before use.
		/// </summary>
		public object HighestConfidencePayeeName { get; set; }
	}

	public class AlliedResponse
	{
		public string Id { get; set; }
		/// <summary>
		/// The three vote flags sit beside matching result and processing-time members; they are
		/// linked only by name, and no code here checks that they agree.
		/// </summary>
		public bool IntelligentVote { get; set; }
		public bool PostnetVote { get; set; }
		public bool TextVote { get; set; }
		public IntelligentResult IntelligentResult { get; set; }
		public PostnetResult PostnetResult { get; set; }
		public object TextResult { get; set; }
		public string IntelligentProcessingTime { get; set; }
		public string PostnetProcessingTime { get; set; }
		public string TextProcessingTime { get; set; }
		public string AlliedProcessingTime { get; set; }
		public string PictureId { get; set; }
		public string Processor { get; set; }
		public object Message { get; set; }
		public object ScanResponse { get; set; }
		public AlliedResponseData Data { get; set; }
		public string ProcessingTime { get; set; }
		public bool Accepted { get; set; }
	}

	public class Responses
	{
		public string Id { get; set; }
		public List<object> Values { get; set; }
	}
}
