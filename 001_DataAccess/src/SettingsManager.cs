/*
 * Holds the app's configuration in static properties and fills them from remote services.
 * GetInstanceID must run first: it stores InstanceID, which GetBankURL parses back to a number to
 * fetch the endpoint it saves in SetUrlPath. HttpClientSendRequest posts a sealed, escaped SOAP
 * envelope to SetUrlPath plus "PfmService.svc". GetSettingsTimeStamp, GetSplashScreen,
 * GetLocations and GetSettings all go through it, so they need GetBankURL to have succeeded.
 * GetBankURL logs and rethrows its exceptions, while the other fetch methods catch everything and
 * return false, leaving the properties as they were before the failing step.
 */
using DeviceBanking.DTO;
using System.Text;
using ModernHttpClient;
using System.Text.Json;

namespace DataAccess
{
    /// <summary>
    /// Every member is static, so all callers in the process share one set of values; nothing here
    /// locks, and each fetch simply overwrites the properties it sets.
    /// </summary>
    public static class SettingsManager
    {
        /// <summary>
        /// Address of the Optimus service that GetInstanceID and GetBankURL ask first.
        /// </summary>
        public static string OptimusAddress { get; set; } = "https://services.example/Optimus/Optimus.svc";

        //PFM properties
        public static string InstanceID { get; set; }
        /// <summary>
        /// HttpClientSendRequest appends "PfmService.svc" to this with no separator, so the stored
        /// endpoint must already end in the path separator. GetBankURL sets it together with
        /// SetUrlPathIP.
        /// </summary>
        public static string SetUrlPath { get; set; }

        /// <summary>
        /// Set only by GetBankURL, in the same step as SetUrlPath, from the reply's theEndpointIP;
        /// nothing in this class reads it.
        /// </summary>
        public static string SetUrlPathIP { get; set; }

        /// <summary>
        /// Written by GetSettingsTimeStamp from the reply's theTimestamp; it keeps its default
        /// value until that call succeeds.
        /// </summary>
        public static DateTime Timestamp { get; set; }
        /// <summary>
        /// Null until GetLocations succeeds. After that it holds the reply's locations sorted by
        /// ascending Sequence.
        /// </summary>
        public static List<Location> Locations { get; set; }
        /// <summary>
        /// Written by GetSplashScreen with the reply's theSplash, in whatever form CAppSettings
        /// returns it.
        /// </summary>
        public static string Splash { get; set; }
        public static string HeaderTextColor { get; set; }
        public static bool StatusBarStyleDefault { get; set; }
        public static string AboutUsText { get; set; }
        public static string Email { get; set; }
        public static string EodProcessingMessage { get; set; }
        public static string DepositHelpText { get; set; }
        public static string DepositSuccessText { get; set; }
        public static string ImgProcURI { get; set; }
        /// <summary>
        /// JailbreakCheck, DNSCheck and MobileDepositFailureThreshold are kept as the raw setting
        /// text; callers must do any parsing themselves.
        /// </summary>
        public static string JailbreakCheck { get; set; }
        public static string DNSCheck { get; set; }
        public static string MobileDepositFailureThreshold { get; set; }
        public static bool LoginIconsLight { get; set; }
        /// <summary>
        /// Filled from the setting named "HeaderIconsLight", without the trailing "s" this property
        /// has.
        /// </summary>
        public static bool HeaderIconsLights { get; set; }
        public static string HeaderBackgroundColor { get; set; }
        public static string BankLogoShortcuts { get; set; }
        public static string BankLogoMenu { get; set; }
        public static bool MenuIconsLight { get; set; }
        public static string MenuBackgroundColor { get; set; }
        public static string MenuSelectedItemColor { get; set; }
        /// <summary>
        /// The four DefaultHistoryCycle properties are filled from settings whose names are the
        /// strings "100", "200", "300" and "800", in that order, and are stored unparsed.
        /// </summary>
        public static string DefaultHistoryCycleDDA { get; set; }
        public static string DefaultHistoryCycleSAV { get; set; }
        public static string DefaultHistoryCycleLNS { get; set; }
        public static string DefaultHistoryCycleCD { get; set; }
        /// <summary>
        /// Filled from the setting named "AllowPasswordReset", not from one named after the
        /// property.
        /// </summary>
        public static bool ShowResetPassword { get; set; }
        public static string ATMCustomText { get; set; }
        public static string ATMCustomPhoneNumber { get; set; }
        public static string TransfersCustomText { get; set; }
        public static string ContactUsOption { get; set; }
        public static bool ViewDepositImageCheck { get; set; }
        public static string FacebookPageId { get; set; }
        public static string FacebookPageUrl { get; set; }
        public static string InstagramProfileName { get; set; }
        public static string TwitterProfileName { get; set; }
        public static string YouTubePageId { get; set; }
        public static string LinkedInProfileName { get; set; }
        public static string VimeoPageId { get; set; }
        public static string VimeoPageUrl { get; set; }
        /// <summary>
        /// Kept as text; any numeric conversion is up to the reader.
        /// </summary>
        public static string TimeoutMinutes { get; set; }
        public static string AndroidQuiqSMS { get; set; }

        public static string QuiqTitle { get; set; }

        public static string QuiqSubHeader1 { get; set; }

        public static string QuiqSubHeader2 { get; set; }

        public static string QuiqContactLink { get; set; }
        public static bool FirebasePushEnabled { get; set; }
        public static bool AllowAccountUnmasking { get; set; }
        public static string ABA { get; set; }
        public static string CustomLink1 { get; set; }
        public static string CustomLink2 { get; set; }
        public static string CustomLink3 { get; set; }

        public static string ExternalLinkWarningText { get; set; }

        public static string FriendlyDomains { get; set; }

        public static string RealTimeBalanceName { get; set; }

        /// <summary>
        /// Filled from the setting named "TransferCutoffCheck". TransferCutoffTime below stays a
        /// string and is not parsed here.
        /// </summary>
        public static bool TransferCutoffCheckEnabled { get; set; }

        public static string TransferCutoffTime { get; set; }

        public static string CurrentSupportedVersion { get; set; }

        /// <summary>
        /// Like CurrentSupportedVersion, this is stored as raw text rather than a bool.
        /// </summary>
        public static string EnforceSupportedVersion { get; set; }

        public static string ContactUsColor { get; set; }

        public static string BankLogoLogin { get; set; }

        public static bool ShowMobileDepositLimitInApp { get; set; }

        public static string EmailRegEx { get; set; }

        public static bool DisplayFDICImage { get; set; }

        public static string BankName { get; set; }

        public static string PrivacyPolicyURL { get; set; }
        /// <summary>
        /// Like ImgProcURI, this is copied verbatim; only ImgProcURI gets a fallback at the end of
        /// GetSettings.
        /// </summary>
        public static string FDICImageLocation { get; set; }

        /// <summary>
        /// Builds an instance-ID request from the three ids, seals it with CFramework and sends it
        /// through OptimusClient's channel. It then parses the reply and stores instanceID as text.
        /// It returns true on success. Any exception, including one from parsing the reply, is
        /// swallowed and yields false, and InstanceID keeps its earlier value.
        /// </summary>
        public async static Task<bool> GetInstanceID(long AppID, long VersionID, long BankID)
        {
            // These console lines only trace progress. No trace is written on the failure path, so
            // the last one printed shows how far a failed call got.
            Console.WriteLine("Entering GetInstanceID...");
            COptimusData PFMData;
            try
            {
                // Setup Request
                using (OptimusClient theClient = new OptimusClient())
                {
                    Console.WriteLine("Creating COptimusData...");
                    COptimusData optimusRQ = new COptimusData();

                    Console.WriteLine("Building Request...");
                    // This request is serialized with XmlRequestInstance, while GetBankURL uses
                    // XmlRequest; the two builders are paired with their own serializers.
                    optimusRQ.BuildGetInstanceIDRequest(AppID, VersionID, BankID);

                    Console.WriteLine("Sending Request...");
                    CFramework fwk = new CFramework();
                    // Task.Run unwraps the task returned by SendRequestAsync, so the await yields
                    // the reply itself. The extra true argument selects a COptimusData constructor
                    // that differs from the one GetBankURL uses.
                    PFMData = new COptimusData(await Task.Run(() => theClient.channel.SendRequestAsync(fwk.SealMessage(optimusRQ.XmlRequestInstance()))), true);

                    Console.WriteLine("Setting InstanceID...");
                    // Stored as a string because GetBankURL reads it back with long.Parse; for
                    // example, 4821 becomes "4821" and then 4821 again.
                    SettingsManager.InstanceID = PFMData.instanceID.ToString();
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the Optimus service for the endpoint that belongs to InstanceID. It returns false
        /// only when the reply has no endpoint, and leaves SetUrlPath and SetUrlPathIP unchanged in
        /// that case. Unlike the other fetch methods, failures are logged and rethrown. A null
        /// InstanceID therefore reaches the caller as an exception from long.Parse.
        /// </summary>
        public async static Task<bool> GetBankURL()
        {
            COptimusData PFMData;
            try
            {
                // Setup Request
                using (OptimusClient theClient = new OptimusClient())
                {
                    COptimusData optimusRQ = new COptimusData();

                    Console.WriteLine("Building Request...");
                    // long.Parse throws on null, empty or non-numeric text, so GetInstanceID has
                    // to have stored a value first.
                    optimusRQ.BuildGetConfigRequeset(long.Parse(SettingsManager.InstanceID));

                    Console.WriteLine("Sending Request...");
                    CFramework fwk = new CFramework();
                    PFMData = new COptimusData(await Task.Run(() => theClient.channel.SendRequestAsync(fwk.SealMessage(optimusRQ.XmlRequest()))));

                    Console.WriteLine("Checking Endpoint...");
                    // This check comes before either assignment, so a reply with no endpoint never
                    // replaces a working SetUrlPath.
                    if (String.IsNullOrEmpty(PFMData.theEndpoint))
                    {
                        return false;
                    }

                    // Both values are set together from one reply, so they always come from the
                    // same response.
                    SettingsManager.SetUrlPath = PFMData.theEndpoint;
                    SettingsManager.SetUrlPathIP = PFMData.theEndpointIP;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Logging comes before the bare throw, which rethrows with the original stack
                // trace kept.
                DataAccess.TransactionManager.LogException(ex);
                throw;
            }
        }
        /// <summary>
        /// Wraps a request in a SOAP envelope, posts it to SetUrlPath plus "PfmService.svc", and
        /// returns the unescaped result text. It returns "" on a non-success HTTP status. Network
        /// errors are not caught here and surface in the calling fetch method's catch.
        /// </summary>
        public async static Task<string> HttpClientSendRequest(string xmlRequest)
        {

            // A new client is created on every call, using the native handler from
            // ModernHttpClient; it is not stored or reused between calls.
            HttpClient client = new HttpClient(new NativeMessageHandler());

            // Set Client Headers
            client.DefaultRequestHeaders.Add("SOAPAction", "https://www.pfm-provider.example/Pfm/PfmService/SendRequest");

            CFramework fwk = new CFramework();
            // Escaping the brackets makes the sealed XML travel as text inside XmlRequest rather
            // than as child elements. For example, "<rq/>" is sent as "&lt;rq/&gt;".
            string sealedMessage = fwk.SealMessage(xmlRequest).Replace("<", "&lt;").Replace(">", "&gt;");

            // Setup Request
            string xml = @"<s:Envelope xmlns:s =""http://schemas.xmlsoap.org/soap/envelope/"">
	                                                    <s:Body>
		                                                    <SendRequest xmlns=""https://www.pfm-provider.example/Pfm"">
			                                                    <XmlRequest>
                                                                    {0}
			                                                    </XmlRequest>
		                                                    </SendRequest>
	                                                    </s:Body>
                                                    </s:Envelope>";

            // The sealed text is a format argument, not part of the format string, so braces
            // inside it are copied literally and do not break String.Format.
            string sRequestBody = String.Format(xml, sealedMessage);

            // Making the request
            HttpResponseMessage response = await client.PostAsync(SettingsManager.SetUrlPath + "PfmService.svc", new StringContent(sRequestBody, Encoding.UTF8, "text/xml"));

            // On a non-success status the body is never read. Callers then construct CAppSettings
            // from "", so the outcome depends on how that constructor handles empty input.
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();

                // Only &lt; and &gt; are reversed here, so any other entity in the reply (for
                // example &amp; or &#xD;) reaches the parser still encoded, which is why some
                // settings strip "&#xD;" themselves.
                content = content.Replace("&lt;", "<").Replace("&gt;", ">");

                // The unescaped reply and the "<SendRequestResult>" tag are handed to getXmlRQ,
                // and its output is returned unchanged.
                content = fwk.getXmlRQ(content, "<SendRequestResult>");
                return content;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Fetches the settings timestamp for the app, version and group ids through
        /// HttpClientSendRequest, so SetUrlPath must already be set. Any failure returns false and
        /// leaves Timestamp unchanged.
        /// </summary>
        public async static Task<bool> GetSettingsTimeStamp(long AppID, long VersionID, long GroupID)
        {
            try
            {
                // Setup Request
                CAppSettings req = new CAppSettings();
                req.BuildGetTimestampRequest(AppID, VersionID, GroupID);

                CAppSettings response = new CAppSettings(await SettingsManager.HttpClientSendRequest(req.XmlRequest()));

                SettingsManager.Timestamp = response.theTimestamp;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Same flow as GetSettingsTimeStamp, with PhoneType also passed to the request builder.
        /// Only the Splash property is written, and only on success.
        /// </summary>
        public async static Task<bool> GetSplashScreen(long AppID, long VersionID, long GroupID, string PhoneType)
        {
            try
            {
                // Setup Request
                CAppSettings req = new CAppSettings();
                req.BuildGetSplashRequest(AppID, VersionID, GroupID, PhoneType);

                CAppSettings response = new CAppSettings(await SettingsManager.HttpClientSendRequest(req.XmlRequest()));

                SettingsManager.Splash = response.theSplash;

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Requests every location without any ids and stores them ordered by Sequence.
        /// </summary>
        public async static Task<bool> GetLocations()
        {
            try
            {
                // Setup Request
                CAppSettings req = new CAppSettings();
                req.BuildGetLocationsRequest();

                CAppSettings response = new CAppSettings(await SettingsManager.HttpClientSendRequest(req.XmlRequest()));

                // OrderBy is a stable sort, so locations with equal Sequence keep the server's
                // order. If theLocations is null, OrderBy throws, the exception is caught, and the
                // method returns false with Locations unchanged.
                SettingsManager.Locations = response.theLocations.OrderBy(l => l.Sequence).ToList();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the settings list, then copies each known setting name into its property. Names
        /// that match nothing are ignored. If a name appears twice, the later entry wins because
        /// every match overwrites. Boolean.Parse accepts only "true" or "false" in any letter case.
        /// Any other text, or a null Value reaching Replace or Parse, throws and ends the loop
        /// early. Settings already applied stay applied, later ones are skipped, and the method
        /// returns false.
        /// </summary>
        public async static Task<bool> GetSettings(long AppID, long VersionID, long GroupID, bool dumpSettings = false)
        {
            try
            {
                // Setup Request
                CAppSettings req = new CAppSettings();
                req.BuildGetSettingsRequest3(AppID, VersionID, GroupID);

                CAppSettings response = new CAppSettings(await SettingsManager.HttpClientSendRequest(req.XmlRequest()));

                // With dumpSettings set, the request is still made but nothing is applied, not
                // even the ImgProcURI fallback. The method returns true without checking the
                // count.
                if (dumpSettings)
                {

                    return true;
                }

                foreach (Setting setting in response.Settings)
                {
                    // The setting name carries a "3" suffix that the property name does not.
                    if (setting.Name == "HeaderTextColor3")
                    {
                        SettingsManager.HeaderTextColor = setting.Value;
                    }
                    if (setting.Name == "StatusBarStyleDefault")
                    {
                        SettingsManager.StatusBarStyleDefault = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "AboutUsText")
                    {
                        // Only AboutUsText, DepositHelpText, DepositSuccessText,
                        // ExternalLinkWarningText and FriendlyDomains strip "&#xD;"; every other
                        // string setting keeps it.
                        SettingsManager.AboutUsText = setting.Value.Replace("&#xD;", "");
                    }
                    if (setting.Name == "ContactEmail")
                    {
                        SettingsManager.Email = setting.Value;
                    }
                    if (setting.Name == "EodProcessingMessage")
                    {
                        SettingsManager.EodProcessingMessage = setting.Value;
                        // The second assignment removes only the exact text "<br/>". Other forms
                        // such as "<br />" stay in the message.
                        SettingsManager.EodProcessingMessage = SettingsManager.EodProcessingMessage.Replace("<br/>", "");
                    }
                    if (setting.Name == "DepositHelpText")
                    {
                        SettingsManager.DepositHelpText = setting.Value.Replace("&#xD;", "");
                    }
                    if (setting.Name == "DepositSuccessText")
                    {
                        SettingsManager.DepositSuccessText = setting.Value.Replace("&#xD;", "");
                    }
                    if (setting.Name == "ImgProcURI")
                    {
                        SettingsManager.ImgProcURI = setting.Value;
                    }
                    if (setting.Name == "JailbreakCheck")
                    {
                        SettingsManager.JailbreakCheck = setting.Value;
                    }
                    if (setting.Name == "DNSCheck")
                    {
                        SettingsManager.DNSCheck = setting.Value;
                    }
                    if (setting.Name == "MobileDepositFailureThreshold")
                    {
                        SettingsManager.MobileDepositFailureThreshold = setting.Value;
                    }
                    if (setting.Name == "LoginIconsLight")
                    {
                        SettingsManager.LoginIconsLight = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "HeaderIconsLight")
                    {
                        SettingsManager.HeaderIconsLights = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "HeaderBackgroundColor")
                    {
                        SettingsManager.HeaderBackgroundColor = setting.Value;
                    }
                    if (setting.Name == "BankLogoShortcuts")
                    {
                        SettingsManager.BankLogoShortcuts = setting.Value;
                    }
                    if (setting.Name == "BankLogoMenu")
                    {
                        SettingsManager.BankLogoMenu = setting.Value;
                    }
                    if (setting.Name == "MenuIconsLight")
                    {
                        SettingsManager.MenuIconsLight = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "MenuBackgroundColor")
                    {
                        SettingsManager.MenuBackgroundColor = setting.Value;
                    }
                    if (setting.Name == "MenuItemSelectedColor")
                    {
                        SettingsManager.MenuSelectedItemColor = setting.Value;
                    }
                    // These four cases compare Name against numeric strings, so "100" matches but
                    // "0100" does not.
                    if (setting.Name == "100")
                    {
                        SettingsManager.DefaultHistoryCycleDDA = setting.Value;
                    }
                    if (setting.Name == "200")
                    {
                        SettingsManager.DefaultHistoryCycleSAV = setting.Value;
                    }
                    if (setting.Name == "300")
                    {
                        SettingsManager.DefaultHistoryCycleLNS = setting.Value;
                    }
                    if (setting.Name == "800")
                    {
                        SettingsManager.DefaultHistoryCycleCD = setting.Value;
                    }
                    if (setting.Name == "AllowPasswordReset")
                    {
                        // Boolean.Parse is applied to this and the other flag settings, so a value
                        // such as "1" or "yes" throws and ends the loop.
                        SettingsManager.ShowResetPassword = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "ATMCustomText")
                    {
                        SettingsManager.ATMCustomText = setting.Value;
                    }
                    if (setting.Name == "ATMCustomPhoneNumber")
                    {
                        SettingsManager.ATMCustomPhoneNumber = setting.Value;
                    }
                    if (setting.Name == "TransfersCustomText")
                    {
                        SettingsManager.TransfersCustomText = setting.Value;
                    }
                    if (setting.Name == "ContactUsOption")
                    {
                        SettingsManager.ContactUsOption = setting.Value;
                    }
                    if (setting.Name == "ViewDepositImageCheck")
                    {
                        SettingsManager.ViewDepositImageCheck = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "FacebookPageId")
                    {
                        SettingsManager.FacebookPageId = setting.Value;
                    }
                    if (setting.Name == "FacebookPageUrl")
                    {
                        SettingsManager.FacebookPageUrl = setting.Value;
                    }
                    if (setting.Name == "InstagramProfileName")
                    {
                        SettingsManager.InstagramProfileName = setting.Value;
                    }
                    if (setting.Name == "TwitterProfileName")
                    {
                        SettingsManager.TwitterProfileName = setting.Value;
                    }
                    if (setting.Name == "YouTubePageId")
                    {
                        SettingsManager.YouTubePageId = setting.Value;
                    }
                    if (setting.Name == "LinkedInProfileName")
                    {
                        SettingsManager.LinkedInProfileName = setting.Value;
                    }
                    if (setting.Name == "VimeoPageId")
                    {
                        SettingsManager.VimeoPageId = setting.Value;
                    }
                    if (setting.Name == "VimeoPageUrl")
                    {
                        SettingsManager.VimeoPageUrl = setting.Value;
                    }
                    if (setting.Name == "TimeoutMinutes")
                    {
                        SettingsManager.TimeoutMinutes = setting.Value;
                    }
                    if (setting.Name == "AndroidQuiqSMS")
                    {
                        SettingsManager.AndroidQuiqSMS = setting.Value;
                    }
                    if (setting.Name == "QuiqTitle")
                    {
                        SettingsManager.QuiqTitle = setting.Value;
                    }
                    if (setting.Name == "QuiqSubHeader1")
                    {
                        SettingsManager.QuiqSubHeader1 = setting.Value;
                    }
                    if (setting.Name == "QuiqSubHeader2")
                    {
                        SettingsManager.QuiqSubHeader2 = setting.Value;
                    }
                    if (setting.Name == "QuiqContactLink")
                    {
                        SettingsManager.QuiqContactLink = setting.Value;
                    }
                    if (setting.Name == "FirebasePushEnabled")
                    {
                        SettingsManager.FirebasePushEnabled = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "AllowAccountUnmasking")
                    {
                        SettingsManager.AllowAccountUnmasking = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "ABA")
                    {
                        SettingsManager.ABA = setting.Value;
                    }
                    if (setting.Name == "CustomLink1")
                    {
                        SettingsManager.CustomLink1 = setting.Value;
                    }
                    if (setting.Name == "CustomLink2")
                    {
                        SettingsManager.CustomLink2 = setting.Value;
                    }
                    if (setting.Name == "CustomLink3")
                    {
                        SettingsManager.CustomLink3 = setting.Value;
                    }
                    if (setting.Name == "ExternalLinkWarningText")
                    {
                        SettingsManager.ExternalLinkWarningText = setting.Value.Replace("&#xD;", "");
                    }
                    if (setting.Name == "FriendlyDomains")
                    {
                        SettingsManager.FriendlyDomains = setting.Value.Replace("&#xD;", "");
                    }
                    if (setting.Name == "RealTimeBalanceName")
                    {
                        SettingsManager.RealTimeBalanceName = setting.Value;
                    }
                    if (setting.Name == "TransferCutoffCheck")
                    {
                        SettingsManager.TransferCutoffCheckEnabled = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "TransferCutoffTime")
                    {
                        SettingsManager.TransferCutoffTime = setting.Value;
                    }
                    if (setting.Name == "CurrentSupportedVersion")
                    {
                        SettingsManager.CurrentSupportedVersion = setting.Value;
                    }
                    if (setting.Name == "EnforceSupportedVersion")
                    {
                        SettingsManager.EnforceSupportedVersion = setting.Value;
                    }
                    if (setting.Name == "ContactUsColor")
                    {
                        SettingsManager.ContactUsColor = setting.Value;
                    }
                    if (setting.Name == "BankLogoLogin")
                    {
                        SettingsManager.BankLogoLogin = setting.Value;
                    }
                    if (setting.Name == "ShowMobileDepositLimitInApp")
                    {
                        SettingsManager.ShowMobileDepositLimitInApp = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "EmailRegEx")
                    {
                        SettingsManager.EmailRegEx = setting.Value;
                    }
                    if (setting.Name == "DisplayFDICImage")
                    {
                        SettingsManager.DisplayFDICImage = Boolean.Parse(setting.Value);
                    }
                    if (setting.Name == "BankName")
                    {
                        SettingsManager.BankName = setting.Value;
                    }
                    if (setting.Name == "PrivacyPolicyURL")
                    {
                        SettingsManager.PrivacyPolicyURL = setting.Value;
                    }
                    if (setting.Name == "FDICImageLocation")
                    {
                        SettingsManager.FDICImageLocation = setting.Value;
                    }
                    
                    
                }

                // Runs after the loop, so a missing or empty ImgProcURI setting gets this default.
                // It is skipped when the loop throws.
                if (String.IsNullOrEmpty(SettingsManager.ImgProcURI))
                {
                    SettingsManager.ImgProcURI = "https://md.imaging.example/ImageProcessing.svc/";
                }

                // The count covers every returned entry, known or not, and is checked after they
                // have been applied. For example, 10 entries are all applied and ImgProcURI is
                // defaulted, yet the method returns false.
                if (response.Settings.Count < 12)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the request, parsing or the loop ends up here as false, with
                // no logging.
                return false;
            }
        }
    }
}
