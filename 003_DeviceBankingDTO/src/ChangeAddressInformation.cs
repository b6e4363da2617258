/*
 * Holds an address change as two mirrored sets: the Old members describe the current address and
 * the New members its replacement. Each set has an International flag, both state and
 * state/province fields, and both zip and zip/postal fields. Success and Message report the
 * outcome.
 */
namespace DeviceBanking.DTO
{
    public class ChangeAddressInformation
    {
        public bool OldInternational { get; set; }
        public string OldAddressLine1 { get; set; }
        public string OldAddressLine2 { get; set; }
        public string OldCity { get; set; }
        public string OldState { get; set; }
        public string OldStateProvince { get; set; }
        public string OldCountry { get; set; }
        public string OldZip { get; set; }
        public string OldZipPostal { get; set; }
        public string OldPhoneNumber { get; set; }

        public bool NewInternational { get; set; }
        public string NewAddressLine1 { get; set; }
        public string NewAddressLine2 { get; set; }
        public string NewCity { get; set; }
        public string NewState { get; set; }
        public string NewStateProvince { get; set; }
        public string NewCountry { get; set; }
        public string NewZip { get; set; }
        public string NewZipPostal { get; set; }
        public string NewPhoneNumber { get; set; }

        /// <summary>
        /// Not set by this class, so it stays false until assigned.
        /// </summary>
        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
