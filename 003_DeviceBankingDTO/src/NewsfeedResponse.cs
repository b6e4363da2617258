/*
 * One newsfeed entry with its ID, an always-show flag and HTML content.
 */
namespace DeviceBanking.DTO
{
	public class NewsfeedResponse
	{
		public long NewsfeedID { get; set; }
		public bool ShowAlways { get; set; }
		public string NewsfeedHTML { get; set; }
	}
}
