/*
 * Request payloads for eAlerts and user interface lookups. They cover do-not-disturb settings,
 * formatting a mobile email from a phone number and provider, saving, fetching and deleting
 * alerts, and wrapping a UserInterfaceRequest. Each passes the session id to InSessionRequest and
 * stores its other arguments in public fields.
 */
using System;
using DeviceBanking.DTO;

namespace DataAccess
{
    public class eAlertDoNotDisturbRequest : InSessionRequest
    {
        public eAlertDoNotDisturbSettings Settings;
        public eAlertDoNotDisturbRequest(string sessionId, eAlertDoNotDisturbSettings settings) : base(sessionId)
        {
            Settings = settings;
        }
    }
    public class eAlertFormattedMobileEmailRequest : InSessionRequest
    {
        public string PhoneNumber;
        /// <summary>
        /// The provider id is a long, as is MobileProviderID in ProjectStepSendEmailCodeRequest.
        /// </summary>
        public long ProviderID;

        public eAlertFormattedMobileEmailRequest (string sessionId, string phoneNumber,
            long providerID) : base (sessionId)
        {
            PhoneNumber = phoneNumber;
            ProviderID = providerID;
        }
    }

    public class eAlertSaveeAlertRequest : InSessionRequest
    {
        /// <summary>
        /// Saving sends the whole eAlertTrigger object.
        /// </summary>
        public eAlertTrigger Alert;

        public eAlertSaveeAlertRequest (string sessionId, eAlertTrigger alert) 
            : base (sessionId)
        {
            Alert = alert;
        }
    }
    /// <summary>
    /// Fetching a trigger uses a Guid UniqueID, while eAlertDeleteRequest identifies an alert by a
    /// long AlertID.
    /// </summary>
    public class eAlertGetTriggerRequest : InSessionRequest
    {
        public Guid UniqueID;

        public eAlertGetTriggerRequest(string sessionId, Guid uniqueID) : base (sessionId)
        {
            UniqueID = uniqueID;
        }
    }

    public class eAlertDeleteRequest : InSessionRequest
    {
        public long AlertID;

        public eAlertDeleteRequest(string sessionId, long alertID) : base (sessionId)
        {
            AlertID = alertID;
        }
    }

    public class GetUserInterfaceRequest : InSessionRequest
    {
        /// <summary>
        /// Wraps a UserInterfaceRequest object inside this session-bearing request.
        /// </summary>
        public UserInterfaceRequest Request;

        public GetUserInterfaceRequest(string sessionId, UserInterfaceRequest request) : base (sessionId)
        {
            Request = request;
        }
    }
}
