/*
 * Public string fields for a bill pay enrollee's name, business, contact and address; all start
 * null, and IsTextCapable starts false.
 */
namespace DeviceBanking.DTO
{	
	public class BillPayLogin
	{
		public string FirstName;
		public string MiddleInitial;
		public string LastName;
		public string BusinessName;
		public string Email;
		public string Address;
		public string Address2;
		public string Address3;
		public string Phone;
		public string PhoneType;
		public bool IsTextCapable;
		public string City;
		public string State;
		public string Zipcode;
	}
}
