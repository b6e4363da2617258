namespace DeviceBanking.DTO
{
	/// <summary>
	/// Account choice within a project step.
	/// </summary>
	public class ProjectChooseAccount
	{
		public int ID { get; set; }

		// check box
		public bool Selected { get; set; }

		// display name
		public string DisplayName { get; set; }

		// new/existing account
		public bool New { get; set; }
	}
}
