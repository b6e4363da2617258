namespace DeviceBanking.DTO
{
	/// <summary>
	/// Defines an alert template: name and text, which input fields to show, the default operator
	/// and amounts, AutoDelete, and flags for the account kinds it covers.
	/// </summary>
	public class eAlertTemplate
	{
		public long ID { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string Instructions { get; set; }
		public bool ShowAmount { get; set; }
		public eAlertOperator DefaultOperator { get; set; }
		public bool ShowCheckNumber { get; set; }
		public bool AutoDelete { get; set; }
		public bool Checking { get; set; }
		public bool Savings { get; set; }
		public bool Loan { get; set; }
		public bool IraCD { get; set; }
		public bool ReadyReserve { get; set; }
		public decimal DefaultAmount { get; set; }
		/// <summary>
		/// A second default amount beside DefaultAmount; both are decimal and start at 0.
		/// </summary>
		public decimal DefaultAmount2 { get; set; }
		public eAlertTemplateType eAlertTemplateType { get; set; }

	}
}
