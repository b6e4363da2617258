/*
 * Keeps the app's persistent settings in a local SQLite database and exposes each one as a string
 * property. Most properties read a row of the GeneralSettings table by a fixed "cryptoKeyN" name,
 * fall back to a default when the row is missing, pass the text through CEpass.DecryptString,
 * write it back through CEpass.EncryptString, and return it. A smaller group stores its text as
 * given, without CEpass. Every read and write goes through GetString and Store, which choose
 * between the per-user Settings table and GeneralSettings and decide between insert and update.
 * Credential handling uses the in-memory User hash and Pass fields, and MigrateSettings copies
 * older plainly named rows into the cryptoKey rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Provider;
using Android.Net;
using AndroidGeo = Android.Locations;
using System.IO;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Derives from SQLiteOpenHelper, so the base class opens the database file named by
    /// DatabaseName and calls OnCreate or OnUpgrade based on DatabaseVersion. Properties whose
    /// getter calls GetString or Store touch the database on every access, not only when the value
    /// changes. The plain auto-properties hold values only in memory.
    /// </summary>
    internal class Settings : SQLiteOpenHelper
    {
        /// <summary>
        /// Backing field for userId; the setter lowercases the text before storing it here.
        /// </summary>
        internal string _userId;

        private const string DatabaseName = "MobileBankingSettings";
        /// <summary>
        /// The database records this number. When an existing file carries a lower number,
        /// SQLiteOpenHelper calls OnUpgrade with the old and new values.
        /// </summary>
        private const int DatabaseVersion = 4;
        private const string UserSettingsTableName = "Settings";
        /// <summary>
        /// Column position of SettingValue in the per-user Settings table. A null column list in
        /// the query returns _id, User, SettingName and SettingValue in that order, which puts the
        /// value at index 3.
        /// </summary>
        private const int valueIndex = 3;
        private const string LoginTableName = "LoginOptions";
        private const string GeneralSettingsTableName = "GeneralSettings";
        /// <summary>
        /// Column position of SettingValue in GeneralSettings. That table has no User column (_id,
        /// SettingName, SettingValue), so the value sits at index 2.
        /// </summary>
        private const int generalValueIndex = 2;
        /// <summary>
        /// Set by the constructor and cleared at the end of OnCreate; no other shown code reads it.
        /// </summary>
        Context context;
        /// <summary>
        /// SHA-256 hex of the current username, set by SetUser. GetCursorResult and the
        /// four-argument AddSetting use it as the User column for per-user rows, so per-user reads
        /// only match rows stored under the same hash.
        /// </summary>
        private string User;
        /// <summary>
        /// Password held in memory between SetPass or RetrieveCredentials and SaveCredentials,
        /// which copies it into the Password property.
        /// </summary>
        private string Pass;

        /// <summary>
        /// Each persisted property below follows the same pattern, so changing GetString or Store
        /// changes all of them. The getter reads a GeneralSettings row, uses the default when the
        /// row is absent, runs the text through CEpass.DecryptString, then stores
        /// CEpass.EncryptString of that result under the same key. The setter turns null into an
        /// empty string before storing. This one uses key cryptoKey40 with default "false", and
        /// MigrateSettings sets it to "true" when it finishes.
        /// </summary>
        internal string HasMigratedSettings
        {
            get
            {
                // The default text is handed to DecryptString unchanged when no row exists yet.
                // For example, the first read passes "false" through CEpass.DecryptString.
                string settingValue = CEpass.DecryptString(GetString("cryptoKey40", true, "false"));
                // Writing the value back means that after the first read a row always exists. On a
                // first read, Store finds no row and inserts one, and later reads go through
                // UpdateSetting.
                Store("cryptoKey40", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                // Turning null into "" keeps the NOT NULL SettingValue column satisfied, so a null
                // assignment clears the setting instead of failing the insert or update.
                value = value == null ? "" : value;
                Store("cryptoKey40", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey41 with default text "false".
        /// </summary>
        internal string SetUrlPath
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey41", true, "false"));
                Store("cryptoKey41", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey41", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// A count kept as text under cryptoKey4, defaulting to "0". Callers must parse it and
        /// write it back as a string to change it.
        /// </summary>
        internal string FailedLoginAttempts
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey4", true, "0"));
                Store("cryptoKey4", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey4", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey5, defaulting to an empty string.
        /// </summary>
        internal string Nickname
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey5", true, ""));
                Store("cryptoKey5", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey5", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey6, defaulting to "false".
        /// </summary>
        internal string NicknameSet
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey6", true, "false"));
                Store("cryptoKey6", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey6", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey8, defaulting to "false".
        /// </summary>
        internal string UserAgreementDone
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey8", true, "false"));
                Store("cryptoKey8", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey8", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey9, defaulting to "false".
        /// </summary>
        internal string DepositAgreementDone
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey9", true, "false"));
                Store("cryptoKey9", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey9", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey10, defaulting to "false".
        /// </summary>
        internal string HideDepositHelp
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey10", true, "false"));
                Store("cryptoKey10", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey10", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey11, defaulting to "false".
        /// </summary>
        internal string DeviceRegistered
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey11", true, "false"));
                Store("cryptoKey11", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey11", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey12, defaulting to an empty string.
        /// </summary>
        internal string DeviceID
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey12", true, ""));
                Store("cryptoKey12", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey12", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey13, defaulting to an empty string. Any string assigned here is kept whole
        /// in one SettingValue cell.
        /// </summary>
        internal string Cookie
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey13", true, ""));
                Store("cryptoKey13", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey13", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey14, defaulting to "false".
        /// </summary>
        internal string ResetNickname
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey14", true, "false"));
                Store("cryptoKey14", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey14", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey15, one of the few flags whose default is "true".
        /// </summary>
        internal string TextIcons
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey15", true, "true"));
                Store("cryptoKey15", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey15", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Plain in-memory value, not persisted. It starts as false for each new Settings object
        /// and is not written to the database.
        /// </summary>
        internal bool ShowExpireSoon { get; set; }

        /// <summary>
        /// Plain in-memory flag, lost when the process ends.
        /// </summary>
        internal bool AlliedBillPayOnHistory { get; set; }

        /// <summary>
        /// Flag text under cryptoKey16, defaulting to "false". SwitchUser resets it to "false".
        /// </summary>
        internal string SnapBalanceEnabled
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey16", true, "false"));
                Store("cryptoKey16", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey16", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Selected-account values held in memory only; none of the three is written to the
        /// database.
        /// </summary>
        internal string SelectedAccount { get; set; }

        internal int SelectedAccountId { get; set; }

        internal string CycleTitle { get; set; }

        /// <summary>
        /// Lowercases in both directions, so "Alice" and "alice" produce the same keys for
        /// LoginMethod and LoginKey. The setter throws on null, and the getter throws if it is read
        /// before any assignment, because ToLower is called on a null string.
        /// </summary>
        internal string userId
        {
            get
            {
                return this._userId.ToLower();
            }
            set
            {
                this._userId = value.ToLower();
            }
        }

        /// <summary>
        /// Per-user value kept in GeneralSettings by appending userId to the key. For example,
        /// userId "Alice" is lowercased, so the key becomes "cryptoKey18alice". The default is "0",
        /// and SwitchUser resets it to "0" for the current userId.
        /// </summary>
        internal string LoginMethod
        {
            get
            {
                // Reads userId twice, once for the read and once for the write-back. Both produce
                // the same key unless userId changes in between.
                string settingValue = CEpass.DecryptString(GetString("cryptoKey18" + userId, true, "0"));
                Store("cryptoKey18" + userId, CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey18" + userId, CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey19, defaulting to "false".
        /// </summary>
        internal string TraditionalLogin
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey19", true, "false"));
                Store("cryptoKey19", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey19", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// In-memory failure flag and message, set and read by other code. They are not persisted.
        /// </summary>
        internal bool InitializeFail { get; set; }

        internal string InitializeFailMessage { get; set; }

        /// <summary>
        /// Key cryptoKey1, defaulting to an empty string. Besides re-storing its own value, the
        /// getter also writes CEpass.Shuffle of the value, passed through EncryptString, into
        /// cryptoKey3.
        /// </summary>
        internal string Username
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey1", true, ""));
                Store("cryptoKey1", CEpass.EncryptString(settingValue), true);
                // Password's getter also writes cryptoKey3, so that row ends up holding the
                // shuffled form of whichever of the two properties was read last.
                Store("cryptoKey3", CEpass.EncryptString(CEpass.Shuffle(settingValue)), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey1", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey2, defaulting to an empty string. Like Username, its getter refreshes
        /// cryptoKey3 with a shuffled copy of the value it returns.
        /// </summary>
        internal string Password
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey2", true, ""));
                Store("cryptoKey2", CEpass.EncryptString(settingValue), true);
                Store("cryptoKey3", CEpass.EncryptString(CEpass.Shuffle(settingValue)), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey2", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Set only by RetrieveCredentials; read-only to other classes.
        /// </summary>
        internal string StoredUser { get; private set; }

        internal string StoredPass { get; private set; }

        /// <summary>
        /// Per-user key built like LoginMethod's, as "cryptoKey20" plus the lowercased userId.
        /// SaveCredentials writes it only when it receives a non-empty code, so userId must be set
        /// before that call.
        /// </summary>
        internal string LoginKey
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey20" + userId, true, ""));
                Store("cryptoKey20" + userId, CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey20" + userId, CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey21 with default "1/1/1900", kept as plain date text. MigrateSettings fills
        /// it from the older "SettingsTimeStamp" row using the same default.
        /// </summary>
        internal string SettingsTimeStamp
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey21", true, "1/1/1900"));
                Store("cryptoKey21", CEpass.EncryptString(settingValue), true);
                return settingValue;

            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey21", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Stored as given, with no CEpass calls, under cryptoKey22. The getter still writes the
        /// value back, so the row is created with "" on first read.
        /// </summary>
        internal string Header
        {
            get
            {
                string settingValue = GetString("cryptoKey22", true, "");
                Store("cryptoKey22", ((settingValue)), true);
                return settingValue;

            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey22", (value), true);
            }
        }

        /// <summary>
        /// Raw text under cryptoKey23, handled the same way as Header.
        /// </summary>
        internal string Header7
        {
            get
            {
                string settingValue =GetString("cryptoKey23", true, ""); 
                Store("cryptoKey23", ((settingValue)), true);
                return settingValue;

            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey23", (value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey24. MigrateSettings fills it from the older row named "HeaderTextColor",
        /// which is separate from the HeaderTextColor property's own cryptoKey54 row.
        /// </summary>
        internal string OldHeaderTextColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey24", true, ""));
                Store("cryptoKey24", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey24", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey25, defaulting to "false". MigrateSettings passes "" as the
        /// fallback, so a migration without the old row stores an empty string here.
        /// </summary>
        internal string StatusBarStyleDefault
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey25", true, "false"));
                Store("cryptoKey25", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey25", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey26, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string HomeScreenIconTextColorLight
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey26", true, ""));
                Store("cryptoKey26", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey26", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey27, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string TabImageColorLight
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey27", true, ""));
                Store("cryptoKey27", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey27", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey28, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string TabHeaderImageLight
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey28", true, ""));
                Store("cryptoKey28", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey28", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey29, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string TabHeaderBackgroundColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey29", true, ""));
                Store("cryptoKey29", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey29", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey30, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string TabBackgroundColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey30", true, ""));
                Store("cryptoKey30", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey30", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey31, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string ScreenBackgroundColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey31", true, ""));
                Store("cryptoKey31", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey31", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey32, defaulting to an empty string. MigrateSettings fills it from
        /// "AboutUsTitle".
        /// </summary>
        internal string AboutUsTitle
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey32", true, ""));
                Store("cryptoKey32", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey32", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Raw text under cryptoKey33, not passed through CEpass. MigrateSettings copies the old
        /// "AboutUsText" row here unchanged.
        /// </summary>
        internal string AboutUsText
        {
            get
            {
                string settingValue = GetString("cryptoKey33", true, "");
                Store("cryptoKey33", ((settingValue)), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey33", (value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey34, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string ContactEmail
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey34", true, ""));
                Store("cryptoKey34", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey34", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey35, defaulting to an empty string. MigrateSettings fills it.
        /// </summary>
        internal string EodProcessingMessage
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey35", true, ""));
                Store("cryptoKey35", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey35", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Raw text under cryptoKey36, not passed through CEpass.
        /// </summary>
        internal string DepositHelpText
        {
            get
            {
                string settingValue = GetString("cryptoKey36", true, "");
                Store("cryptoKey36", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey36", (value), true);
            }
        }

        /// <summary>
        /// Raw text under cryptoKey37, not passed through CEpass.
        /// </summary>
        internal string DepositSuccessText
        {
            get
            {
                string settingValue = GetString("cryptoKey37", true, "");
                Store("cryptoKey37", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey37", (value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey38, defaulting to an empty string. MigrateSettings fills it from
        /// "ImgProcURI".
        /// </summary>
        internal string ImgProcURI
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey38", true, ""));
                Store("cryptoKey38", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey38", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey39, defaulting to an empty string.
        /// </summary>
        internal string InstanceID
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey39", true, ""));
                Store("cryptoKey39", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey39", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Switch text under cryptoKey42, defaulting to "off" rather than "false".
        /// </summary>
        internal string JailbreakCheck
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey42", true, "off"));
                Store("cryptoKey42", CEpass.EncryptString(settingValue), true);
                return settingValue;

            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey42", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Switch text under cryptoKey43, defaulting to "off".
        /// </summary>
        internal string DNSCheck
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey43", true, "off"));
                Store("cryptoKey43", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey43", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Result text under cryptoKey44. A missing row reads as "fail".
        /// </summary>
        internal string DNSCheckResult
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey44", true, "fail"));
                Store("cryptoKey44", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey44", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Result text under cryptoKey45. A missing row reads as "fail".
        /// </summary>
        internal string JailbreakCheckResult
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey45", true, "fail"));
                Store("cryptoKey45", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey45", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Raw text under cryptoKey46, not passed through CEpass.
        /// </summary>
        internal string Splash
        {
            get
            {
                string settingValue = GetString("cryptoKey46", true, "");
                Store("cryptoKey46", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey46", (value), true);
            }
        }
        /// <summary>
        /// Threshold kept as text under cryptoKey47, defaulting to "2". Callers parse it.
        /// </summary>
        internal string MobileDepositFailureThreshold
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey47", true, "2"));
                Store("cryptoKey47", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey47", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey48, defaulting to "false".
        /// </summary>
        internal string DisplayNewsfeed
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey48", true, "false"));
                Store("cryptoKey48", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey48", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Raw text under cryptoKey49. Its HTML is stored without CEpass and is rewritten in full
        /// on every read.
        /// </summary>
        internal string NewsfeedHtml
        {
            get
            {
                string settingValue = GetString("cryptoKey49", true, "");
                Store("cryptoKey49", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey49", (value), true);
            }
        }
        /// <summary>
        /// Number kept as text under cryptoKey50, defaulting to "50".
        /// </summary>
        internal string MilesZoomedOnMap
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey50", true, "50"));
                Store("cryptoKey50", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey50", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey51, defaulting to "false".
        /// </summary>
        internal string DisplayChangePassword
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey51", true, "false"));
                Store("cryptoKey51", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey51", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Length kept as text under cryptoKey52, defaulting to "3". Callers must parse it.
        /// </summary>
        internal string MinimumPasswordLength
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey52", true, "3"));
                Store("cryptoKey52", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey52", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey53, defaulting to "false".
        /// </summary>
        internal string AskForCurrentPassword
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey53", true, "false"));
                Store("cryptoKey53", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey53", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey54, defaulting to an empty string. MigrateSettings does not fill this one;
        /// it fills OldHeaderTextColor instead.
        /// </summary>
        internal string HeaderTextColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey54", true, ""));
                Store("cryptoKey54", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey54", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey55, defaulting to an empty string.
        /// </summary>
        internal string HeaderBackgroundColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey55", true, ""));
                Store("cryptoKey55", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey55", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Raw text under cryptoKey56, not passed through CEpass.
        /// </summary>
        internal string BankLogoMenu
        {
            get
            {
                string settingValue = GetString("cryptoKey56", true, "");
                Store("cryptoKey56", ((settingValue)), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey56", (value), true);
            }
        }
        /// <summary>
        /// Raw text under cryptoKey57, not passed through CEpass.
        /// </summary>
        internal string BanklogoShortcuts
        {
            get
            {
                string settingValue = GetString("cryptoKey57", true, "");
                Store("cryptoKey57", ((settingValue)), true);
                return settingValue;

            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey57", (value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey58, defaulting to "true".
        /// </summary>
        internal string LoginIconsLight
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey58", true, "true"));
                Store("cryptoKey58", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey58", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey59, defaulting to an empty string.
        /// </summary>
        internal string MenuBackgroundColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey59", true, ""));
                Store("cryptoKey59", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey59", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey60, defaulting to an empty string.
        /// </summary>
        internal string MenuItemSelectedColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey60", true, ""));
                Store("cryptoKey60", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey60", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey61, defaulting to "true".
        /// </summary>
        internal string MenuIconsLight
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey61", true, "true"));
                Store("cryptoKey61", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey61", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey62, defaulting to "true".
        /// </summary>
        internal string HeaderIconsLight
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey62", true, "true"));
                Store("cryptoKey62", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey62", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey63, defaulting to an empty string. It is kept in GeneralSettings, so it is
        /// shared across users.
        /// </summary>
        internal string Pin
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey63", true, ""));
                Store("cryptoKey63", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey63", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey64, defaulting to "true".
        /// </summary>
        internal string HistoryAscending
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey64", true, "true"));
                Store("cryptoKey64", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey64", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Cycle number kept as text under cryptoKey65, defaulting to "3".
        /// </summary>
        internal string DefaultHistoryCycleDDA
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey65", true, "3"));
                Store("cryptoKey65", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey65", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Cycle number under cryptoKey66, defaulting to "3".
        /// </summary>
        internal string DefaultHistoryCycleSAV
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey66", true, "3"));
                Store("cryptoKey66", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey66", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Cycle number under cryptoKey67, defaulting to "7".
        /// </summary>
        internal string DefaultHistoryCycleLNS
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey67", true, "7"));
                Store("cryptoKey67", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey67", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Cycle number under cryptoKey68, defaulting to "7".
        /// </summary>
        internal string DefaultHistoryCycleCD
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey68", true, "7"));
                Store("cryptoKey68", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey68", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey69, defaulting to "false".
        /// </summary>
        internal string ShowResetPassword
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey69", true, "false"));
                Store("cryptoKey69", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey69", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey70, defaulting to "false".
        /// </summary>
        internal string HasFetchedVersion3Settings
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey70", true, "false"));
                Store("cryptoKey70", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey70", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey71. A missing row reads as "Accounts Screen".
        /// </summary>
        internal string StartScreen
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey71", true, "Accounts Screen"));
                Store("cryptoKey71", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey71", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Raw text under cryptoKey72, not passed through CEpass. Its non-empty default sentence is
        /// written into the table on the first read.
        /// </summary>
        internal string ATMCustomText
        {
            get
            {
                string settingValue = GetString("cryptoKey72", true, "If your ATM card is lost or stolen please call:");
                Store("cryptoKey72", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey72", (value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey73. A missing row reads as "555-555-0100", and that value is then stored.
        /// </summary>
        internal string ATMCustomPhoneNumber
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey73", true, "555-555-0100"));
                Store("cryptoKey73", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey73", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey74, defaulting to an empty string.
        /// </summary>
        internal string TransfersCustomText
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey74", true, ""));
                Store("cryptoKey74", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey74", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Option text under cryptoKey75, defaulting to "link".
        /// </summary>
        internal string ContactUsOption
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey75", true, "link"));
                Store("cryptoKey75", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey75", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey76, defaulting to "false".
        /// </summary>
        internal string HasShownAlternativeLoginNagScreen
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey76", true, "false"));
                Store("cryptoKey76", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey76", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey77, defaulting to "link".
        /// </summary>
        internal string ViewDepositImageCheck
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey77", true, "link"));
                Store("cryptoKey77", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey77", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey78, defaulting to an empty string.
        /// </summary>
        internal string FacebookPageId
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey78", true, ""));
                Store("cryptoKey78", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey78", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey79, defaulting to an empty string.
        /// </summary>
        internal string FacebookPageUrl
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey79", true, ""));
                Store("cryptoKey79", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey79", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey80, defaulting to an empty string.
        /// </summary>
        internal string InstagramProfileName
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey80", true, ""));
                Store("cryptoKey80", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey80", CEpass.EncryptString(value), true);

            }
        }
        /// <summary>
        /// Key cryptoKey81, defaulting to an empty string.
        /// </summary>
        internal string TwitterProfileName
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey81", true, ""));
                Store("cryptoKey81", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey81", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey82, defaulting to an empty string.
        /// </summary>
        internal string YouTubePageId
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey82", true, ""));
                Store("cryptoKey82", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey82", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey83, defaulting to an empty string.
        /// </summary>
        internal string LinkedInProfileName
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey83", true, ""));
                Store("cryptoKey83", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey83", CEpass.EncryptString(value), true);

            }
        }
        /// <summary>
        /// Key cryptoKey84, defaulting to an empty string.
        /// </summary>
        internal string VimeoPageId
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey84", true, ""));
                Store("cryptoKey84", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey84", CEpass.EncryptString(value), true);

            }
        }
        /// <summary>
        /// Key cryptoKey85, defaulting to an empty string.
        /// </summary>
        internal string VimeoPageUrl
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey85", true, ""));
                Store("cryptoKey85", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey85", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Minutes kept as text under cryptoKey86. A missing row yields "", so callers that parse
        /// it must handle an empty string.
        /// </summary>
        internal string TimeoutMinutes
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey86", true, ""));
                Store("cryptoKey86", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey86", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey87, defaulting to an empty string.
        /// </summary>
        internal string AndroidQuiqSMS
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey87", true, ""));
                Store("cryptoKey87", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey87", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Option text under cryptoKey88, defaulting to "0".
        /// </summary>
        internal string DarkModeOption
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey88", true, "0"));
                Store("cryptoKey88", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey88", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey89, defaulting to an empty string.
        /// </summary>
        internal string QuiqTitle
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey89", true, ""));
                Store("cryptoKey89", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey89", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey90, defaulting to an empty string.
        /// </summary>
        internal string QuiqSubHeader1
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey90", true, ""));
                Store("cryptoKey90", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey90", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey91, defaulting to an empty string.
        /// </summary>
        internal string QuiqSubHeader2
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey91", true, ""));
                Store("cryptoKey91", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey91", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey92, defaulting to an empty string.
        /// </summary>
        internal string QuiqContactLink
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey92", true, ""));
                Store("cryptoKey92", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey92", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey93, defaulting to an empty string.
        /// </summary>
        internal string ConnectionFail
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey93", true, ""));
                Store("cryptoKey93", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey93", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey94, defaulting to an empty string.
        /// </summary>
        internal string PreviousVersion
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey94", true, ""));
                Store("cryptoKey94", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey94", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey95, defaulting to an empty string.
        /// </summary>
        internal string NewsfeedID
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey95", true, ""));
                Store("cryptoKey95", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey95", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey96, defaulting to an empty string.
        /// </summary>
        internal string FirebaseToken
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey96", true, ""));
                Store("cryptoKey96", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey96", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey97, defaulting to "false".
        /// </summary>
        internal string FirebaseTokenHasBeenUpdated
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey97", true, "false"));
                Store("cryptoKey97", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey97", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey98, defaulting to "false".
        /// </summary>
        internal string FirebasePushEnabled
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey98", true, "false"));
                Store("cryptoKey98", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey98", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Flag text under cryptoKey99, defaulting to "false".
        /// </summary>
        internal string AllowAccountUnmasking
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey99", true, "false"));
                Store("cryptoKey99", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey99", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey100, defaulting to an empty string.
        /// </summary>
        internal string ABA
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey100", true, ""));

                Store("cryptoKey100", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey100", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Raw text under cryptoKey101, not passed through CEpass.
        /// </summary>
        internal string ExternalLinkWarningText
        {
            get
            {
                string settingValue = GetString("cryptoKey101", true, "");

                Store("cryptoKey101", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey101", (value), true);
            }
        }
        /// <summary>
        /// Raw text under cryptoKey102, not passed through CEpass. Any list format is left to its
        /// callers.
        /// </summary>
        internal string FriendlyDomains
        {
            get
            {
                string settingValue = GetString("cryptoKey102", true, "");

                Store("cryptoKey102", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey102", (value), true);
            }
        }

        /// <summary>
        /// CustomLink1 through CustomLink3 are raw text under cryptoKey103, cryptoKey104 and
        /// cryptoKey105.
        /// </summary>
        internal string CustomLink1
        {
            get
            {
                string settingValue = GetString("cryptoKey103", true, "");

                Store("cryptoKey103", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey103", (value), true);
            }
        }

        internal string CustomLink2
        {
            get
            {
                string settingValue = GetString("cryptoKey104", true, "");

                Store("cryptoKey104", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey104", (value), true);
            }
        }

        internal string CustomLink3
        {
            get
            {
                string settingValue = GetString("cryptoKey105", true, "");

                Store("cryptoKey105", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey105", (value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey106. A missing row reads as "Real-Time Balance".
        /// </summary>
        internal string RealTimeBalanceName
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey106", true, "Real-Time Balance"));

                Store("cryptoKey106", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey106", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey107, defaulting to "false".
        /// </summary>
        internal string TransferCutoffCheckEnabled
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey107", true, "false"));

                Store("cryptoKey107", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey107", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Time text under cryptoKey108, defaulting to an empty string.
        /// </summary>
        internal string TransferCutoffTime
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey108", true, ""));

                Store("cryptoKey108", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey108", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey109, defaulting to an empty string.
        /// </summary>
        internal string CurrentSupportedVersion
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey109", true, ""));

                Store("cryptoKey109", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey109", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey110, defaulting to an empty string rather than "false", so callers must
        /// treat "" as unset.
        /// </summary>
        internal string EnforceSupportedVersion
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey110", true, ""));

                Store("cryptoKey110", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey110", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Date text under cryptoKey111, defaulting to an empty string.
        /// </summary>
        internal string NotifyUpdateLastDateShown
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey111", true, ""));

                Store("cryptoKey111", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey111", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey112, defaulting to an empty string.
        /// </summary>
        internal string ContactUsColor
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey112", true, ""));

                Store("cryptoKey112", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey112", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Raw text under cryptoKey113, not passed through CEpass.
        /// </summary>
        internal string BankLogoLogin
        {
            get
            {
                string settingValue = GetString("cryptoKey113", true, "");

                Store("cryptoKey113", (settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey113", (value), true);
            }
        }


        /// <summary>
        /// Key cryptoKey114, defaulting to an empty string.
        /// </summary>
        internal string ShowMobileDepositLimitInApp
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey114", true, ""));

                Store("cryptoKey114", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey114", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Pattern text under cryptoKey115, defaulting to an empty string. Callers that build a
        /// regular expression from it get an empty pattern when no row exists.
        /// </summary>
        internal string EmailRegEx 
        {

            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey115", true, ""));

                Store("cryptoKey115", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }

            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey115", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Key cryptoKey116, defaulting to an empty string.
        /// </summary>
        internal string DisplayFDICImage
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey116", true, ""));

                Store("cryptoKey116", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey116", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Flag text under cryptoKey117, defaulting to "false".
        /// </summary>
        internal string HasShownPushNotificationNagScreen
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey117", true, "false"));

                Store("cryptoKey117", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey117", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey118, defaulting to an empty string.
        /// </summary>
        internal string BankName
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey118", true, ""));

                Store("cryptoKey118", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey118", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey119, defaulting to an empty string.
        /// </summary>
        internal string PrivacyPolicyURL
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey119", true, ""));

                Store("cryptoKey119", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey119", CEpass.EncryptString(value), true);
            }
        }
        /// <summary>
        /// Key cryptoKey120, defaulting to an empty string.
        /// </summary>
        internal string FDICImageLocation
        {
            get
            {
                string settingValue = CEpass.DecryptString(GetString("cryptoKey120", true, ""));

                Store("cryptoKey120", CEpass.EncryptString(settingValue), true);
                return settingValue;
            }
            set
            {
                value = value == null ? "" : value;
                Store("cryptoKey120", CEpass.EncryptString(value), true);
            }
        }

        /// <summary>
        /// Shared instance created lazily by the Instance getter.
        /// </summary>
        static Settings _Instance;

        /// <summary>
        /// Creates the object on first access with the application context, and returns that same
        /// object on every later access. Code that calls the public constructor directly gets a
        /// separate object with its own in-memory User, Pass and auto-property values.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new Settings(Android.App.Application.Context);
                return _Instance;
            }
        }

        Guid version = Guid.NewGuid();

        string _key = "TempKeys";

        /// <summary>
        /// Only records the name and version with SQLiteOpenHelper. No database is opened until
        /// ReadableDatabase or WritableDatabase is first used, which happens on the first property
        /// access.
        /// </summary>
        public Settings(Context con) : base(con, DatabaseName, null, DatabaseVersion)
        {
            context = con;
        }

        /// <summary>
        /// SQLiteOpenHelper calls this only when the database file does not exist yet. Because a
        /// fresh install never runs OnUpgrade, it must also create the LoginOptions and
        /// GeneralSettings tables, or every general read would fail.
        /// </summary>
        public override void OnCreate(SQLiteDatabase db)
        {
            db.ExecSQL(@"CREATE TABLE Settings ( _id INTEGER PRIMARY KEY AUTOINCREMENT, 
                User TEXT NOT NULL, 
                SettingName TEXT NOT NULL, 
                SettingValue TEXT NOT NULL)");
            CreateLoginTables(db);
            context = null;
        }

        /// <summary>
        /// Steps run in order by the stored version. An install at version 2 has its per-user
        /// Settings rows deleted and then gets the two login tables. An install at version 3 only
        /// gets the tables. The CREATE statements have no IF NOT EXISTS, so the second branch
        /// relies on those tables being absent before version 4.
        /// </summary>
        public override void OnUpgrade(SQLiteDatabase db, int oldVersion, int newVersion)
        {
            if (oldVersion < 3)
            {
                // Deletes all rows of the per-user table; the table itself stays in place.
                db.Delete(UserSettingsTableName, null, null);
            }
            if (oldVersion< 4)
            {
                CreateLoginTables(db);
            }
        }

        private void CreateLoginTables(SQLiteDatabase db)
        {
            // Creates the two tables that arrived in version 4. Both OnCreate and OnUpgrade call
            // this, so the new-install and upgrade paths end with the same layout.
            db.ExecSQL(@"CREATE TABLE LoginOptions ( _id INTEGER PRIMARY KEY AUTOINCREMENT,
                LoginKey TEXT NOT NULL, 
                Username TEXT NOT NULL,
                Password TEXT NOT NULL,
                Salt TEXT NOT NULL)");
            db.ExecSQL(@"CREATE TABLE GeneralSettings ( _id INTEGER PRIMARY KEY AUTOINCREMENT, 
                SettingName TEXT NOT NULL,
                SettingValue TEXT NOT NULL)");
        }

        /// <summary>
        /// Fills StoredUser and the User hash from the Username property, and fills StoredPass and
        /// Pass from the Password property. Both values are passed through CEpass.DecryptString
        /// first. SetUser must run before any per-user setting is read, because the hash decides
        /// which Settings rows match. SaveCredentials then writes the values back through the
        /// property setters.
        /// </summary>
        internal void RetrieveCredentials()
        {
            string storedUser = CEpass.DecryptString(Username);
            StoredUser = storedUser;
            SetUser(storedUser);
            StoredPass = CEpass.DecryptString(Password);
            Pass = StoredPass;
            SaveCredentials(storedUser); //Re-Encrypting and storing username and password
        }

        /// <summary>
        /// Writes the username, then Pass, through the property setters, so SetPass or
        /// RetrieveCredentials must have set Pass first; a null Pass is stored as "". LoginKey is
        /// written only when code is non-empty, and its key depends on userId, which must already
        /// be set.
        /// </summary>
        internal void SaveCredentials(string username, string code = "")
        {
            Username = username;
            Password = Pass;
            //set the login key
            if (!string.IsNullOrEmpty(code))
            {
                LoginKey = code;
            }
        }

        /// <summary>
        /// Blanks the cryptoKey1 and cryptoKey2 rows rather than deleting them. It then deletes
        /// GeneralSettings rows literally named "Username", "Password" and "LoginKey", which are
        /// separate from the cryptoKey rows. Finally it resets SnapBalanceEnabled and the current
        /// userId's LoginMethod.
        /// </summary>
        internal void SwitchUser()
        {
            Username = "";
            Password = "";
            WritableDatabase.Delete(GeneralSettingsTableName, "SettingName = ?", new[] { "Username" });
            WritableDatabase.Delete(GeneralSettingsTableName, "SettingName = ?", new[] { "Password" });
            WritableDatabase.Delete(GeneralSettingsTableName, "SettingName = ?", new[] { "LoginKey" });
            SnapBalanceEnabled = "false";
            LoginMethod = "0";
        }

        /// <summary>
        /// Shortcut for storing a raw, untransformed value in GeneralSettings.
        /// </summary>
        void SetGeneralSetting(string name, string value)
        {
            Store(name, value, true);
        }
        /// <summary>
        /// Hashes the name before keeping it, so per-user rows are keyed by the hash, not the name.
        /// A null or empty name gives an empty hash.
        /// </summary>
        internal void SetUser(string username)
        {
            User = GetUserHash(username);
        }

        /// <summary>
        /// Keeps the password in memory only; nothing is written until SaveCredentials runs.
        /// </summary>
        internal void SetPass(string password)
        {
            Pass = password;
        }

        /// <summary>
        /// Copies preference entries into the per-user Settings table, splitting each key at its
        /// first underscore. For example, "bob_Theme" becomes User "bob" and SettingName "Theme". A
        /// key without an underscore gives IndexOf -1, and Substring(0, -1) throws. That exception,
        /// like one from a null value's ToString, is swallowed and the entry is skipped.
        /// </summary>
        void LoadSharedPrefsData(IDictionary<string, object> prefs, SQLiteDatabase db)
        {
            foreach (var p in prefs.Keys)
            {
                try
                {
                    int u = p.IndexOf('_');
                    string username = p.Substring(0, u);
                    string setting = p.Substring(u + 1);
                    string value = prefs[p].ToString();

                    ContentValues values = new ContentValues();
                    values.Put("User", username);
                    values.Put("SettingName", setting);
                    values.Put("SettingValue", value);
                    // Writes straight to the database handle that was passed in, and stores the
                    // username as written rather than hashing it through GetUserHash.
                    db.Insert(UserSettingsTableName, null, values);
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads from the per-user table. With no row, GetString returns the default's text, which
        /// parses back to the default. When a row holds text that does not parse, TryParse sets the
        /// out variable to 0, so the method returns 0.
        /// </summary>
        int GetInt(string settingName, int defaultValue = 0)
        {
            string value = GetString(settingName, false, defaultValue.ToString());
            int.TryParse(value, out defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Reads from the per-user table. bool.ToString gives "True" or "False", and bool.TryParse
        /// accepts those regardless of case, so a missing row returns the default. Unparsable
        /// stored text returns false.
        /// </summary>
        bool GetBool(string settingName, bool defaultValue = false)
        {
            string value = GetString(settingName, false, defaultValue.ToString());
            bool.TryParse(value, out defaultValue);
            return defaultValue;
        }

        /// <summary>
        /// Returns the default when no row matches. When a row exists, the result is never null: a
        /// read error leaves the default, and a null default becomes "". Store depends on this by
        /// passing null as the default to tell a missing row from an existing one.
        /// </summary>
        string GetString(string settingName, bool general, string defaultValue = "")
        {
            string value = defaultValue;
            // This local variable hides the class constant of the same name, so the constant has
            // to be written with its class prefix. The index picks SettingValue's column: 2 for
            // GeneralSettings and 3 for Settings.
            int valueIndex = general ? generalValueIndex : Settings.valueIndex;
            using (var cursor = GetCursorResult(settingName, general))
            {
                if (cursor.MoveToFirst())
                {
                    try
                    {
                        value = cursor.GetString(valueIndex);
                    }
                    catch (Exception) { }
                    // Keeps the existence check in Store working. Even if the column read failed
                    // and the default was null, a found row must not read as missing.
                    if (value == null)
                        value = string.Empty;
                }
                cursor.Close();
            }
            return value;
        }

        /// <summary>
        /// Returns the cursor open, so the caller must dispose it, as GetString does. General
        /// queries match only on SettingName; per-user queries also match on the current User hash.
        /// If several rows match, GetString reads only the first.
        /// </summary>
        ICursor GetCursorResult(string settingName, bool general)
        {
            if (general)
                return ReadableDatabase.Query(GeneralSettingsTableName, null, "SettingName = ?", new string[] { settingName }, null, null, null);
            else
                return ReadableDatabase.Query(UserSettingsTableName, null, "User = ? AND SettingName = ?", new string[] { User, settingName }, null, null, null);
        }

        /// <summary>
        /// The int and bool overloads only convert the value to text. bool values are stored as
        /// "True" or "False".
        /// </summary>
        void Store(string settingName, int value, bool general)
        {
            Store(settingName, value.ToString(), general);
        }

        void Store(string settingName, bool value, bool general)
        {
            Store(settingName, value.ToString(), general);
        }

        /// <summary>
        /// Acts as an upsert: a lookup decides between update and insert. Routing writes through
        /// here keeps one row per name, which the first-row reads in GetString depend on. The
        /// lookup and the write are separate statements, not one transaction.
        /// </summary>
        void Store(string settingName, string value, bool general)
        {
            if (GetString(settingName, general, null) != null)
                UpdateSetting(settingName, value, general);
            else
                AddSetting(settingName, value, general);
        }

        /// <summary>
        /// Inserts under the current User hash. For general rows the username is ignored.
        /// </summary>
        void AddSetting(string settingName, string value, bool general)
        {
            AddSetting(User, settingName, value, general);
        }

        void AddSetting(string username, string settingName, string value, bool general)
        {
            // GeneralSettings has no User column, so the username is added only for per-user rows.
            // Putting it into a general insert would name a column that does not exist.
            var table = general ? GeneralSettingsTableName : UserSettingsTableName;
            ContentValues values = new ContentValues();
            if (!general)
                values.Put("User", username);
            values.Put("SettingName", settingName);
            values.Put("SettingValue", value);
            long id = WritableDatabase.Insert(table, null, values);
        }

        /// <summary>
        /// Changes only SettingValue, on every row that matches the name (and the User hash for
        /// per-user rows).
        /// </summary>
        void UpdateSetting(string settingName, string value, bool general)
        {
            ContentValues values = new ContentValues();
            values.Put("SettingValue", value);

            if (general)
                WritableDatabase.Update(GeneralSettingsTableName, values, "SettingName=?", new string[] { settingName });
            else
                WritableDatabase.Update(UserSettingsTableName, values, "User = ? AND SettingName=?", new string[] { User, settingName });
        }

        /// <summary>
        /// Returns "" for null or empty input without hashing, so the User field and per-user
        /// queries use an empty hash until a real name is set.
        /// </summary>
        string GetUserHash(string username)
        {
            Log.Debug("ASI", "Computing username hash");
            if (string.IsNullOrEmpty(username))
                return string.Empty;
            string hash = GetHash(username);
            Log.Debug("ASI", "UserName hash = " + hash);
            return hash;
        }

        /// <summary>
        /// Returns the SHA-256 digest as lowercase hex. The 32 digest bytes become 64 characters,
        /// two per byte via the "x2" format.
        /// </summary>
        string GetHash(string input)
        {
            SHA256 sha256 = SHA256.Create();
            // ASCII encoding turns each non-ASCII character into '?', so names that differ only in
            // such characters produce the same hash.
            byte[] bytes = Encoding.ASCII.GetBytes(input);
            byte[] hash = sha256.ComputeHash(bytes);
            StringBuilder result = new StringBuilder();
            foreach (byte x in hash)
                result.Append(x.ToString("x2"));
            return result.ToString();
        }

        /// <summary>
        /// Copies values from older plainly named GeneralSettings rows into the cryptoKey
        /// properties, whose setters apply CEpass where that property does. It then blanks the old
        /// rows and records completion in HasMigratedSettings. The copy must come before the
        /// blanking, or the old values would be lost.
        /// </summary>
        public void MigrateSettings()
        {
            AboutUsTitle = GetString("AboutUsTitle", true, "");
            AboutUsText = GetString("AboutUsText", true, "");
            ScreenBackgroundColor = GetString("ScreenBackgroundColor", true, "");
            // The old "HeaderTextColor" row goes to OldHeaderTextColor (cryptoKey24), not to
            // HeaderTextColor (cryptoKey54).
            OldHeaderTextColor = GetString("HeaderTextColor", true, "");
            StatusBarStyleDefault = GetString("StatusBarStyleDefault", true, "");
            Header = GetString("Header", true, "");
            Header7 = GetString("Header7", true, "");
            TabBackgroundColor = GetString("TabBackgroundColor", true, "");
            TabHeaderBackgroundColor = GetString("TabHeaderBackgroundColor", true, "");
            TabHeaderImageLight = GetString("TabHeaderImageLight", true, "");
            HomeScreenIconTextColorLight = GetString("HomeScreenIconTextColorLight", true, "");
            TabImageColorLight = GetString("TabImageColorLight", true, "");
            ContactEmail = GetString("ContactEmail", true, "");
            EodProcessingMessage = GetString("EodProcessingMessage", true, "");
            DepositHelpText = GetString("DepositHelpText", true, "");
            DepositSuccessText = GetString("DepositSuccessText", true, "");
            ImgProcURI = GetString("ImgProcURI", true, "");
            SettingsTimeStamp = GetString("SettingsTimeStamp", true, "1/1/1900");

            // Sets the old rows to "" instead of deleting them, and Store inserts a blank row for
            // any old name that did not exist. A second run would copy these blanks over the
            // migrated values, which is why completion is recorded below.
            Store("AboutUsTitle", "", true);
            Store("AboutUsText", "", true);
            Store("ScreenBackgroundColor", "", true);
            Store("HeaderTextColor", "", true);
            Store("StatusBarStyleDefault", "", true);
            Store("Header", "", true);
            Store("Header7", "", true);
            Store("TabBackgroundColor", "", true);
            Store("TabHeaderBackgroundColor", "", true);
            Store("TabHeaderImageLight", "", true);
            Store("HomeScreenIconTextColorLight", "", true);
            Store("TabImageColorLight", "", true);
            Store("ContactEmail", "", true);
            Store("EodProcessingMessage", "", true);
            Store("DepositHelpText", "", true);
            Store("DepositSuccessText", "", true);
            Store("ImgProcURI", "", true);
            Store("SettingsTimeStamp", "", true);

            // Written last, so the flag is only set after every copy and blank has been stored.
            HasMigratedSettings = "true";
        }
    }
}
