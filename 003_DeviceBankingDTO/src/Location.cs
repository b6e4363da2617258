/*
 * Describes a place with address, phone, coordinates, IsATM and ShowOnMap flags, a Sequence and
 * three extra text fields.
 */
using System;

namespace DeviceBanking.DTO
{
	public class Location
	{
		public string DisplayName { get; set; }

		public string Address1 { get; set; }

		public string Address2 { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		/// <summary>
		/// Zip and Phone are numeric, so they hold digits only, and display code adds any
		/// formatting.
		/// </summary>
		public int Zip { get; set; }

		public Int64 Phone { get; set; }

		/// <summary>
		/// Decimal latitude and longitude keep exactly the digits assigned.
		/// </summary>
		public decimal Latitude { get; set; }

		public decimal Longitude { get; set; }

		public bool IsATM { get; set; }

		public bool ShowOnMap { get; set; }

		public int Sequence { get; set; }

		public string AdditionalInfo1 { get; set; }

		public string AdditionalInfo2 { get; set; }

		public string AdditionalInfo3 { get; set; }
	}
}
