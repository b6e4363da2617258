/*
 * Request bodies for the JSON service. JsonSerializer.Serialize writes every public property and
 * field, inherited ones included, as a key spelled exactly as declared. Types deriving from
 * InSessionRequest add a SessionId key; the others carry none. Renaming a member or changing its
 * casing changes what the server receives.
 */
using System;
using System.Collections.Generic;
using DeviceBanking.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DataAccess
{
    /// <summary>
    /// Carries no session; it serializes as UserName, DeviceId, GroupId and Cookie.
    /// </summary>
    public class BeginLogOnRequest
    {
        public string UserName { get; set; }
        public string DeviceId { get; set; }
        public long GroupId { get; set; }
        public string Cookie { get; set; }

        public BeginLogOnRequest(string name, string deviceId, long groupId, string cookie)
        {
            UserName = name;
            DeviceId = deviceId;
            GroupId = groupId;
            Cookie = cookie;
        }
    }

    /// <summary>
    /// Adds Client to the base keys. Its constructor takes client between deviceId and groupId, an
    /// order that differs from the base constructor.
    /// </summary>
    public class InitLogOnRequest : BeginLogOnRequest
    {
        /// <summary>
        /// A public field, serialized like the properties. It has no converter attribute, so the
        /// enum is written as its number.
        /// </summary>
        public ClientType Client;
        public InitLogOnRequest(string name, string deviceId, ClientType client, long groupId, string cookie)
            : base(name, deviceId, groupId, cookie)
        {
            Client = client;
        }
    }

    /// <summary>
    /// Adds Client to the QuickLogOnRequest keys. Its constructor puts client and groupId after
    /// cookie, while the base constructor takes groupId last, so callers must mind the argument
    /// order.
    /// </summary>
    public class FastLoginRequest : QuickLogOnRequest
    {
        public ClientType Client;
        public FastLoginRequest(string deviceId, string name, string password, string cookie, ClientType client, long groupId)
            : base(deviceId, name, password, cookie, groupId)
        {
            Client = client;
        }
    }

    /// <summary>
    /// A credential body without a session: DeviceId, UserName, Password, Cookie and GroupId.
    /// </summary>
    public class QuickLogOnRequest
    {
        public string DeviceId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Cookie { get; set; }
        public long GroupId { get; set; }

        public QuickLogOnRequest(string deviceId, string name, string password, string cookie, long groupId)
        {
            DeviceId = deviceId;
            UserName = name;
            Password = password;
            Cookie = cookie;
            GroupId = groupId;
        }
    }
    /// <summary>
    /// Base of every request made within a session; the caller supplies SessionId, and nothing here
    /// changes it.
    /// </summary>
    public class InSessionRequest
    {
        public string SessionId { get; set; }

        public InSessionRequest(string sessionId)
        {
            SessionId = sessionId;
        }
    }

    public class IsPasswordCorrectRequest : InSessionRequest
    {
        public string Password { get; set; }

        public IsPasswordCorrectRequest(string sessionId, string password)
            : base(sessionId)
        {
            Password = password;
        }
    }

    /// <summary>
    /// Declares no members of its own, so its JSON holds only SessionId.
    /// </summary>
    public class NewsfeedRequest : InSessionRequest
    {
        public NewsfeedRequest(string sessionId)
            : base(sessionId)
        {
        }
    }

    public class DepositHelpRequest
    {
        public long GroupId { get; set; }

        public DepositHelpRequest(long groupId)
        {
            GroupId = groupId;
        }
    }

    public class UpdateLockStatusRequest
    {
        public string UserName { get; set; }

        public UpdateLockStatusRequest(string userName)
        {
            UserName = userName;
        }
    }

    /// <summary>
    /// The key is DeviceID, ending in a capital D, unlike DeviceId in the log-on and
    /// RegisterPhoneRequest bodies.
    /// </summary>
    public class HasFirebaseTokenRequest : InSessionRequest
    {
        public string DeviceID { get; set; }

        public HasFirebaseTokenRequest(string sessionId, string deviceId) : base(sessionId)
        {
            DeviceID = deviceId;
        }
    }

    public class AuthorizeTransactionRequest : InSessionRequest
    {
        public AuthorizeItem Item { get; set; }

        public AuthorizeTransactionRequest(string sessionId, AuthorizeItem item)
            : base(sessionId)
        {
            Item = item;
        }
    }

    /// <summary>
    /// Answers serializes as a JSON array of strings in list order; a null list is written as null.
    /// </summary>
    public class MKChallengeRequest : InSessionRequest
    {
        public string UserName { get; set; }
        public List<string> Answers { get; set; }

        public MKChallengeRequest(string sessionId, string name, List<string> ans) : base(sessionId)
        {
            UserName = name;
            Answers = ans;
        }
    }

    public class MultiKeyInputRequest : InSessionRequest
    {
        public List<MultiKeyInput> Inputs { get; set; }

        public MultiKeyInputRequest(string sessionId, List<MultiKeyInput> inputs) : base(sessionId)
        {
            Inputs = inputs;
        }
    }

    public class MultiKeyChallengeScreenRequest : InSessionRequest
    {
        public Screen Screen { get; set; }

        public MultiKeyChallengeScreenRequest(string sessionId, Screen screen) : base(sessionId)
        {
            Screen = screen;
        }
    }

    public class CheckOTPWithKeyRequest : InSessionRequest
    {
        public string KeyString { get; set; }
        public string EnteredCode { get; set; }

        public CheckOTPWithKeyRequest(string sessionId, string keyString, string enteredCode) : base(sessionId)
        {
            KeyString = keyString;
            EnteredCode = enteredCode;
        }
    }

    public class RegisterPhoneRequest : InSessionRequest
    {
        public string DeviceId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        
        /// <summary>
        /// StringEnumConverter writes the enum member's name as a JSON string instead of its
        /// numeric value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DeviceBanking.DTO.OperatingSystem DevOS { get; set; }

        public RegisterPhoneRequest(string sessionId, string deviceId, string username, string password, DeviceBanking.DTO.OperatingSystem os) : base(sessionId)
        {
            DeviceId = deviceId;
            UserName = username;
            Password = password;
            DevOS = os;
        }
    }

    /// <summary>
    /// Public fields such as Nickname serialize the same way as properties, so switching between
    /// the two leaves the JSON unchanged.
    /// </summary>
    public class UpdateNicknameRequest : InSessionRequest
    {
        public string Nickname;

        public UpdateNicknameRequest(string sessionId, string nickname) : base(sessionId)
        {
            Nickname = nickname;
        }
    }

    public class RegisterForPushNotificationsRequest : InSessionRequest
    {
        public string FirebaseToken;
        public string DeviceModel;
        public string OSVersion;
        public string DeviceID;

        public RegisterForPushNotificationsRequest(string sessionId, string firebaseToken, string deviceModel, string osVersion, string deviceId) : base(sessionId)
        {
            FirebaseToken = firebaseToken;
            DeviceModel = deviceModel;
            OSVersion = osVersion;
            DeviceID = deviceId;
        }
    }

    public class FinishLogOnRequest : InSessionRequest
    {
        public string UserName;
        public string Password;

        public FinishLogOnRequest(string sessionId, string username, string password) : base(sessionId)
        {
            UserName = username;
            Password = password;
        }
    }

    public class EnrollUserRequest : InSessionRequest
    {
        /// <summary>
        /// Same converter as DevOS, so EnrollType goes out as a name, unlike Client in the log-on
        /// requests.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public EnrollType EnrollType;

        public EnrollUserRequest(string sessionId, EnrollType type) : base(sessionId)
        {
            EnrollType = type;
        }
    }

    public class ChangePasswordRequest : InSessionRequest
    {
        public string OldPassword;
        public string NewPassword;

        public ChangePasswordRequest(string sessionId, string oldPassword, string newPassword) : base(sessionId)
        {
            this.OldPassword = oldPassword;
            this.NewPassword = newPassword;
        }
    }

    /// <summary>
    /// Carries no session. The key is Username, spelled differently from UserName in the other
    /// bodies.
    /// </summary>
    public class ResetPasswordRequest
    {
        public string Username;
        public string Email;
        public string CustomSubject;

        public ResetPasswordRequest(string username, string email, string customSubject)
        {
            this.Username = username;
            this.Email = email;
            this.CustomSubject = customSubject;
        }
    }

    public class ChangeUserIDRequest : InSessionRequest
    {
        public string UserID;

        public ChangeUserIDRequest(string sessionId, string userID) : base(sessionId)
        {
            this.UserID = userID;
        }
    }

    public class SavePinRequest : InSessionRequest
    {
        public string NewPin;

        public SavePinRequest(string sessionId, string pin) : base(sessionId)
        {
            NewPin = pin;
        }
    }

    /// <summary>
    /// Carries no session; its only key is DeviceID.
    /// </summary>
    public class DeviceIdRequest
    {
        public string DeviceID { get; set; }

        public DeviceIdRequest(string deviceId)
        {
            this.DeviceID = deviceId;
        }
    }

    public class AccountRequest : InSessionRequest
    {
        public string AcctId { get; set; }

        public AccountRequest(string sessionId, string acctId) : base(sessionId)
        {
            this.AcctId = acctId;
        }
    }

    /// <summary>
    /// Its JSON holds SessionId, AcctId and Search, and Search is written as a nested object of its
    /// own public members.
    /// </summary>
    public class AccountHistoryGridRequest : AccountRequest
    {
        public HistorySearchSettings Search { get; set; }

        public AccountHistoryGridRequest(string sessionId, string acctId, HistorySearchSettings search) : base(sessionId, acctId)
        {
            Search = search;
        }
    }
}
