/*
 * Wraps the client's calls to its banking web services in static methods that all share one login
 * session. Most methods read SessionID, build a request object, send it through
 * JSONHelper.SendRequest to a service path built from BaseURI or to ImgProcURI, and on failure log
 * the exception and return a fallback value instead of throwing. A few methods (QuickLogin,
 * SendSecureMessage, FinalizeDeposits) rethrow with the server's error text, and one bill-pay
 * group goes through the SOAP client BillPayService instead. Shared state lives in static members:
 * SessionData from QuickLogin or BeginSession, LoggedIn with a sliding Expiration renewed on every
 * SessionID read, BillPayResult, and the Allied customer fields. SetBankURLs must run before any
 * BaseURI-based request, and Logoff or Reset clear the session here and in the other managers.
 */
using DataAccess.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Data;
using System.ServiceModel;
using DataAccess.wrBillPayService;
using DeviceBanking.DTO;
using System.Diagnostics;
using System.IO;
using Account = DeviceBanking.DTO.Account;
using Payment = DataAccess.wrBillPayService.Payment;
using Payee = DataAccess.wrBillPayService.Payee;

namespace DataAccess
{
    /// <summary>
    /// Every member is static, so the process holds exactly one session at a time; logging in again
    /// replaces SessionData for all callers. Reset and Logoff clear that single shared session.
    /// </summary>
    public static class TransactionManager
    {
        /// <summary>
        /// Minutes of inactivity that ResetExpiration writes into TimeoutMinutes when
        /// TimeoutMinutes is still 0.
        /// </summary>
        private const double DefaultTimeout = 5;
        /// <summary>
        /// Shared SOAP client for the bill-pay service, built at type initialization from the
        /// MobileServiceSoap endpoint configuration. GetBillPayToken can replace it with a client
        /// aimed at a server-supplied address, and every SOAP bill-pay method reads whichever
        /// instance is current.
        /// </summary>
        private static MobileServiceSoapClient BillPayService = new MobileServiceSoapClient(MobileServiceSoapClient.EndpointConfiguration.MobileServiceSoap);
        /// <summary>
        /// Root address of the banking services, assigned only through SetBankURLs. The service
        /// paths are appended to it without adding a separator, so it must end with one; until it
        /// is set, C# concatenation treats null as empty and requests go to the bare relative path.
        /// </summary>
        private static string BaseURI;
        /// <summary>
        /// Rebuilt on every read, so a later SetBankURLs call takes effect on the very next
        /// request; carries the login, device, password, PIN and challenge actions.
        /// </summary>
        private static string AccessURI
        {
            get
            {
                return BaseURI + "AccessWCF.svc/";
            }
        }
        /// <summary>
        /// Rebuilt on every read from BaseURI; carries the account, transfer, bill-pay, card,
        /// messaging, project and alert actions.
        /// </summary>
        private static string CoreURI
        {
            get
            {
                return BaseURI + "CoreWCF.svc/";
            }
        }
        /// <summary>
        /// Used by the check-deposit actions VerifyCheckImages, IsOverLimit, Finalize and
        /// ChangeDepositAccount; GetPendingDeposits goes to CoreURI instead.
        /// </summary>
        private static string DepositURI
        {
            get
            {
                return BaseURI + "DepositWCF.svc/";
            }
        }
        /// <summary>
        /// Complete address for the image-processing actions SendUserInfo, SendImage and
        /// SendPassword; it is set on its own and, unlike the BaseURI paths, nothing is appended to
        /// it.
        /// </summary>
        public static string ImgProcURI { get; set; }
        /// <summary>
        /// Length of the sliding session window in minutes. A value of 0 means unset, and the first
        /// ResetExpiration call overwrites it with DefaultTimeout for good.
        /// </summary>
        public static double TimeoutMinutes { get; set; }
        /// <summary>
        /// Moment the session is treated as expired; ResetExpiration moves it forward, and LoggedIn
        /// keeps reporting true for 30 seconds past it.
        /// </summary>
        public static DateTime Expiration { get; set; }
        /// <summary>
        /// Public backing field: assigning it directly skips the property setter and therefore
        /// skips the JSONHelper.SetTimeout call that the setter makes.
        /// </summary>
        public static SessionData _SessionData;
        /// <summary>
        /// Session description returned by QuickLogin or BeginSession and replaced with a fresh
        /// instance by Reset. The flag properties below read straight through it, so before the
        /// first session they throw NullReferenceException, because the field starts out null.
        /// </summary>
        public static SessionData SessionData
        {
            get { return _SessionData; }
            private set
            {
                // Every non-null assignment hands the new session's Timeout to
                // JSONHelper.SetTimeout; assigning null stores null and skips that call.
                _SessionData = value;
                if (SessionData != null)
                    JSONHelper.SetTimeout(SessionData.Timeout);
            }
        }
        public static bool IsVascoRequired { get; set; }
        /// <summary>
        /// True when the server's session says the user still has to create a password.
        /// </summary>
        public static bool IsNewUser
        {
            get
            {
                return SessionData.CreatePassword;
            }
        }
        public static bool DeviceInvalid
        {
            get
            {
                return SessionData.DeviceInvalid;
            }
        }
        public static bool DeviceDisabled
        {
            get
            {
                return SessionData.DeviceDisabled;
            }
        }
        /// <summary>
        /// Inverts the server's DisableViewAccounts flag, so false here means account viewing is
        /// blocked.
        /// </summary>
        public static bool AllowView
        {
            get
            {
                return !SessionData.DisableViewAccounts;
            }
        }
        public static bool AllowAccess
        {
            get
            {
                return SessionData.DeviceBankingEnabled;
            }
        }
        public static bool AllowDeposit
        {
            get
            {
                return SessionData.MobileDepositEnabled;
            }
        }
        public static decimal DepositLimit
        {
            get
            {
                return SessionData.DepositLimit;
            }
        }
        public static int Timeout
        {
            get
            {
                return SessionData.Timeout;
            }
        }
        /// <summary>
        /// Reading this property has a side effect: it calls ResetExpiration first, so every
        /// request built with SessionID slides Expiration forward. The SOAP bill-pay methods never
        /// read it and call ResetExpiration themselves to get the same effect.
        /// </summary>
        private static string SessionID
        {
            get
            {
                ResetExpiration();
                return SessionData.SessionID;
            }
        }
        /// <summary>
        /// Assigned by QuickLogin, BeginSession, RequireVasco and a successful ChangeUserID, and
        /// left untouched by Reset. LogException only writes to DataLogger while it is non-blank.
        /// </summary>
        public static string UserName { get; private set; }
        public static string DeviceId { get; private set; }
        private static bool _LoggedIn;
        /// <summary>
        /// The stored flag alone is not enough; the current time must also be before Expiration
        /// plus 30 seconds. With TimeoutMinutes 5 and a reset at time t, LoggedIn stays true until
        /// t + 5 min 30 s unless a later SessionID read slides the window. Reading LoggedIn never
        /// extends it.
        /// </summary>
        public static bool LoggedIn
        {
            get
            {
                if (_LoggedIn)
                    return DateTime.Now < Expiration.AddSeconds(30);
                else
                    return false;
            }
            private set
            {
                _LoggedIn = value;
                // Setting true stamps a fresh Expiration; setting false leaves Expiration where it
                // was.
                if (value)
                    ResetExpiration();
            }
        }
        /// <summary>
        /// Status text from the most recent bill-pay call: the server's Response field on success,
        /// or the exception message on failure. Each call overwrites it, so callers must read it
        /// right after the call they care about.
        /// </summary>
        public static string BillPayResult { get; set; }
        public static Logger DataLogger { get; private set; }

        /// <summary>
        /// Creates the logger the first time the class is touched, before any method can reach
        /// LogException.
        /// </summary>
        static TransactionManager()
        {
            DataLogger = new Logger();
        }

        /// <summary>
        /// Registers this device for the user inside the current session. Success means a server
        /// result of exactly 0; any other code returns false. DeviceId is stored before the
        /// request, so it stays set even when registration fails.
        /// </summary>
        public static bool RegisterDevice(string userName, string password, string deviceID, DeviceBanking.DTO.OperatingSystem DevOS)
        {
            try
            {
                DeviceId = deviceID;

                var result = JSONHelper.SendRequest<int>(AccessURI, "RegisterPhone", new RegisterPhoneRequest(SessionID, deviceID, userName, password, DevOS));
                return result == 0;
            }
            catch (Exception ex)
            {
                // The failure log records the user and device id. The password itself is never
                // added; only the marker Empty appears, and only when the password is blank.
                var dic = new Dictionary<string, string>();
                dic.Add("User", userName);
                if (string.IsNullOrWhiteSpace(password))
                    dic.Add("Password", "Empty");
                dic.Add("Device Id", deviceID);
                LogException(ex, dic);
                return false;
            }
        }

        /// <summary>
        /// SessionData.DeviceNickname is updated only after the server call returns without
        /// throwing, so the cached name never runs ahead of the server.
        /// </summary>
        public static bool UpdateNickname(string nickname)
        {
            try
            {
                JSONHelper.SendRequest(AccessURI, "UpdatePhoneNickname", new UpdateNicknameRequest(SessionID, nickname));
                SessionData.DeviceNickname = nickname;
                return true;
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("Nickname", nickname);
                LogException(ex, dic);
                return false;
            }
        }

        /// <summary>
        /// Returns the server's bool. A failed call is logged and returns false, which a caller
        /// cannot tell apart from a refusal.
        /// </summary>
        public static bool RegisterForPushNotifications(string firebaseToken, string deviceModel, string osVersion, string deviceId)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(AccessURI, "RegisterForPushNotifications", new RegisterForPushNotificationsRequest(SessionID, firebaseToken, deviceModel, osVersion, deviceId));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// False both when the server says no token is stored and when the request fails.
        /// </summary>
        public static bool HasFirebaseToken(string deviceId)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(AccessURI, "HasFirebaseToken", new HasFirebaseTokenRequest(SessionID, deviceId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Sends the same request shape as HasFirebaseToken (session and device id) to the
        /// DeletePushDevice action; false on failure.
        /// </summary>
        public static bool DeletePushDevice(string deviceId)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(AccessURI, "DeletePushDevice", new HasFirebaseTokenRequest(SessionID, deviceId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Logs in in one step with stored credentials and a cookie. MobileNative clients use the
        /// FastLogin action, which also sends the client type; every other client uses QuickLogOn.
        /// The returned SessionData replaces the current one, and the result is true when that
        /// session carries a non-empty SessionID. Unlike most methods here, failures are rethrown
        /// rather than turned into false.
        /// </summary>
        public static bool QuickLogin(string deviceID, string userName, string password, string cookie, ClientType client, long groupId)
        {
            try
            {
                // UserName and DeviceId are stored before the request, so both stay set even when
                // login fails.
                UserName = userName;
                DeviceId = deviceID;
                object request;
                string action;
                if (client == ClientType.MobileNative)
                {
                    request = new FastLoginRequest(deviceID, userName, password, cookie, client, groupId);
                    action = "FastLogin";
                }
                else
                {
                    request = new QuickLogOnRequest(deviceID, userName, password, cookie, groupId);
                    action = "QuickLogOn";
                }
                // Assigning through the property also hands the new session's Timeout to
                // JSONHelper.
                SessionData = JSONHelper.SendRequest<SessionData>(AccessURI, action, request);
                // Reading SessionID here also resets Expiration. If the server sent back a null
                // session, this read throws and control moves to the catch below.
                LoggedIn = !string.IsNullOrEmpty(SessionID);
                return LoggedIn;
            }
            catch (Exception ex)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("User", userName);
                if (string.IsNullOrWhiteSpace(password))
                    dic.Add("Password", "Empty");
                dic.Add("Device Id", deviceID);
                // Only whether a cookie was supplied is logged, never its value.
                dic.Add("Cookie", string.IsNullOrEmpty(cookie) ? "Empty" : "Present");
                // The server's error text is pulled from the WebException before LogException
                // runs.
                string message = GetErrorMessage(ex as WebException);
                LogException(ex, dic);
                // When the server supplied an error text, it becomes the message of a new
                // Exception. Otherwise throw; rethrows the original exception with its stack trace
                // intact.
                if (!string.IsNullOrWhiteSpace(message))
                    throw new Exception(message);
                else
                    throw;
            }
        }

        /// <summary>
        /// Checks the password against the current session's user; false on failure.
        /// </summary>
        public static bool IsPasswordCorrect(string password)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(AccessURI, "IsPasswordCorrect", new IsPasswordCorrectRequest(SessionID, password));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Starts a session with InitLogOn using only the user name, device, client type, group and
        /// cookie; no password is sent. It stores SessionData and reports whether a SessionID came
        /// back, but it does not set LoggedIn. LoginWithMKDisabled or the challenge methods set
        /// LoggedIn afterwards, using the SessionID obtained here.
        /// </summary>
        public static bool BeginSession(string userName, string deviceId, ClientType client, long groupId, string cookie)
        {
            try
            {
                UserName = userName;
                object request;
                string action = "InitLogOn";
                request = new InitLogOnRequest(UserName, deviceId, client, groupId, cookie);
                SessionData = JSONHelper.SendRequest<SessionData>(AccessURI, action, request);
                return !string.IsNullOrEmpty(SessionID);
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("User", userName);
                LogException(ex, dic);
                return false;
            }
        }

        /// <summary>
        /// Asks, before any session exists, whether the user must pass the token step. The request
        /// carries no SessionID, so Expiration is not touched. A failure returns true, so an
        /// unreachable server leads callers to require the step.
        /// </summary>
        public static bool RequireVasco(string userName, string deviceId)
        {
            try
            {
                UserName = userName;
                DeviceId = deviceId;
                var request = new BeginLogOnRequest(UserName, deviceId, 0, "");
                return JSONHelper.SendRequest<bool>(AccessURI, "RequireVasco", request);
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("User", userName, "Device Id", deviceId);
                LogException(ex, dic);
                return true;
            }
        }

        /// <summary>
        /// A failure returns true, the same answer as the server reporting end of day.
        /// </summary>
        public static bool IsEOD()
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "IsEOD", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return true;
            }
        }

        /// <summary>
        /// Returns a string with three possible states: "True" or "False" from bool.ToString, or
        /// null when the call failed, so a caller can tell an error from an answer.
        /// </summary>
        public static string IsLoginDisabled()
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(AccessURI, "IsLoginDisabled", new InSessionRequest(SessionID));
                return result.ToString();
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// null on failure; otherwise the server's description of whether a password change is
        /// needed.
        /// </summary>
        public static ChangePasswordResponse NeedChangePassword()
        {
            try
            {
                var result = JSONHelper.SendRequest<ChangePasswordResponse>(AccessURI, "NeedChangePassword", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the old and new passwords within the session; null on failure rather than a
        /// response flagged as unsuccessful.
        /// </summary>
        public static ChangePasswordResponse ChangePassword(string oldPassword, string newPassword)
        {
            try
            {
                var result = JSONHelper.SendRequest<ChangePasswordResponse>(AccessURI, "ChangePassword", new ChangePasswordRequest(SessionID, oldPassword, newPassword));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Works without a session: the request carries no SessionID, so it can run before login
        /// and does not touch Expiration. null on failure.
        /// </summary>
        public static ResetPasswordResponse ResetPassword(string username, string email, string customSubject)
        {
            try
            {
                var result = JSONHelper.SendRequest<ResetPasswordResponse>(AccessURI, "ResetPassword", new ResetPasswordRequest(username, email, customSubject));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// False on failure, the same as the server answering that no change is needed.
        /// </summary>
        public static bool NeedChangeUserID()
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(AccessURI, "NeedChangeUserID", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the server's reply as it is. Only an exact, case-sensitive "success" makes the
        /// new id the local UserName. Failures return a fixed error sentence, which callers handle
        /// like any other non-success reply.
        /// </summary>
        public static string ChangeUserID(string userID)
        {
            try
            {
                var result = JSONHelper.SendRequest<string>(AccessURI, "ChangeUserID", new ChangeUserIDRequest(SessionID, userID));
                if(result == "success")
                    UserName = userID;
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "Error Changing UserID";
            }
        }

        /// <summary>
        /// False on failure, the same as no saved PIN.
        /// </summary>
        public static bool HasSavedPin()
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(AccessURI, "HasSavedPin", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// True means only that the request did not throw; no reply from the server is examined.
        /// </summary>
        public static bool SavePin(string pin)
        {
            try
            {
                var request = new SavePinRequest(SessionID, pin);
                JSONHelper.SendRequest(AccessURI, "SavePin", request);
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Failures are swallowed without logging and give an empty list, which looks the same as
        /// having nothing to authorize.
        /// </summary>
        public static List<AuthorizeItem> GetAuthorizeItems()
        {
            try
            {
                return JSONHelper.SendRequest<List<AuthorizeItem>>(CoreURI, "GetAuthorizeItems", new InSessionRequest(SessionID));
            }
            catch (Exception)
            {
                return new List<AuthorizeItem>();
            }
        }

        /// <summary>
        /// Any &lt;br/&gt; tags in the server's reply are replaced with Environment.NewLine before
        /// returning. On failure a fixed user-facing sentence is returned without logging; a null
        /// reply also lands there, because Replace on null throws.
        /// </summary>
        public static string AuthorizeTransaction(AuthorizeItem item)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "AuthorizeTransaction", new AuthorizeTransactionRequest(SessionID, item)).Replace("<br/>", Environment.NewLine);
            }
            catch (Exception)
            {
                return "There was an error communicating with the server, please try again. Contact your bank representative if this problem persists.";
            }
        }

        /// <summary>
        /// Sends the same request shape as AuthorizeTransaction to the DenyTransaction action;
        /// false on failure, with nothing logged.
        /// </summary>
        public static bool DenyTransaction(AuthorizeItem item)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "DenyTransaction", new AuthorizeTransactionRequest(SessionID, item));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Failures give an empty list without logging.
        /// </summary>
        public static List<DeviceBankingUser> GetUsers()
        {
            try
            {
                return JSONHelper.SendRequest<List<DeviceBankingUser>>(AccessURI, "GetUsers", new InSessionRequest(SessionID));
            }
            catch (Exception)
            {
                return new List<DeviceBankingUser>();
            }
        }

        /// <summary>
        /// Sessionless request that sends only the user name; false on failure, with nothing
        /// logged. UnlockUser below mirrors it.
        /// </summary>
        public static bool LockUser(string userName)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(AccessURI, "LockUser", new UpdateLockStatusRequest(userName));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool UnlockUser(string userName)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(AccessURI, "UnlockUser", new UpdateLockStatusRequest(userName));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// null on failure, with nothing logged.
        /// </summary>
        public static NewsfeedResponse GetNewsfeedResponse()
        {
            try
            {
                return JSONHelper.SendRequest<NewsfeedResponse>(CoreURI, "GetNewsfeedResponse", new NewsfeedRequest(SessionID));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Looked up by group id alone, without a session; an empty string on failure, with nothing
        /// logged.
        /// </summary>
        public static string GetDepositHelpText(long groupId)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetDepositHelpText", new DepositHelpRequest(groupId));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fetches balances by device id alone, with no session, so it can run before login and
        /// never moves Expiration; failures give an empty list without logging.
        /// </summary>
        public static List<Account> GetSnapBalances(string deviceId)
        {
            try
            {
                return JSONHelper.SendRequest<List<Account>>(CoreURI, "GetBalances", new DeviceIdRequest(deviceId));
            }
            catch (Exception)
            {
                return new List<Account>();
            }
        }

        /// <summary>
        /// Failures are only logged; the caller gets no signal either way.
        /// </summary>
        public static void TurnOnSnapBalances()
        {
            try
            {
                JSONHelper.SendRequest(CoreURI, "TurnOnSnapBalances", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// Completes a login started by BeginSession by sending FinishLogOn with the stored
        /// UserName and the password. The server's bool becomes LoggedIn, and true also stamps a
        /// fresh Expiration. On failure LoggedIn keeps its previous value and false is returned.
        /// </summary>
        public static bool LoginWithMKDisabled(string password)
        {
            try
            {
                LoggedIn = JSONHelper.SendRequest<bool>(AccessURI, "FinishLogOn", new FinishLogOnRequest(SessionID, UserName, password));
                return LoggedIn;
            }
            catch (Exception ex)
            {
                // Only a blank password is noted in the log; its content never is.
                if (string.IsNullOrWhiteSpace(password))
                    LogException(ex, GetDataDictionary("Password", "Empty"));
                else
                    LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// null on failure, which differs from an empty list meaning there are no agreements.
        /// </summary>
        public static List<UserAgreement> GetUserAgreements()
        {
            try
            {
                return JSONHelper.SendRequest<List<UserAgreement>>(AccessURI, "GetUserAgreements", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the RegisterUser action with the enroll type. True means only that no exception
        /// occurred; the enroll type is logged on failure.
        /// </summary>
        public static bool EnrollUser(EnrollType type)
        {
            try
            {
                JSONHelper.SendRequest(AccessURI, "RegisterUser", new EnrollUserRequest(SessionID, type));
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex, GetDataDictionary("Enroll Type", type.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Writes DefaultTimeout into TimeoutMinutes when it is 0, a lasting change, then sets
        /// Expiration to now plus that many minutes. It runs on every SessionID read, whenever
        /// LoggedIn is set true, and directly in the bill-pay SOAP methods.
        /// </summary>
        public static void ResetExpiration()
        {
            if (TimeoutMinutes == 0)
                TimeoutMinutes = DefaultTimeout;
            Expiration = DateTime.Now.AddMinutes(TimeoutMinutes);
        }

        /// <summary>
        /// Ends the session. Whichever path is taken, including the early return and a failed
        /// request, the finally block runs Reset and clears all session state. LoggedIn is cleared
        /// before the request, and Reset runs only after the LogOff request has read the current
        /// SessionID, because Reset replaces SessionData.
        /// </summary>
        public static bool Logoff()
        {
            try
            {
                // Already expired or never logged in: nothing is sent to the server, though Reset
                // still runs in finally.
                if (!LoggedIn)
                    return true;
                LoggedIn = false;
                JSONHelper.SendRequest(AccessURI, "LogOff", new InSessionRequest(SessionID));
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
            finally
            {
                Reset();
            }
        }

        /// <summary>
        /// Sends a subject, body and optional attachment string, which defaults to empty. As in
        /// QuickLogin, failures are rethrown, carrying the server's error text when it sent one.
        /// </summary>
        public static bool SendSecureMessage(string subject, string message, string attachment = "")
        {
            try
            {
                var request = new SecureMessageRequest(SessionID, subject, message, attachment);
                JSONHelper.SendRequest(CoreURI, "SendSecureMessage", request);
                return true;
            }
            catch (Exception ex)
            {
                string message2 = GetErrorMessage(ex as WebException);
                LogException(ex);
                if (!string.IsNullOrWhiteSpace(message2))
                    throw new Exception(message2);
                else
                    throw;
            }
        }

        /// <summary>
        /// Contact-form request that needs no session and does not move Expiration; false on
        /// failure.
        /// </summary>
        public static bool SendMessage(string firstName, string lastName, string phone, string email, string comments)
        {
            try
            {
                var request = new SendMessageRequest(firstName, lastName, phone, email, comments);
                JSONHelper.SendRequest(CoreURI, "SendMessage", request);
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// When getGraphAndImage is true, it first tries GetDetailedAccounts. If that throws, the
        /// error is logged and the plain GetAccounts call is used instead; the plain call is also
        /// used when detailed accounts were not requested or came back null. The array is copied
        /// into a new list. Any failure of the plain call, including a null array reaching foreach,
        /// ends in the outer catch, which returns an empty list.
        /// </summary>
        public static List<Account> GetAccounts(bool getGraphAndImage)
        {
            try
            {
                List<Account> result = new List<Account>();
                Account[] accounts = null;
                if (getGraphAndImage)
                {
                    try
                    {
                        accounts = JSONHelper.SendRequest<Account[]>(CoreURI, "GetDetailedAccounts", new InSessionRequest(SessionID));
                    }
                    catch (Exception ex)
                    {
                        // This inner catch lets a failed detailed request fall through to the
                        // plain call instead of aborting the whole method.
                        LogError("Unable to get detailed account list, web services may be outdated.");
                        LogException(ex);
                    }
                }
                if (accounts == null)
                {
                    accounts = JSONHelper.SendRequest<Account[]>(CoreURI, "GetAccounts", new InSessionRequest(SessionID));
                }
                foreach (Account acct in accounts)
                {
                    result.Add(acct);
                }
                return result;
            }
            catch (Exception exc)
            {
                LogException(exc);
                return new List<Account>();
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<Account> GetWithdrawalAccounts()
        {
            try
            {
                return JSONHelper.SendRequest<List<Account>>(CoreURI, "GetWithdrawalAccounts", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<Account>();
            }
        }

        /// <summary>
        /// On failure it returns a new, empty AccountSummary rather than null, so callers cannot
        /// use null to detect errors; the account id is logged.
        /// </summary>
        public static AccountSummary GetAccountDetail(string id)
        {
            try
            {
                return JSONHelper.SendRequest<AccountSummary>(CoreURI, "GetAcctDetailActivity", new AccountRequest(SessionID, id));
            }
            catch (Exception ex)
            {
                LogException(ex, GetDataDictionary("Acct Id", id));
                return new DeviceBanking.DTO.AccountSummary();
            }
        }

        /// <summary>
        /// The image bytes travel as a Base64 string. The failure log records the account id and
        /// the byte length, not the image itself.
        /// </summary>
        public static bool UpdateAccountImage(int acctId, byte[] image)
        {
            try
            {
                string base64String = Convert.ToBase64String(image);
                JSONHelper.SendRequest(CoreURI, "UpdateAccountImage", new AccountImageRequest(SessionID, acctId, base64String));
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex, GetDataDictionary("Acct Id", acctId.ToString(), "Image size", image.Length.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Only when the server reports success does it call AccountManager.GetViewAccounts(true);
        /// a false reply or an exception leaves the account manager untouched.
        /// </summary>
        public static bool UpdateAccountNicknames(List<Account> accounts)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "UpdateAccountNicknames", new UpdateAccountNicknamesRequest(SessionID, accounts));
                if (result)
                    AccountManager.GetViewAccounts(true);
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// An empty list on failure, unlike GetMKImage, which returns null.
        /// </summary>
        public static List<string> GetMKQuestions()
        {
            try
            {
                return JSONHelper.SendRequest<List<string>>(AccessURI, "GetMKQuestions", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// null on failure, unlike GetMKQuestions, which returns an empty list.
        /// </summary>
        public static List<string> GetMKImage()
        {
            try
            {
                return JSONHelper.SendRequest<List<string>>(AccessURI, "GetMKImages", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the answers to the current challenge and returns the next challenge type. LoggedIn
        /// becomes true only when the next step is EnterPasscode and is set false for any other
        /// reply. On failure LoggedIn is left unchanged and MKQuestions is returned, so the caller
        /// asks the questions again.
        /// </summary>
        public static ChallengeType GetNextMKChallenge(string user, List<string> answers)
        {
            try
            {
                var result = JSONHelper.SendRequest<ChallengeType>(AccessURI, "GetNextMKChallenge", new MKChallengeRequest(SessionID, user, answers));
                LoggedIn = result == ChallengeType.EnterPasscode;
                return result;
            }
            catch (Exception ex)
            {
                string message = GetErrorMessage(ex as WebException);
                LogException(ex);
                return ChallengeType.MKQuestions;
            }
        }

        /// <summary>
        /// Returns the inputs the server still wants. An empty list means the challenge is passed
        /// and sets LoggedIn; a non-empty list sets it false. Failures, including a null list whose
        /// Count throws, return null and leave LoggedIn unchanged.
        /// </summary>
        public static List<MultiKeyInput> GetMultiKeyChallenge(List<MultiKeyInput> inputs)
        {
            try
            {
                var result = JSONHelper.SendRequest<List<MultiKeyInput>>(AccessURI, "GetMultiKeyChallenge", new MultiKeyInputRequest(SessionID, inputs));
                LoggedIn = result.Count == 0;
                return result;
            }
            catch (Exception ex)
            {
                string message = GetErrorMessage(ex as WebException);
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Asks which inputs a given screen requires. Unlike GetMultiKeyChallenge, it never changes
        /// LoggedIn; null on failure.
        /// </summary>
        public static List<MultiKeyInput> GetMultiKeyChallengeForScreen(Screen screen)
        {
            try
            {
                return JSONHelper.SendRequest<List<MultiKeyInput>>(AccessURI, "GetMultiKeyChallengeForScreen", new MultiKeyChallengeScreenRequest(SessionID, screen));
            }
            catch (Exception ex)
            {
                string message = GetErrorMessage(ex as WebException);
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// An empty string on failure, so callers should not store the result as a cookie without
        /// checking it.
        /// </summary>
        public static string GetMultiKeyCookie()
        {
            try
            {
                return JSONHelper.SendRequest<string>(AccessURI, "GetMultiKeyCookie", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string on failure, the value CheckOTPWithKey would then receive as its
        /// key.
        /// </summary>
        public static string GetTwoStepVerificationKey()
        {
            try
            {
                var result = JSONHelper.SendRequest<string>(AccessURI, "GetTwoStepVerificationKey", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The server checks the entered code against the key. False on failure cannot be told
        /// apart from a wrong code.
        /// </summary>
        public static bool CheckOTPWithKey(string keyString, string enteredCode)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(AccessURI, "CheckOTPWithKey", new CheckOTPWithKeyRequest(SessionID, keyString, enteredCode));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The account id is sent as a string built from the int, together with the search
        /// settings; an empty list on failure.
        /// </summary>
        public static List<AccountHistoryGrid> GetAccountHistoryGrids(int id, HistorySearchSettings search)
        {
            try
            {
                return JSONHelper.SendRequest<List<AccountHistoryGrid>>(CoreURI, "GetAccountHistoryGrids", new AccountHistoryGridRequest(SessionID, id.ToString(), search));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<AccountHistoryGrid>();
            }
        }

        /// <summary>
        /// The int cycle is cast to HistoryCycle without any range check, so any value reaches the
        /// server. Each returned AccountHist is turned into a HistoryItem through its explicit
        /// conversion. Errors log the account id and cycle and return an empty list.
        /// </summary>
        public static List<HistoryItem> GetAccountHistory(int id, int cycle)
        {
            try
            {
                List<HistoryItem> result = new List<HistoryItem>();
                HistoryCycle historyCycle = (HistoryCycle)cycle;
                AccountHist[] history = JSONHelper.SendRequest<AccountHist[]>(CoreURI, "GetAccountHistoryByCycle", new AccountHistoryRequest(SessionID, id.ToString(), historyCycle));
                foreach (DeviceBanking.DTO.AccountHist hist in history)
                {
                    result.Add((HistoryItem)hist);
                }
                return result;
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("Acct Id", id.ToString(), "Cycle", cycle.ToString());
                LogException(ex, dic);
                return new List<HistoryItem>();
            }
        }

        /// <summary>
        /// Unlike its neighbours, this method has no try block, so a failed request or a null array
        /// throws to the caller instead of producing a fallback. Each AccountHistCycle is converted
        /// to AvailHstCycleItem by explicit cast.
        /// </summary>
        public static List<AvailHstCycleItem> GetHistoryCyclesByType(WebCommAccountType type)
        {
            List<AvailHstCycleItem> result = new List<AvailHstCycleItem>();
            AccountHistCycle[] cycles = JSONHelper.SendRequest<AccountHistCycle[]>(CoreURI, "GetAvailHstCyclesByType", new HistoryCyclesRequest(SessionID, type));
            foreach (DeviceBanking.DTO.AccountHistCycle cycle in cycles)
            {
                result.Add((AvailHstCycleItem)cycle);
            }
            return result;
        }

        /// <summary>
        /// null on failure, with the document id logged.
        /// </summary>
        public static ImgResp GetHistImage(string docId)
        {
            try
            {
                return JSONHelper.SendRequest<ImgResp>(CoreURI, "GetImage", new HistoryImageRequest(SessionID, docId));
            }
            catch (Exception ex)
            {
                LogException(ex, GetDataDictionary("Doc Id", docId));
                return null;
            }
        }

        /// <summary>
        /// Sends the document id together with the group name to the GetTransDocWithGroupName
        /// action; null on failure.
        /// </summary>
        public static List<TransactionDocument> GetTransDoc(string docId, string groupName)
        {
            try
            {
                return JSONHelper.SendRequest<List<TransactionDocument>>(CoreURI, "GetTransDocWithGroupName", new TransDocRequest(SessionID, docId, groupName));
            }
            catch (Exception ex)
            {
                LogException(ex, GetDataDictionary("Doc Id", docId));
                return null;
            }
        }

        /// <summary>
        /// Fetches the image for one document entry returned by GetTransDoc; null on failure.
        /// </summary>
        public static ImgResp GetImgByTranDoc(TransactionDocument TransDoc)
        {
            try
            {
                return JSONHelper.SendRequest<ImgResp>(CoreURI, "GetImgByTranDoc", new ImgByTranDocRequest(SessionID, TransDoc));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<ScheduledTransfer> GetScheduledTransfers()
        {
            try
            {
                var result = JSONHelper.SendRequest<List<ScheduledTransfer>>(CoreURI, "GetScheduledTransfers", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<ScheduledTransfer>();
            }
        }

        /// <summary>
        /// Returns the server's text reply. On failure it returns the exception message instead, so
        /// both outcomes arrive as plain strings.
        /// </summary>
        public static string ScheduleTransfer(ScheduledTransfer transfer)
        {
            try
            {
                var result = JSONHelper.SendRequest<string>(CoreURI, "ScheduleTransfer", new TransferRequest(SessionID, transfer));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Failures are only logged; the caller gets no signal.
        /// </summary>
        public static void CancelTransfer(ScheduledTransfer transfer)
        {
            try
            {
                JSONHelper.SendRequest(CoreURI, "CancelScheduledTransfer", new TransferRequest(SessionID, transfer));
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
        }

        /// <summary>
        /// Asks for loan payment options for an account as of an effective date; an empty list on
        /// failure.
        /// </summary>
        public static List<WebCommLoanOption> GetLoanPaymentOptions(long acct, DateTime effDate)
        {
            try
            {
                var request = new LoanOptionsRequest(SessionID, acct, effDate);
                var options = JSONHelper.SendRequest<List<WebCommLoanOption>>(CoreURI, "GetLoanPaymentOptions", request);
                return options;
            }
            catch (Exception ex)
            {
                // Only the last three digits reach the log: account 123456 is recorded as XXX-456.
                // The account needs at least three digits, or Substring throws.
                string acctString = acct.ToString();
                acctString = acctString.Substring(acctString.Length - 3);
                var dic = GetDataDictionary("Acct", "XXX-" + acctString, "Effective Date", effDate.ToShortDateString());
                LogException(ex, dic);
                return new List<WebCommLoanOption>();
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static TransferDebitLimitResponse GetTransferDebitLimit(Account account)
        {
            try
            {
                var request = new TransferDebitLimitRequest(SessionID, account);
                var response = JSONHelper.SendRequest<TransferDebitLimitResponse>(CoreURI, "GetTransferDebitLimit", request);
                return response;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Goes to ImgProcURI rather than a BaseURI path, sending the session, the stored UserName
        /// and the bank name.
        /// </summary>
        public static bool SendUserInfo(string bankName)
        {
            try
            {
                var request = new UserInfoRequest(SessionID, UserName, bankName);
                var result = JSONHelper.SendRequest<bool>(ImgProcURI, "SendUserInfo", request);
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Fetches the key that is later passed to SendImagePassword and VerifyTransaction;
        /// Guid.Empty signals failure.
        /// </summary>
        public static Guid GetImagePassword()
        {
            try
            {
                var password = JSONHelper.SendRequest<Guid>(AccessURI, "GetImgPassword", new InSessionRequest(SessionID));
                return password;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Caches the Base64 image in CachedFrontImage or CachedBackImage before sending, so the
        /// cache holds the latest capture even when the upload fails. Any side other than Front is
        /// stored as the back image.
        /// </summary>
        public static bool UploadImage(ImageSide side, string base64image)
        {
            try
            {
                if (side == ImageSide.Front)
                    CachedFrontImage = base64image;
                else
                    CachedBackImage = base64image;
                var request = new SendImageRequest(SessionID, side.ToString(), base64image);
                return JSONHelper.SendRequest<bool>(ImgProcURI, "SendImage", request);
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("Img Side", side.ToString(), "Img Size", base64image.Length.ToString());
                LogException(ex, dic);
                return false;
            }
        }

        /// <summary>
        /// Sends the image key to ImgProcURI; the key is logged on failure.
        /// </summary>
        public static bool SendImagePassword(Guid imagePassword)
        {
            try
            {
                var request = new SendImageKeyRequest(SessionID, imagePassword);
                return JSONHelper.SendRequest<bool>(ImgProcURI, "SendPassword", request);
            }
            catch (Exception ex)
            {
                LogException(ex, GetDataDictionary("Img Key", imagePassword.ToString()));
                return false;
            }
        }

        /// <summary>
        /// The amount travels in cents, so 12.34 arrives as 1234. On failure a default-constructed
        /// DepositResponse is returned, and the account, type, amount and key are logged.
        /// </summary>
        public static DepositResponse VerifyTransaction(string accountID, AcctType acctType, long amountInCents, Guid imagePassword)
        {
            try
            {
                var request = new VerifyCheckRequest(SessionID, accountID, acctType, amountInCents, imagePassword);
                return JSONHelper.SendRequest<DepositResponse>(DepositURI, "VerifyCheckImages", request);
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("Acct Id", accountID, "Acct Type", acctType.ToString(), "Amount", amountInCents.ToString(), "Img Key", imagePassword.ToString());
                LogException(ex, dic);
                return new DepositResponse();
            }
        }

        /// <summary>
        /// Failures return false, the same answer as an amount within the limit.
        /// </summary>
        public static bool IsOverLimit(decimal amount)
        {
            try
            {
                var request = new IsOverLimitRequest(SessionID, amount);
                return JSONHelper.SendRequest<bool>(DepositURI, "IsOverLimit", request);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Raw result code of the last FinalizeDeposits call. It is set only when the call returns,
        /// so after an exception it still holds the previous code.
        /// </summary>
        public static int FinalizeStatus { get; set; }
        /// <summary>
        /// Submits every pending deposit in one request; the sequence is turned into a list first.
        /// Success is a result of 0, and any other code returns false with the code kept in
        /// FinalizeStatus. Failures are rethrown, carrying the server's error text when it sent
        /// one.
        /// </summary>
        internal static bool FinalizeDeposits(IEnumerable<PendingDeposit> pendingDeposits)
        {
            try
            {
                var request = new PendingDepositsRequest(SessionID, pendingDeposits.ToList());
                var result = JSONHelper.SendRequest<int>(DepositURI, "Finalize", request);
                FinalizeStatus = result;
                return result == 0;
            }
            catch (Exception ex)
            {
                string message = GetErrorMessage(ex as WebException);
                LogException(ex);
                if (!string.IsNullOrWhiteSpace(message))
                    throw new Exception(message);
                else
                    throw;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<PendingDepositListItem> GetPendingDeposits()
        {
            try
            {
                var result = JSONHelper.SendRequest<List<PendingDepositListItem>>(CoreURI, "GetPendingDeposits", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<PendingDepositListItem>();
            }
        }

        /// <summary>
        /// Moves the deposit identified by its image key to another account. Failures are only
        /// logged, with the account masked to its last three characters, which needs at least three
        /// characters in the string.
        /// </summary>
        public static void ChangeDepositAccount(Guid imageKey, string account, AcctType type)
        {
            try
            {
                JSONHelper.SendRequest(DepositURI, "ChangeDepositAccount", new ChangeAccountRequest(SessionID, imageKey, account, type));
            }
            catch (Exception ex)
            {
                string acctString = account.Substring(account.Length - 3);
                var dic = GetDataDictionary("Img Key", imageKey.ToString(), "Acct", "XXX-" + acctString, "Acct Type", type.ToString());
                LogException(ex, dic);
            }
        }

        /// <summary>
        /// Fetches the bill-pay session. When it carries a Url, BillPayService is replaced with a
        /// client at Url plus MobileService.asmx, so every later SOAP bill-pay call goes there; the
        /// Url must end with its separator. On failure the message goes to BillPayResult and an
        /// empty BillPaySession is returned.
        /// </summary>
        public static BillPaySession GetBillPayToken()
        {
            try
            {
                ResetExpiration();
                var session = JSONHelper.SendRequest<BillPaySession>(CoreURI, "GetBillPayToken", new InSessionRequest(SessionID));
                if (!string.IsNullOrWhiteSpace(session.Url))
                    BillPayService = new MobileServiceSoapClient(MobileServiceSoapClient.EndpointConfiguration.MobileServiceSoap, new EndpointAddress(session.Url + "MobileService.asmx"));
                return session;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new BillPaySession();
            }
        }

        /// <summary>
        /// Validates the bill-pay user through the SOAP client. When a user was passed, the
        /// response's user Response text goes to BillPayResult, and the server's bool is returned.
        /// On failure the user's login is logged and false is returned, with BillPayResult left
        /// unchanged.
        /// </summary>
        public static bool SubscriberValidation(User user)
        {
            try
            {
                // Called explicitly because this SOAP call never reads SessionID; every SOAP
                // bill-pay method does the same to keep the session window sliding.
                ResetExpiration();
                var request = new SubscriberValidationRequest(user);
                // Result blocks until the SOAP call completes; a fault surfaces as an
                // AggregateException, whose message is what the catch blocks of these methods copy
                // into BillPayResult.
                var response = BillPayService.SubscriberValidationAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response.SubscriberValidationResult;
            }
            catch (Exception ex)
            {
                var dic = GetDataDictionary("User", user.Login);
                LogException(ex, dic);
                return false;
            }
        }

        /// <summary>
        /// Returns the accounts of the requested type as a list. On failure it returns an empty
        /// list, with the error text in BillPayResult.
        /// </summary>
        public static List<wrBillPayService.Account> GetBillPayAccounts(User user, AccountTypes type)
        {
            try
            {
                ResetExpiration();
                var request = new GetAccountListRequest(user, type);
                var response = BillPayService.GetAccountListAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response == null ? new List<wrBillPayService.Account>() : response.GetAccountListResult.ToList();
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new List<wrBillPayService.Account>();
            }
        }

        /// <summary>
        /// Returns the disclosure texts as a list, or an empty list on failure with the message in
        /// BillPayResult.
        /// </summary>
        public static List<string> GetBillPayDisclosures(User user)
        {
            try
            {
                ResetExpiration();
                var request = new GetDisclosuresRequest(user);
                var response = BillPayService.GetDisclosuresAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response == null ? new List<string>() : response.GetDisclosuresResult.ToList();
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new List<string>();
            }
        }

        /// <summary>
        /// Activates bill pay for the user and returns the server's bool; the server's response
        /// text or the error message goes to BillPayResult.
        /// </summary>
        public static bool ActivateMobileBillPay(User user)
        {
            try
            {
                ResetExpiration();
                var request = new ActivateUserRequest(user);
                var response = BillPayService.ActivateUserAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response.ActivateUserResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Unlike its SOAP neighbours, this goes through JSONHelper to CoreURI; failures are logged
        /// and their message stored in BillPayResult.
        /// </summary>
        public static void UpdateEnrollmentDate()
        {
            try
            {
                ResetExpiration();
                JSONHelper.SendRequest(CoreURI, "UpdateBillPayEnrollment", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
            }
        }

        /// <summary>
        /// An empty list on failure, with the message in BillPayResult.
        /// </summary>
        public static List<Payee> GetBillPayPayees(User user)
        {
            try
            {
                ResetExpiration();
                var request = new GetPayeeListRequest(user);
                var response = BillPayService.GetPayeeListAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response == null ? new List<Payee>() : response.GetPayeeListResult.ToList();
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new List<Payee>();
            }
        }

        /// <summary>
        /// An empty list on failure, with the message in BillPayResult.
        /// </summary>
        public static List<Payment> GetScheduledPayments(User user)
        {
            try
            {
                ResetExpiration();
                var request = new GetScheduledRequest(user);
                var response = BillPayService.GetScheduledAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response == null ? new List<Payment>() : response.GetScheduledResult.ToList();
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new List<Payment>();
            }
        }

        /// <summary>
        /// The ref argument is replaced with the payment object the server sends back, even when
        /// that is null, so the caller sees the server's updated state. BillPayResult takes that
        /// payment's Response text only when a payment came back.
        /// </summary>
        public static bool StopPayment(ref Payment payment)
        {
            try
            {
                ResetExpiration();
                var request = new StopPaymentRequest(payment);
                var response = BillPayService.StopPaymentAsync(request).Result;
                payment = response.payment;
                
                if (payment is not null)
                {
                    BillPayResult = response.payment.Response;
                }
                return response.StopPaymentResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the shortcut payments, or an empty list on failure.
        /// </summary>
        public static List<Payment> GetBillPayShortcuts(User user)
        {
            try
            {
                ResetExpiration();
                var request = new GetShortcutsRequest(user);
                var response = BillPayService.GetShortcutsAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response == null ? new List<Payment>() : response.GetShortcutsResult.ToList();
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new List<Payment>();
            }
        }

        /// <summary>
        /// Returns the payment history, or an empty list on failure.
        /// </summary>
        public static List<Payment> GetPaymentHistory(User user)
        {
            try
            {
                ResetExpiration();
                var request = new GetHistoryRequest(user);
                var response = BillPayService.GetHistoryAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response == null ? new List<Payment>() : response.GetHistoryResult.ToList();
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new List<Payment>();
            }
        }

        /// <summary>
        /// As in StopPayment, pmt is replaced with the server's payment. Here BillPayResult is read
        /// from the returned payment before that assignment and without a null check, so a missing
        /// payment ends in the catch with pmt left as the caller passed it.
        /// </summary>
        public static bool GetLastPayment(ref Payment pmt)
        {
            try
            {
                ResetExpiration();
                var request = new GetLastPaidRequest(pmt);
                var response = BillPayService.GetLastPaidAsync(request).Result;
                BillPayResult = response.payment.Response;
                pmt = response.payment;
                return response.GetLastPaidResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// An empty array on failure, with the message in BillPayResult.
        /// </summary>
        public static DateTime[] GetBillPayProcessDates(User user)
        {
            try
            {
                ResetExpiration();
                var request = new GetProcessDatesRequest(user);
                var response = BillPayService.GetProcessDatesAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                return response.GetProcessDatesResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return new DateTime[0];
            }
        }

        /// <summary>
        /// The SOAP result carries an XML fragment in Any1. Its InnerXml is loaded into a DataSet
        /// and the first table is returned. A fragment that yields no tables makes Tables[0] throw,
        /// which, like other failures, returns null with the message in BillPayResult.
        /// </summary>
        public static DataTable GetDeliverByDates(User user, Payee payee)
        {
            try
            {
                ResetExpiration();
                var request = new GetDeliverByDatesRequest(user, payee);
                var response = BillPayService.GetDeliverByDatesAsync(request).Result;
                if (user is not null)
                {
                    BillPayResult = response.user.Response;
                }
                var deliverToday = response.GetDeliverByDatesResult;
                DataSet ds = new DataSet();
                string str = response.GetDeliverByDatesResult.Any1.InnerXml;
                ds.ReadXml(new StringReader(str));
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The ref payee is replaced with the server's payee, delivery options included, even when
        /// that is null; BillPayResult is set only when a payee came back.
        /// </summary>
        public static bool GetDeliveryOptions(ref Payee payee)
        {
            try
            {
                ResetExpiration();
                var request = new GetDeliveryOptionsRequest(payee);
                var response = BillPayService.GetDeliveryOptionsAsync(request).Result;
                payee = response.payee;
                if (payee is not null)
                {
                    BillPayResult = response.payee.Response;
                }
                return response.GetDeliveryOptionsResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The ref payment is replaced with the server's copy after submission; BillPayResult is
        /// set only when a payment came back.
        /// </summary>
        public static bool SubmitPayment(ref Payment payment)
        {
            try
            {
                ResetExpiration();
                var request = new SubmitPaymentRequest(payment);
                var response = BillPayService.SubmitPaymentAsync(request).Result;
                payment = response.payment;
                if (payment is not null)
                {
                    BillPayResult = response.payment.Response;
                }
                return response.SubmitPaymentResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same replacement of the ref payment as SubmitPayment, for an edited payment.
        /// </summary>
        public static bool EditPayment(ref Payment payment)
        {
            try
            {
                ResetExpiration();
                var request = new EditPaymentRequest(payment);
                var response = BillPayService.EditPaymentAsync(request).Result;
                payment = response.payment;
                if (payment is not null)
                {
                    BillPayResult = response.payment.Response;
                }
                return response.EditPaymentResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A transfer travels as a Payment object and is replaced in the same way as in
        /// SubmitPayment.
        /// </summary>
        public static bool SubmitTransfer(ref Payment transfer)
        {
            try
            {
                ResetExpiration();
                var request = new SubmitTransferRequest(transfer);
                var response = BillPayService.SubmitTransferAsync(request).Result;
                transfer = response.payment;
                if (transfer is not null)
                {
                    BillPayResult = response.payment.Response;
                }
                return response.SubmitTransferResult;
            }
            catch (Exception ex)
            {
                LogException(ex);
                BillPayResult = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// On failure it returns a default-constructed response rather than null.
        /// </summary>
        public static iPayCheckEnrollmentResponse iPayCheckEnrollment()
        {
            try
            {
                return JSONHelper.SendRequest<iPayCheckEnrollmentResponse>(CoreURI, "iPayCheckEnrollment", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new iPayCheckEnrollmentResponse();
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<Account> GetiPayEnrollAccounts()
        {
            try
            {
                return JSONHelper.SendRequest<List<Account>>(CoreURI, "GetiPayEnrollAccounts", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<Account>();
            }
        }

        /// <summary>
        /// Sends the login details together with the chosen account; false on failure.
        /// </summary>
        public static bool iPayEnroll(BillPayLogin login, Account account)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "iPayEnroll", new iPayEnrollRequest(SessionID, login, account));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static BillPayLogin GetBillPayLoginInfo()
        {
            try
            {
                return JSONHelper.SendRequest<BillPayLogin>(CoreURI, "GetBillPayLoginInfo", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Uses the same request shape as EnrollUserBillPay to send the updated login; false on
        /// failure.
        /// </summary>
        public static bool UpdateBillPayLoginInfo(BillPayLogin bpLogin)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "UpdateBillPayLoginInfo", new EnrollAlliedBillPayRequest(SessionID, bpLogin));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// AlliedBillPayCustomerID is filled by LoginAlliedBillPay and sent by most Allied calls.
        /// Reset clears the enrollment flag and the id but leaves AlliedBillPayCustomerAccounts as
        /// it was.
        /// </summary>
        public static bool AlliedBillPayIsEnrolled { get; set; }
        public static string AlliedBillPayCustomerID { get; set; }
        public static List<AlliedBillPayAccount> AlliedBillPayCustomerAccounts { get; set; }

        /// <summary>
        /// False on failure, the same as not enrolled.
        /// </summary>
        public static bool IsUserEnrolledBillPay()
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "IsUserEnrolledBillPay", new InSessionRequest(SessionID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Enrolls the user with the given login; false on failure.
        /// </summary>
        public static bool EnrollUserBillPay(BillPayLogin bpLogin)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "EnrollUserBillPay", new EnrollAlliedBillPayRequest(SessionID, bpLogin));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Must run before the Allied calls that send AlliedBillPayCustomerID. It stores whatever
        /// string the server returns, null or empty included, and reports true whenever no
        /// exception occurred.
        /// </summary>
        public static bool LoginAlliedBillPay()
        {
            try
            {
                var result = JSONHelper.SendRequest<string>(CoreURI, "LoginAlliedBillPay", new InSessionRequest(SessionID));
                AlliedBillPayCustomerID = result;
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Sends IsScheduled with the stored customer id to the GetCustomerHistory action. On
        /// failure it returns an empty, default-constructed result rather than null.
        /// </summary>
        public static AlliedBillPayHistoryPayments GetPaymentsAlliedBillPay(bool IsScheduled)
        {
            try
            {
                var result = JSONHelper.SendRequest<AlliedBillPayHistoryPayments>(CoreURI, "GetCustomerHistory", new AlliedBillPayPaymentRequest(SessionID, AlliedBillPayCustomerID, IsScheduled));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new AlliedBillPayHistoryPayments();
            }
        }

        /// <summary>
        /// Unlike CancelPaymentSeriesAlliedBillPay, the request carries only the payment id and not
        /// AlliedBillPayCustomerID.
        /// </summary>
        public static bool CancelPaymentAlliedBillPay(string PaymentID)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "CancelPayment", new AlliedBillPayCancelPaymentRequest(SessionID, PaymentID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Cancels a payment series by its template id for the stored customer; false on failure.
        /// </summary>
        public static bool CancelPaymentSeriesAlliedBillPay(string PaymentTemplateID)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "CancelPaymentSeries", new AlliedBillPayCancelPaymentSeriesRequest(SessionID, AlliedBillPayCustomerID, PaymentTemplateID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static AlliedBillPayPayees GetPayeesAlliedBillPay()
        {
            try
            {
                var result = JSONHelper.SendRequest<AlliedBillPayPayees>(CoreURI, "GetCustomerPayees", new AlliedBillPayCustomerRequest(SessionID, AlliedBillPayCustomerID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the cached list whenever one has been assigned, without contacting the server.
        /// Otherwise it asks the server on every call, and the fetched list is not stored in the
        /// cache; null on failure.
        /// </summary>
        public static List<AlliedBillPayAccount> GetAccountsAlliedBillPay()
        {
            if (AlliedBillPayCustomerAccounts != null)
                return AlliedBillPayCustomerAccounts;
            try
            {
                var result = JSONHelper.SendRequest<List<AlliedBillPayAccount>>(CoreURI, "GetCustomerAccounts", new AlliedBillPayCustomerRequest(SessionID, AlliedBillPayCustomerID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Creates a payee for the stored customer; false on failure.
        /// </summary>
        public static bool CreatePayeeAlliedBillPay(AlliedBillPayCreatePayee Payee)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "CreatePayee", new AlliedBillPayCreatePayeeRequest(SessionID, AlliedBillPayCustomerID, Payee));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Updates the payee with the given id for the stored customer; false on failure.
        /// </summary>
        public static bool UpdatePayeeAlliedBillPay(string PayeeID, AlliedBillPayUpdatePayee Payee)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "UpdatePayee", new AlliedBillPayUpdatePayeeRequest(SessionID, AlliedBillPayCustomerID, PayeeID, Payee));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the payee with the given id for the stored customer; false on failure.
        /// </summary>
        public static bool DeletePayeeAlliedBillPay(string PayeeID)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "DeletePayee", new AlliedBillPayDeletePayeeRequest(SessionID, AlliedBillPayCustomerID, PayeeID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Reuses the delete-payee request shape to send the payee id to the
        /// GetDeliveryOptionsByPayee action; null on failure.
        /// </summary>
        public static List<PayeeDeliveryOption> GetDeliveryOptionsByPayeeAlliedBillPay(string PayeeID)
        {
            try
            {
                var result = JSONHelper.SendRequest<List<PayeeDeliveryOption>>(CoreURI, "GetDeliveryOptionsByPayee", new AlliedBillPayDeletePayeeRequest(SessionID, AlliedBillPayCustomerID, PayeeID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the regular payment and the picture payment together in one request for the stored
        /// customer; false on failure.
        /// </summary>
        public static bool SubmitPaymentAlliedBillPay(AlliedBillPaySubmitPayment payment, AlliedBillPaySubmitPicturePayment picturePayment)
        {
            try
            {
                var result = JSONHelper.SendRequest<bool>(CoreURI, "SubmitPayment", new AlliedBillPaySubmitPaymentRequest(SessionID, AlliedBillPayCustomerID, payment, picturePayment));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Uploads a Base64 photo for the stored customer; the returned response is what
        /// GetPhotoStatusAlliedBillPay is later asked about. null on failure.
        /// </summary>
        public static AlliedBillPayPictureResponse PostPhotoAlliedBillPay(string base64Image)
        {
            try
            {
                var result = JSONHelper.SendRequest<AlliedBillPayPictureResponse>(CoreURI, "PostPhoto", new AlliedBillPayPostPhotoRequest(SessionID, AlliedBillPayCustomerID, base64Image));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Looks up the status of an uploaded photo by its id; null on failure.
        /// </summary>
        public static AlliedBillPayPictureResponse GetPhotoStatusAlliedBillPay(string photoID)
        {
            try
            {
                var result = JSONHelper.SendRequest<AlliedBillPayPictureResponse>(CoreURI, "GetPhotoStatus", new AlliedBillPayGetPhotoStatusRequest(SessionID, AlliedBillPayCustomerID, photoID));
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static string GetBillPaySSOUrl()
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetSSOUrl", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static string GetP2PSSOUrl()
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetP2PSSOUrl", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<P2PPayment> GetP2PPayments()
        {
            try
            {
                return JSONHelper.SendRequest<List<P2PPayment>>(CoreURI, "GetP2PPayments", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<P2PPayment>();
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool CancelP2PPayment(long paymentID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "CancelP2PPayment", new CancelP2PPaymentRequest(SessionID, paymentID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// On failure it returns a response with Success false and a fixed retry message, so
        /// callers can always read Success.
        /// </summary>
        public static P2PSubmitPaymentResponse SubmitP2PPayment(P2PPayment payment)
        {
            try
            {
                return JSONHelper.SendRequest<P2PSubmitPaymentResponse>(CoreURI, "SubmitP2PPayment", new SubmitP2PPaymentRequest(SessionID, payment));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new P2PSubmitPaymentResponse() { Success = false, Message = "An error has occured. Please try again." };
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<CardBlock> GetCards()
        {
            try
            {
                return JSONHelper.SendRequest<List<CardBlock>>(CoreURI, "GetCards", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<CardBlock>();
            }
        }

        /// <summary>
        /// On failure it returns a new, empty CardBlock rather than null.
        /// </summary>
        public static CardBlock GetCard(string SafeUniqueID)
        {
            try
            {
                return JSONHelper.SendRequest<CardBlock>(CoreURI, "GetCard", new CardControlGetCardRequest(SessionID, SafeUniqueID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new CardBlock();
            }
        }

        /// <summary>
        /// Failures are not logged and give an empty contact-information object.
        /// </summary>
        public static CardControlContactInformation GetContactInformation(CardBlock card)
        {
            try
            {
                return JSONHelper.SendRequest<CardControlContactInformation>(CoreURI, "GetContactInformation", new CardControlUpdateCardRequest(SessionID, card));
            }
            catch (Exception)
            {
                return new CardControlContactInformation();
            }
        }

        /// <summary>
        /// Returns the server's text; an empty string on failure, with nothing logged.
        /// </summary>
        public static string UpdateContactInformation(CardBlock card, CardControlContactInformation info)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "UpdateContactInformation", new UpdateContactInformationRequest(SessionID, card, info));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// True means only that the request did not throw.
        /// </summary>
        public static bool UpdateCard(CardBlock card)
        {
            try
            {
                JSONHelper.SendRequest(CoreURI, "UpdateCard", new CardControlUpdateCardRequest(SessionID, card));
                return true;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The reply is requested as an untyped object, and this relies on its ToString giving JSON
        /// text that parses as a list. Each list element's text is parsed again as a list of
        /// Key/Value pairs and copied into its own dictionary, one per alert. A repeated key makes
        /// Dictionary.Add throw, and like any parse error this ends in an empty list.
        /// </summary>
        public static List<Dictionary<string, object>> GetCardAlertSettings(CardBlock card)
        {
            try
            {
                var response = JSONHelper.SendRequest<object>(CoreURI, "GetCardAlertSettings", new CardControlUpdateCardRequest(SessionID, card));

                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<object>>(response.ToString());

                List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
                foreach (var o in obj)
                {
                    var dict = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValuePair<string, object>>>(o.ToString());

                    Dictionary<string, object> temp = new Dictionary<string, object>();
                    foreach (var kvp in dict)
                    {
                        temp.Add(kvp.Key, kvp.Value);
                    }
                    result.Add(temp);
                }
                return result;
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<Dictionary<string, object>>();
            }
        }

        /// <summary>
        /// Same Key/Value parsing as GetCardAlertSettings, but for a single dictionary; any
        /// failure, duplicate keys included, returns an empty dictionary without logging.
        /// </summary>
        public static Dictionary<string, object> UpdateCardAlertSettings(CardBlock card, string alertID, CardControlAlertSettings alertSettings)
        {
            try
            {
                var response = JSONHelper.SendRequest<object>(CoreURI, "UpdateCardAlertSettings", new UpdateCardAlertSettingsRequest(SessionID, card, alertID, alertSettings));

                var dict = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValuePair<string, object>>>(response.ToString());

                Dictionary<string, object> result = new Dictionary<string, object>();
                foreach (var kvp in dict)
                {
                    result.Add(kvp.Key, kvp.Value);
                }
                return result;
            }
            catch (Exception)
            {
                return new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// An empty list on failure, with nothing logged.
        /// </summary>
        public static List<TravelMemo> GetTravelMemos(CardBlock card)
        {
            try
            {
                return JSONHelper.SendRequest<List<TravelMemo>>(CoreURI, "GetTravelMemos", new CardControlUpdateCardRequest(SessionID, card));
            }
            catch (Exception)
            {
                return new List<TravelMemo>();
            }
        }

        /// <summary>
        /// An empty list on failure, with nothing logged.
        /// </summary>
        public static List<TravelMemoDestination> GetTravelMemoDestinations(CardBlock card)
        {
            try
            {
                return JSONHelper.SendRequest<List<TravelMemoDestination>>(CoreURI, "GetTravelMemoDestinations", new CardControlUpdateCardRequest(SessionID, card));
            }
            catch (Exception)
            {
                return new List<TravelMemoDestination>();
            }
        }

        /// <summary>
        /// Returns the server's text; an empty string on failure, with nothing logged.
        /// </summary>
        public static string CancelTravelMemo(CardBlock card, string memoID)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "CancelTravelMemo", new CardControlCancelTravelMemoRequest(SessionID, card, memoID));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the server's text; an empty string on failure, with nothing logged.
        /// </summary>
        public static string CreateTravelMemo(CardBlock card, TravelMemo memo)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "CreateTravelMemo", new CardControlCreateTravelMemoRequest(SessionID, card, memo));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Failures are not logged and return true, the same answer as the user having an email
        /// address.
        /// </summary>
        public static bool HasUserEmail()
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "HasUserEmail", new InSessionRequest(SessionID));
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// On failure it returns an empty StatementList rather than null.
        /// </summary>
        public static StatementList GetStatements(int acctId)
        {
            try
            {
                return JSONHelper.SendRequest<StatementList>(CoreURI, "GetStatements", new GetStatementsRequest(SessionID, acctId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new StatementList();
            }
        }

        /// <summary>
        /// Returns whatever string the server sends for the statement; an empty string on failure.
        /// </summary>
        public static string DownloadStatement(int acctId, string statementId)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "DownloadStatement", new DownloadStatementRequest(SessionID, acctId, statementId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "";
            }
        }

        public static List<Notice> GetNotices(int acctId)
        {
            try
            {
                return JSONHelper.SendRequest<List<Notice>>(CoreURI, "GetNotices", new GetStatementsRequest(SessionID, acctId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<Notice>();
            }
        }

        /// <summary>
        /// Fetches a notice by its code and branch number; an empty string on failure.
        /// </summary>
        public static string DownloadNotice(String gfraCd, int branchNr)
        {
            
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "DownloadNotice", new DownloadNoticeRequest (SessionID, gfraCd,branchNr));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<DocumentListItem> GetDocuments()
        {
            try
            {
                return JSONHelper.SendRequest<List<DocumentListItem>>(CoreURI, "GetDocuments", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<DocumentListItem>();
            }
        }

        /// <summary>
        /// Returns the server's string for the document; an empty string on failure.
        /// </summary>
        public static string DownloadDocument(int documentId)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "DownloadDocument", new DownloadDocumentRequest(SessionID, documentId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// Reuses the DownloadStatement request shape but asks for a link instead of content; an
        /// empty string on failure.
        /// </summary>
        public static string GetStatementUrl(int acctId, string statementId)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetStatementUrl", new DownloadStatementRequest(SessionID, acctId, statementId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<EmailAddressPairing> GetEmailAddresses()
        {
            try
            {
                return JSONHelper.SendRequest<List<EmailAddressPairing>>(CoreURI, "GetEmailAddresses", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<EmailAddressPairing>();
            }
        }

        /// <summary>
        /// On failure it returns Success false with a fixed message, so callers can always read
        /// Success and Message.
        /// </summary>
        public static ChangeEmailResponse ChangeEmailAddress(string oldEmail, string newEmail)
        {
            try
            {
                return JSONHelper.SendRequest<ChangeEmailResponse>(CoreURI, "ChangeEmailAddress", new ChangeEmailAddressRequest(SessionID, oldEmail, newEmail));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new ChangeEmailResponse() { Success = false, Message = "There was an error changing your email address. Please try again." };
            }
        }

        /// <summary>
        /// Sends the confirmation code with both addresses; failures give Success false and a fixed
        /// message.
        /// </summary>
        public static ChangeEmailResponse SubmitChangeEmailConfirmationCode(string oldEmail, string newEmail, string code)
        {
            try
            {
                return JSONHelper.SendRequest<ChangeEmailResponse>(CoreURI, "SubmitChangeEmailConfirmationCode", new SubmitChangeEmailConfirmationCodeRequest(SessionID, oldEmail, newEmail, code));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new ChangeEmailResponse() { Success = false, Message = "There was an error submitting your code. Please try again." };
            }
        }

        /// <summary>
        /// Uses the same request shape as ChangeEmailAddress; false on failure.
        /// </summary>
        public static bool ResendChangeEmailConfirmationCode(string oldEmail, string newEmail)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "ResendChangeEmailConfirmationCode", new ChangeEmailAddressRequest(SessionID, oldEmail, newEmail));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static string GetMobilePhoneNumber()
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetMobilePhoneNumber", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// False on failure, the same as the server refusing to send a code.
        /// </summary>
        public static bool SendMobilePhoneChangeValidationCode(string mobilePhoneNumber)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "SendMobilePhoneChangeValidationCode", new SendMobilePhoneChangeValidationCodeRequest(SessionID, mobilePhoneNumber));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// False on failure, the same as a wrong code.
        /// </summary>
        public static bool VerifyMobilePhoneChangeValidationCode(string mobilePhoneNumber, string code)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "VerifyMobilePhoneChangeValidationCode", new VerifyMobilePhoneChangeValidationCodeRequest(SessionID, mobilePhoneNumber, code));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Each secure-message call returns the whole SecureMessageState the server sends back;
        /// null on failure.
        /// </summary>
        public static SecureMessageState SecureMessagesLoad()
        {
            try
            {
                return JSONHelper.SendRequest<SecureMessageState>(CoreURI, "SecureMessagesLoad", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Either date bound may be null; null on failure.
        /// </summary>
        public static SecureMessageState SecureMessagesChangeFolder(DateTime? minDate, DateTime? maxDate, string folderName)
        {
            try
            {
                return JSONHelper.SendRequest<SecureMessageState>(CoreURI, "SecureMessagesChangeFolder", new SecureMessageChangeFolderRequest(SessionID, minDate, maxDate, folderName));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static SecureMessageState SecureMessagesViewMessage(long messageId)
        {
            try
            {
                return JSONHelper.SendRequest<SecureMessageState>(CoreURI, "SecureMessagesViewMessage", new SecureMessageViewMessageRequest(SessionID, messageId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Shares its request shape with SecureMessagesViewMessage; null on failure.
        /// </summary>
        public static SecureMessageState SecureMessagesDeleteMessage(long messageId)
        {
            try
            {
                return JSONHelper.SendRequest<SecureMessageState>(CoreURI, "SecureMessagesDeleteMessage", new SecureMessageViewMessageRequest(SessionID, messageId));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the caller's SecureMessageState back to the server and returns the state it
        /// replies with; null on failure.
        /// </summary>
        public static SecureMessageState SecureMessagesSendMessage(SecureMessageState state)
        {
            try
            {
                return JSONHelper.SendRequest<SecureMessageState>(CoreURI, "SecureMessagesSend", new SecureMessageSendMessageRequest(SessionID, state));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// The file contents travel as a string inside the request along with the current state.
        /// </summary>
        public static SecureMessageState SecureMessagesAttachFile(SecureMessageState state, string filename, string contents)
        {
            try
            {
                return JSONHelper.SendRequest<SecureMessageState>(CoreURI, "SecureMessagesAttachFile", new SecureMessageAttachFileRequest(SessionID, state, filename, contents));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static string SecureMessagesGetAttachmentContent(long attachmentID)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "SecureMessagesGetAttachmentContent", new SecureMessageGetAttachmentContentRequest(SessionID, attachmentID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool SecureMessagesClearAttachments()
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "SecureMessagesClearAttachments", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// On failure it returns an object with Success false and the message Error.
        /// </summary>
        public static ChangeAddressInformation ChangeAddress(ChangeAddressInformation information)
        {
            try
            {
                return JSONHelper.SendRequest<ChangeAddressInformation>(CoreURI, "ChangeAddress", new ChangeAddressRequest(SessionID, information));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new ChangeAddressInformation() { Success = false, Message = "Error" };
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static string GetMoneyDesktopUrl()
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetMoneyDesktopUrl", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<Project> GetProjects()
        {
            try
            {
                return JSONHelper.SendRequest<List<Project>>(CoreURI, "GetProjects", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<Project>();
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static Project GetProject(long ProjectID)
        {
            try
            {
                return JSONHelper.SendRequest<Project>(CoreURI, "GetProject", new ProjectRequest(SessionID, ProjectID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool DeclineProject(long ProjectID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "DeclineProject", new ProjectRequest(SessionID, ProjectID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool PostponeProject(long ProjectID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "PostponeProject", new ProjectRequest(SessionID, ProjectID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool UnsubscribeFromProject(long ProjectID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "UnsubscribeFromProject", new ProjectRequest(SessionID, ProjectID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<ProjectStep> GetProjectSteps(long ProjectID)
        {
            try
            {
                return JSONHelper.SendRequest<List<ProjectStep>>(CoreURI, "GetProjectSteps", new ProjectRequest(SessionID, ProjectID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<ProjectStep>();
            }
        }

        /// <summary>
        /// Sends a null request body, so no session is needed and Expiration is not moved.
        /// </summary>
        public static List<MobileProvider> GetMobileProviders()
        {
            try
            {
                return JSONHelper.SendRequest<List<MobileProvider>>(CoreURI, "GetMobileProviders", null);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<MobileProvider>();
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool AcceptAgreement(long UserProjectStepID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "AcceptAgreement", new ProjectStepRequest(SessionID, UserProjectStepID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool VerifyPDFCode(long UserProjectStepID, string Code)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "VerifyPDFCode", new ProjectStepCodeRequest(SessionID, UserProjectStepID, Code));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Fills ProjectStepSendEmailCodeRequest with the address and provider id and leaves the
        /// code and old address empty; VerifyEmailCode fills the code slot instead.
        /// </summary>
        public static bool SendEmailCode(long UserProjectStepID, string EmailAddress, long MobileProviderID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "SendEmailCode", new ProjectStepSendEmailCodeRequest(SessionID, UserProjectStepID, EmailAddress, MobileProviderID, "", ""));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Same request shape as SendEmailCode, with the entered code in the code slot.
        /// </summary>
        public static bool VerifyEmailCode(long UserProjectStepID, string EmailAddress, long MobileProviderID, string Code)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "VerifyEmailCode", new ProjectStepSendEmailCodeRequest(SessionID, UserProjectStepID, EmailAddress, MobileProviderID, Code, ""));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Sends the chosen account ids for the step; false on failure.
        /// </summary>
        public static bool SelectAccounts(long UserProjectStepID, List<int> AccountIDs)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "SelectAccounts", new ProjectStepSelectAccountsRequest(SessionID, UserProjectStepID, AccountIDs));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the server's text; on failure it returns a fixed retry sentence.
        /// </summary>
        public static string SubmitSurveyAnswers(long UserProjectStepID, List<string> Answers)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "SubmitSurveyAnswers", new ProjectStepSubmitSurveyAnswersRequest(SessionID, UserProjectStepID, Answers));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "Error submitting answers. Please try again.";
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool CompleteTwoStepVerificationSetup(long UserProjectStepID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "CompleteTwoStepVerificationSetup", new ProjectStepRequest(SessionID, UserProjectStepID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The new address goes in the address slot and the old one in the last slot, with provider
        /// id 0. The reply is text, and failure returns the string "false".
        /// </summary>
        public static string SendBouncedEmailCode(long UserProjectStepID, string NewEmailAddress, string OldEmailAddress)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "SendBouncedEmailCode", new ProjectStepSendEmailCodeRequest(SessionID, UserProjectStepID, NewEmailAddress, 0, "", OldEmailAddress));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "false";
            }
        }

        /// <summary>
        /// Provider id 0 and an empty old address; false on failure.
        /// </summary>
        public static bool VerifyBouncedEmailCode(long UserProjectStepID, string EmailAddress, string Code)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "VerifyBouncedEmailCode", new ProjectStepSendEmailCodeRequest(SessionID, UserProjectStepID, EmailAddress, 0, Code, ""));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static string GetRedirectPageName()
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetRedirectPageName", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// null on failure.
        /// </summary>
        public static Project GetRedirectProject()
        {
            try
            {
                return JSONHelper.SendRequest<Project>(CoreURI, "GetRedirectProject", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<eAlertTriggerListItem> GeteAlertTriggers()
        {
            try
            {
                return JSONHelper.SendRequest<List<eAlertTriggerListItem>>(CoreURI, "GeteAlertTriggers", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<eAlertTriggerListItem>();
            }
        }

        /// <summary>
        /// On failure it returns default-constructed settings rather than null.
        /// </summary>
        public static eAlertDoNotDisturbSettings GeteAlertDoNotDisturbSettings()
        {
            try
            {
                return JSONHelper.SendRequest<eAlertDoNotDisturbSettings>(CoreURI, "GeteAlertDoNotDisturbSettings", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new eAlertDoNotDisturbSettings();
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool SeteAlertDoNotDisturbSettings(eAlertDoNotDisturbSettings Settings)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "SeteAlertDoNotDisturbSettings", new eAlertDoNotDisturbRequest(SessionID, Settings));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// An empty list on failure.
        /// </summary>
        public static List<eAlertTemplate> GeteAlertTemplates()
        {
            try
            {
                return JSONHelper.SendRequest<List<eAlertTemplate>>(CoreURI, "GeteAlertTemplates", new InSessionRequest(SessionID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new List<eAlertTemplate>();
            }
        }

        /// <summary>
        /// Asks the server to format the phone number and provider id; an empty string on failure.
        /// </summary>
        public static string GetFormattedMobileEmail(string phoneNumber, long providerID)
        {
            try
            {
                return JSONHelper.SendRequest<string>(CoreURI, "GetFormattedMobileEmail", new eAlertFormattedMobileEmailRequest(SessionID, phoneNumber, providerID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return "";
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool SaveeAlert(eAlertTrigger eAlert)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "SaveeAlert", new eAlertSaveeAlertRequest(SessionID, eAlert));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// On failure it returns a new, empty trigger rather than null.
        /// </summary>
        public static eAlertTrigger GeteAlertByUniqueID(System.Guid UniqueID)
        {
            try
            {
                return JSONHelper.SendRequest<eAlertTrigger>(CoreURI, "GeteAlertByUniqueID", new eAlertGetTriggerRequest(SessionID, UniqueID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return new eAlertTrigger();
            }
        }

        /// <summary>
        /// False on failure.
        /// </summary>
        public static bool DeleteeAlert(long AlertID)
        {
            try
            {
                return JSONHelper.SendRequest<bool>(CoreURI, "DeleteeAlert", new eAlertDeleteRequest(SessionID, AlertID));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Only sets the root that the three BaseURI-based paths are built from; ImgProcURI is set
        /// separately.
        /// </summary>
        public static void SetBankURLs(string bankURL)
        {
            BaseURI = bankURL;
        }

        /// <summary>
        /// Logs an exception under the name of the method that called it, taken from stack frame 1.
        /// GetErrorMessage runs first only for its side effect of logging the server's Error and
        /// Detail; its return value is dropped. Nothing reaches DataLogger.LogException while
        /// UserName is blank.
        /// </summary>
        public static void LogException(Exception ex)
        {
            GetErrorMessage(ex as WebException);
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            if (!string.IsNullOrWhiteSpace(UserName))
                DataLogger.LogException(methodName, ex);
        }

        /// <summary>
        /// Same as the overload above, but passes the extra key/value data to the logger.
        /// </summary>
        public static void LogException(Exception ex, Dictionary<string, string> data)
        {
            GetErrorMessage(ex as WebException);
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            if (!string.IsNullOrWhiteSpace(UserName))
                DataLogger.LogException(methodName, ex, data);
        }

        /// <summary>
        /// These logging helpers pass straight through to DataLogger and, unlike LogException, do
        /// not depend on UserName.
        /// </summary>
        public static void LogError(string error)
        {
            DataLogger.LogError(error);
        }

        public static void LogInfo(string info)
        {
            DataLogger.LogInfo(info);
        }

        public static void LogDebug(string message)
        {
            DataLogger.LogDebug(message);
        }

        public static void ChangeLogLevel(LogLevel level)
        {
            DataLogger.SetLogLevel(level);
        }

        /// <summary>
        /// Returns the content of the named log file as text, read through DataLogger.
        /// </summary>
        public static string RetrieveLog(string filename)
        {
            return DataLogger.ReadLogFile(filename);
        }

        /// <summary>
        /// Clears session state here and in the transfer, deposit, agreement, bill-pay and account
        /// managers. SessionData becomes a fresh instance rather than null, so the flag properties
        /// keep working and report that instance's values. UserName, DeviceId, TimeoutMinutes, the
        /// cached check images and AlliedBillPayCustomerAccounts are left as they are.
        /// </summary>
        public static void Reset()
        {
            LoggedIn = false;
            SessionData = new SessionData();
            TransferManager.Reset();
            DepositManager.Reset();
            AgreementsManager.Reset();
            BillPayManager.Reset();
            AccountManager.Reset();
            AlliedBillPayIsEnrolled = false;
            AlliedBillPayCustomerID = "";
        }

        /// <summary>
        /// Turns alternating arguments into key/value pairs for logging. A trailing unpaired key
        /// gets the value UNKNOWN: ("Acct Id", "42", "Cycle") gives size 1, adds Acct Id=42, then
        /// adds Cycle=UNKNOWN. Keys must be distinct, or Dictionary.Add throws. No arguments give
        /// an empty dictionary.
        /// </summary>
        private static Dictionary<string, string> GetDataDictionary(params string[] args)
        {
            int size = args.Length / 2;
            Dictionary<string, string> result = new Dictionary<string, string>();
            for (int i = 0; i < size; i++)
            {
                result.Add(args[i * 2], args[i * 2 + 1]);
            }
            if (args.Length % 2 != 0)
                result.Add(args[args.Length - 1], "UNKNOWN");
            return result;
        }

        /// <summary>
        /// Latest Base64 front and back images passed to UploadImage, kept whether or not the
        /// upload succeeded.
        /// </summary>
        public static string CachedFrontImage { get; set; }
        public static string CachedBackImage { get; set; }

        /// <summary>
        /// Reads the body of the server's error response. If the body parses into the anonymous
        /// Error/Detail shape, it returns Error and logs both fields; if it does not, it returns
        /// the raw body text. A null exception gives an empty string, and any failure while
        /// reading, such as a missing Response, returns whatever text was read so far.
        /// </summary>
        private static string GetErrorMessage(WebException ex)
        {
            if (ex == null)
                return string.Empty;
            string result = string.Empty;
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(ex.Response.GetResponseStream()))
                {
                    result = sr.ReadToEnd();

                    if (!String.IsNullOrWhiteSpace(result))
                    {
                        // Template object whose shape tells DeserializeAnonymous which two string
                        // fields to fill.
                        var error = new { Error = "", Detail = "" };
                        var obj = JsonSerializer.DeserializeAnonymous(result, error);
                        if (obj != null)
                        {
                            result = obj.Error;
                            LogError("Mobile Banking Error: " + obj.Error);
                            LogError("Detail: " + obj.Detail);
                        }
                    }
                }
                return result;
            }
            catch
            {
                return result;
            }
        }

    }
}
