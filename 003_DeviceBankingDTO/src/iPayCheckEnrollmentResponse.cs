/*
 * Three enrollment flags, Enrolled, Pending and NeedsEnrolled, each false until set.
 */
namespace DeviceBanking.DTO
{
	public class iPayCheckEnrollmentResponse
	{
		public bool Enrolled { get; set; }

		public bool Pending { get; set; }

		public bool NeedsEnrolled { get; set; }
	}
}
