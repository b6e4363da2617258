/*
 * Builds request bodies for the settings service and parses its replies into typed values. Each
 * Build method overwrites m_strRQ, which CBase.XmlRequest later wraps in <SETTINGRQ>. The string
 * constructor first lets CBase select the <SETTINGRS> section. It then fills whichever one of
 * Settings, theTimestamp, theSplash or theLocations the reply holds. The parameterless constructor
 * leaves every output unset and serves request building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DeviceBanking.DTO;

namespace DataAccess
{
    internal class CAppSettings : CBase
    {
        //*** output
        public List<Setting> Settings { get; private set; }
        
        public DateTime theTimestamp { get; set; }
        public string theSplash { get; set; }
        public List<Location> theLocations { get; set; }


        public override string RequestTag
        {
            get { return "<SETTINGRQ>"; }
        }

        
        public override string ResponseTag
        {
            get { return "<SETTINGRS>"; }
        }

        public CAppSettings()
        {
        }

        /// <summary>
        /// By the time this body runs, CBase(XmlResponse) has already called getXmlRQ with
        /// ResponseTag; that override is reached from the base constructor, which works because it
        /// returns a constant. The branches are tested in the order SETTINGS, TIMESTAMP, SPLASH,
        /// LOCATIONS, and only the first one present is parsed. Any exception is swallowed, so
        /// outputs keep whatever was read before it.
        /// </summary>
        public CAppSettings(string XmlResponse) : base(XmlResponse)
        {
            try
            {
                // FP - Get Settings
                if (xmlExists("<SETTINGS>"))
                {
                    // The list is created before the loop, so once this branch is taken Settings
                    // is non-null even if the loop adds nothing or the catch swallows an error;
                    // theLocations is handled the same way.
                    Settings = new List<Setting>();

                    getXmlRQ(XmlResponse, "<SETTINGS>");
                    // The loop ends only when tokensToProcess turns false; nothing here sets it,
                    // so ending the loop rests on the CFramework calls in the body, such as
                    // xmlGetNext.
                    while (tokensToProcess == true)
                    {
                        Setting setting = new Setting();
                        setting.Name = readXml("<SETTING_NM>", "");
                        setting.Value = readXml("<SETTING_TX>", "");
                        Settings.Add(setting);
                        xmlGetNext("<SETTING>");  //*** loop the SETTINGS 
                    }
                }
                else if (xmlExists("<TIMESTAMP>"))
                {
                    // FT - Get Timestamp
                    theTimestamp = readXmlDateTime("<TIMESTAMP>");
                }
                else if (xmlExists("<SPLASH>"))
                {
                    //FS
                    theSplash = readXml("<SPLASH>");
                }
                else if (xmlExists("<LOCATIONS>"))
                {
                    theLocations = new List<Location>();

                    //FL
                    getXmlRQ(XmlResponse, "<LOCATIONS>");
                    while (tokensToProcess == true)
                    {
                        Location location = new Location();
                        location.DisplayName = readXml("<DISPLAY_NM>");
                        location.Address1 = readXml("<ADDRESS1>");
                        location.Address2 = readXml("<ADDRESS2>");
                        location.City = readXml("<CITY>");
                        location.State = readXml("<STATE>");
                        location.Zip = readXmlInt("<ZIP>");
                        location.Phone = readXmlLong("<PHONE>");
                        location.Latitude = readXmlDecimal("<LATITUDE>");
                        location.Longitude = readXmlDecimal("<LONGITUDE>");
                        location.IsATM = readXmlBool("<ISATM>");
                        location.ShowOnMap = readXmlBool("<SHOWONMAP>");
                        location.Sequence = readXmlInt("<SEQUENCE>");
                        location.AdditionalInfo1 = readXml("<ADDITIONALINFO1>");
                        location.AdditionalInfo2 = readXml("<ADDITIONALINFO2>");
                        location.AdditionalInfo3 = readXml("<ADDITIONALINFO3>");

                        theLocations.Add(location);

                        xmlGetNext("<LOCATION>");  //*** loop the LOCATIONS
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends action U with the app and version IDs followed by the serialized settings; with
        /// null or empty settings the request ends after VERSION_ID. Unlike the fetch builders it
        /// carries no GROUP_ID.
        /// </summary>
        public void BuildAddOrUpdateSettingsRequest(long appId, long appVersionId, IEnumerable<Setting> settings)
        {
            var settingList = SerializeSettings(settings);
            m_strRQ = String.Format("<ACTION>U</ACTION><APP_ID>{0}</APP_ID><VERSION_ID>{1}</VERSION_ID>{2}", appId, appVersionId, settingList);
        }

        public void BuildGetLocationsRequest()
        {
            m_strRQ = "<ACTION>FL</ACTION>";
        }

        /// <summary>
        /// phoneType is written into the SPLASH_ID element. Like every builder here, this replaces
        /// any earlier m_strRQ, and XmlRequest only sees a body after some Build call.
        /// </summary>
        public void BuildGetSplashRequest(long appId, long appVersionId, long groupId, string phoneType)
        {
            m_strRQ = String.Format("<ACTION>FS</ACTION><APP_ID>{0}</APP_ID><VERSION_ID>{1}</VERSION_ID><GROUP_ID>{2}</GROUP_ID><SPLASH_ID>{3}</SPLASH_ID>", 
                appId, appVersionId, groupId, phoneType);
        }

        public void BuildGetSettingsRequest(long appId, long appVersionId, long groupId)
        {
            m_strRQ = String.Format("<ACTION>FP</ACTION><APP_ID>{0}</APP_ID><VERSION_ID>{1}</VERSION_ID><GROUP_ID>{2}</GROUP_ID>", appId, appVersionId, groupId);
        }

        public void BuildGetSettingsRequest3(long appId, long appVersionId, long groupId)
        {
            m_strRQ = String.Format("<ACTION>FP3</ACTION><APP_ID>{0}</APP_ID><VERSION_ID>{1}</VERSION_ID><GROUP_ID>{2}</GROUP_ID>", appId, appVersionId, groupId);
        }

        public void BuildGetTimestampRequest(long appId, long appVersionId, long groupId)
        {
            m_strRQ = String.Format("<ACTION>FT</ACTION><APP_ID>{0}</APP_ID><VERSION_ID>{1}</VERSION_ID><GROUP_ID>{2}</GROUP_ID>", appId, appVersionId, groupId);
        }

        /// <summary>
        /// Returns an empty string for null or empty input, so the caller can append the result
        /// unconditionally. Example: settings A and B give
        /// &lt;SETTINGS&gt;&lt;SETTING&gt;…A…&lt;/SETTING&gt;&lt;SETTING&gt;…B…&lt;/SETTING&gt;&lt;/SETTINGS&gt;,
        /// with each name and value passed through addToken. Count() followed by foreach enumerates
        /// a lazy sequence twice.
        /// </summary>
        private string SerializeSettings(IEnumerable<Setting> settingList)
        {
            if (settingList == null || settingList.Count() == 0)
                return "";

            var sb = new StringBuilder();
            sb.Append("<SETTINGS>");
            foreach (var setting in settingList)
            {
                sb.Append("<SETTING>");
                sb.Append(addToken("<SETTING_NM>", setting.Name));
                sb.Append(addToken("<SETTING_TX>", setting.Value));
                sb.Append("</SETTING>");
            }
            sb.Append("</SETTINGS>");
            return sb.ToString();
        }
    }
}
