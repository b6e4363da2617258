using System.Linq;

namespace DeviceBanking.DTO
{
    /// <summary>
    /// Scan result for one check; images are raw bytes here.
    /// </summary>
    public class ScanData
    {
        public string SessionID { get; set; }

        /// <summary>
        /// What is the sequence number or FTAPI ID for this item?
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// What is the amount scanned on the check?
        /// </summary>
        public long Amount { get; set; }

        /// <summary>
        /// What is the ABA scanned on the check?
        /// </summary>
        public string Aba { get; set; }

        /// <summary>
        /// What is the OCR'd serial number on the check?
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// What is the MICR line of the check?
        /// </summary>
        public string MICR { get; set; }

        /// <summary>
        /// What is the account number parsed from the MICR line?
        /// </summary>
        public string Account { get; set; }

        public byte[] FrontImage { get; set; }

        public byte[] BackImage { get; set; }

        public string Message { get; set; }

        public string MICRStatus { get; set; }

        public string AmountStatus { get; set; }

        /// <summary>
        /// Reported together with AmountStatus.
        /// </summary>
        public int AmountConfidence { get; set; }
    }
}
