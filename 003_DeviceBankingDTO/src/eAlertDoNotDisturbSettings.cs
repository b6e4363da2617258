/*
 * An on/off flag with begin and end times kept as strings.
 */
namespace DeviceBanking.DTO
{
	public class eAlertDoNotDisturbSettings
	{
		public bool Enabled { get; set; }

		public string BeginTime { get; set; }

		public string EndTime { get; set; }
	}
}
