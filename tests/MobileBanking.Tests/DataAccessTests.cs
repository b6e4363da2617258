/*
 * Tests for the message seal, the settings reply parser, the JSON result unwrapping and the
 * stored-settings cipher. Each test runs a round trip or parses a fixed reply, then checks the
 * values that come back. The tests share no state. The coordinates case changes the current
 * thread's culture and restores it in a finally block.
 */
using System;
using DataAccess;
using DeviceBanking.DTO;
using Xunit;

namespace MobileBanking.Tests
{
    /// <summary>
    /// The message seal, the settings reply parse, the JSON result unwrap and the settings cipher
    /// that the app's start-up and stored settings rest on.
    /// </summary>
    public class DataAccessTests
    {
        [Fact]
        public void SealedMessageChecksOutAndTamperingBreaksTheSeal()
        {
            var fwk = new CFramework();
            string sealedMsg = fwk.SealMessage("<OPTIMUSRQ><INSTANCE_ID>42</INSTANCE_ID></OPTIMUSRQ>");
            Assert.True(fwk.IsSealed(sealedMsg));

            // SealIsUnbroken takes its string by ref and leaves the unsealed message in it, so it
            // gets a copy and sealedMsg stays whole for the tamper check below.
            string intact = sealedMsg;
            Assert.True(fwk.SealIsUnbroken(ref intact));
            Assert.Equal("<OPTIMUSRQ><INSTANCE_ID>42</INSTANCE_ID></OPTIMUSRQ>", intact);

            // Changing only the instance id from 42 to 43 inside the sealed text must make the
            // check fail.
            string tampered = sealedMsg.Replace("42", "43");
            Assert.False(fwk.SealIsUnbroken(ref tampered));
        }

        [Fact]
        public void SettingsReplyIsParsedIntoNamedValues()
        {
            string reply = "<SETTINGRS><SETTINGS>"
                + "<SETTING><SETTING_NM>HeaderTextColor</SETTING_NM><SETTING_TX>#FFFFFF</SETTING_TX></SETTING>"
                + "<SETTING><SETTING_NM>ShowResetPassword</SETTING_NM><SETTING_TX>True</SETTING_TX></SETTING>"
                + "</SETTINGS></SETTINGRS>";
            var settings = new CAppSettings(reply).Settings;

            Assert.Equal(2, settings.Count);
            Assert.Equal("HeaderTextColor", settings[0].Name);
            Assert.Equal("#FFFFFF", settings[0].Value);
            Assert.Equal("True", settings[1].Value);

            // A reply that holds only a timestamp leaves Settings null, not empty. The 14 digits
            // read as 2024-01-31 23:59:59 UTC.
            var stamp = new CAppSettings("<SETTINGRS><TIMESTAMP>20240131235959</TIMESTAMP></SETTINGRS>");
            Assert.Null(stamp.Settings);
            Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 59, DateTimeKind.Utc), stamp.theTimestamp.ToUniversalTime());

            // a branch's coordinates on a phone set to German, where a dot groups thousands
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Under de-DE a dot groups thousands, so a culture-bound parse would misread
            // "39.7990". The asserts require the exact decimal.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var branch = new CAppSettings("<SETTINGRS><LOCATIONS><LOCATION><DISPLAY_NM>Main</DISPLAY_NM><LATITUDE>39.7990</LATITUDE>"
                    + "<LONGITUDE>-89.7010</LONGITUDE></LOCATION></LOCATIONS></SETTINGRS>").theLocations[0];
                Assert.Equal(39.7990m, branch.Latitude);
                Assert.Equal(-89.7010m, branch.Longitude);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void JsonReplyIsUnwrappedFromItsMethodResult()
        {
            var when = new DateTime(2024, 5, 6, 0, 0, 0, DateTimeKind.Utc);
            // The serialized Location sits under GetBalancesResult next to an unrelated member,
            // and ParseJSON must pick out only the named one.
            string json = "{\"GetBalancesResult\":" + DataAccess.JsonSerializer.Serialize(new Location { DisplayName = "Main", Zip = 12345 }) + ",\"Other\":1}";
            var loc = DataAccess.JsonSerializer.ParseJSON<Location>(json, "GetBalancesResult");
            Assert.Equal("Main", loc.DisplayName);
            Assert.Equal(12345, loc.Zip);

            Assert.Contains("\\/Date(", DataAccess.JsonSerializer.Serialize(when));
            Assert.Equal("abc", DataAccess.JsonSerializer.ParseJSON<string>("{\"GetIdResult\":\"abc\"}", "GetIdResult"));
            // Asking for a result name the reply does not contain throws instead of returning a
            // default.
            Assert.ThrowsAny<Exception>(() => DataAccess.JsonSerializer.ParseJSON<Location>(json, "LoginResult"));
        }

        [Fact]
        public void StoredSettingsRoundTripAndPlainDefaultsPassThrough()
        {
            string stored = CEpass.EncryptString("user@bank");
            Assert.NotEqual("user@bank", stored);
            Assert.Equal("user@bank", CEpass.DecryptString(stored));
            // Values that were never encrypted ("false", "0", empty) come back unchanged from
            // DecryptString.
            foreach (var plain in new[] { "false", "0", "" })
                Assert.Equal(plain, CEpass.DecryptString(plain));

            // A 25-character input keeps its length of 25 once encrypted, and it decrypts back to
            // the same text.
            string key = CEpass.EncryptString25("ABCDEFGHIJKLMNOPQRSTUVWXY");
            Assert.Equal(25, key.Length);
            Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXY", CEpass.DecryptString25(key));
        }
    }
}
