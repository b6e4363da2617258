/*
 * Request payloads for changing a user's email address, mobile phone number and mailing address
 * within a session. Email and phone changes each have a request carrying the values to change and
 * a companion request carrying the same values plus a Code. Every constructor passes the session
 * id to InSessionRequest and stores the rest in properties.
 */
using DeviceBanking.DTO;

namespace DataAccess
{
    #region AccountAddress

    /// <summary>
    /// Carries both the current and the new address, with no Code field.
    /// </summary>
    public class ChangeEmailAddressRequest : InSessionRequest
    {
        public string OldEmail { get; set; }
        public string NewEmail { get; set; }

        public ChangeEmailAddressRequest(string sessionId, string oldEmail, string newEmail) : base(sessionId)
        {
            OldEmail = oldEmail;
            NewEmail = newEmail;
        }
    }

    /// <summary>
    /// Repeats OldEmail and NewEmail alongside Code, so the caller must keep both addresses from
    /// the previous request to send them again here.
    /// </summary>
    public class SubmitChangeEmailConfirmationCodeRequest : InSessionRequest
    {
        public string OldEmail { get; set; }
        public string NewEmail { get; set; }
        public string Code { get; set; }

        public SubmitChangeEmailConfirmationCodeRequest(string sessionId, string oldEmail, string newEmail, string code) : base(sessionId)
        {
            OldEmail = oldEmail;
            NewEmail = newEmail;
            Code = code;
        }
    }

    public class SendMobilePhoneChangeValidationCodeRequest : InSessionRequest
    {
        public string MobilePhoneNumber { get; set; }

        public SendMobilePhoneChangeValidationCodeRequest(string sessionId, string mobilePhoneNumber) : base(sessionId)
        {
            MobilePhoneNumber = mobilePhoneNumber;
        }
    }

    /// <summary>
    /// Pairs the phone number with Code; the number is sent again rather than held from the earlier
    /// request.
    /// </summary>
    public class VerifyMobilePhoneChangeValidationCodeRequest : InSessionRequest
    {
        public string MobilePhoneNumber { get; set; }
        public string Code { get; set; }

        public VerifyMobilePhoneChangeValidationCodeRequest(string sessionId, string mobilePhoneNumber, string code) : base(sessionId)
        {
            MobilePhoneNumber = mobilePhoneNumber;
            Code = code;
        }
    }

    public class ChangeAddressRequest : InSessionRequest
    {
        /// <summary>
        /// Wraps one ChangeAddressInformation object instead of separate address fields.
        /// </summary>
        public ChangeAddressInformation AddressInformation { get; set; }

        public ChangeAddressRequest(string sessionId, ChangeAddressInformation addressInformation) : base(sessionId)
        {
            AddressInformation = addressInformation;
        }
    }
    #endregion
}
