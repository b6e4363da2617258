/*
 * Pairs a provider's numeric ID with its display name.
 */
namespace DeviceBanking.DTO
{
	public class MobileProvider
	{
		public long ID { get; set; }

		public string Name { get; set; }
	}
}
