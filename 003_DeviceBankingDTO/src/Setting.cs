/*
 * A name and value pair, both strings and null until set.
 */
namespace DeviceBanking.DTO
{
	public class Setting
	{
		public string Name;
		public string Value;
	}
}
