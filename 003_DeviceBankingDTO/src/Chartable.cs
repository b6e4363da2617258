/*
 * One chart slice: title, color code, balance and percentage; nothing here derives Percentage from
 * Balance.
 */
namespace DeviceBanking.DTO
{
	public class Chartable
	{
		public string Title;
		public string ColorCode;
		public double Balance;
		public double Percentage;
	}
}
