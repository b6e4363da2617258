/*
 * Writes timestamped entries to a per-day log file in the user's Documents folder and reads those
 * files back encrypted. The constructor fixes the file name from the current date and prunes old
 * logs. The LogLevel decides whether LogInfo and LogDebug reach WriteToLogFile, while errors and
 * exceptions are always written. Exception details and every file read back pass through a default
 * Encryptor keyed on the user name. A static lock shared by all instances serializes reads and
 * appends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DataAccess.Logging
{
    public enum LogLevel
    {
        Minimal,
        Normal,
        Verbose,
        /// <summary>
        /// DEBUG is an alias with the same value as Verbose, so either one enables debug output.
        /// </summary>
        DEBUG = Verbose
    }

    public class Logger
    {
        private static object filelock = new object();

        private string filePrefix;
        private string fileSuffix;
        private int logsToKeep;
        private LogLevel level;

        private string fileName
        {
            get
            {
                return filePrefix + fileSuffix;
            }
        }

        private string directoryPath
        {
            get
            {
                String path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                return path;
            }
        }

        public LogLevel Level
        {
            get
            {
                return level;
            }
        }

        public Logger() : this(LogLevel.Normal) { }
        public Logger(LogLevel lvl)
        {
            var date = DateTime.Now;
            date = date.Date;
            // The file name is fixed here: a logger created on month 03, day 07 writes to
            // "03_07_App.log" for its whole life, even after midnight.
            filePrefix = date.ToString("MM_dd_");
            fileSuffix = "App.log";
            logsToKeep = 4;
            SetLogLevel(lvl);

            RemoveOldLogs();
        }

        public void SetLogLevel(LogLevel level)
        {
            this.level = level;
        }

        private void RemoveOldLogs()
        {
            var files = GetLogFiles();

            // At most logsToKeep files are kept: with 6 matching files, the 2 with the oldest
            // last-write times are deleted.
            if (files.Count() <= logsToKeep)
                return;
            else
            {
                var sortedFiles = files.OrderBy(f => f.LastWriteTimeUtc).ToList();

                for (int i = 0, difference = sortedFiles.Count() - logsToKeep; i < difference; i++)
                {
                    sortedFiles[i].Delete();
                }
            }
        }

        public IEnumerable<FileInfo> GetLogFiles()
        {
            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);

            var dirInfo = new DirectoryInfo(directoryPath);
            // Only names made of two digits, underscore, two digits, underscore, then the suffix
            // match, so pruning and reading skip every other file in Documents.
            return dirInfo.EnumerateFiles().Where(f => Regex.IsMatch(f.Name, "^\\d{2}_\\d{2}_" + Regex.Escape(fileSuffix) + "$"));
        }

        public List<string> GetASILogFiles()
        {
            var files = GetLogFiles();
            var names = new List<string>();
            foreach (var file in files)
                names.Add(file.Name);

            // Returns bare file names, not paths, which is the form ReadLogFile expects.
            return names;
        }

        private string GetFullPath(string filename)
        {
            return System.IO.Path.Combine(directoryPath, filename);
        }

        public string ReadLogFile(string filename)
        {
            try
            {
                var enc = new Encryptor();
                string text;
                lock (filelock)
                {
                    text = File.ReadAllText(GetFullPath(filename));
                }
                // The whole file comes back as decorated ciphertext, and any read or encryption
                // failure yields the error marker text instead.
                String encText = enc.EncryptString(text);
                return encText;
            }
            catch
            {
                return "***Error Reading Log File***";
            }
        }

        public string ReadAllLogFiles()
        {
            var builder = new StringBuilder();
            var files = GetASILogFiles();

            foreach (var file in files)
            {
                string text = ReadLogFile(file);
                // One line per file, each encrypted separately with its own IV.
                builder.AppendLine(text);
            }

            return builder.ToString();
        }

        public void LogException(string method, Exception ex)
        {
            LogException(method, ex, null);
        }

        public void LogException(string method, Exception ex, Dictionary<string, string> data)
        {
            var builder = new StringBuilder();
            builder.AppendLine(method + "\t" + ex.Message);

            if(data != null)
            {
                builder.AppendLine("DATA:");
                foreach(var key in data.Keys)
                {
                    builder.AppendLine(key + " = " + data[key]);
                }
            }

            while (ex != null)
            {
                builder.AppendLine("Message:\t" + ex.Message);
                builder.AppendLine("StackTrace:\t" + ex.StackTrace);

                ex = ex.InnerException;
            }

            var encrypter = new Encryptor();                     
            // The report holds the method name, the optional data pairs, then the message and
            // stack trace of each inner exception in turn, all encrypted as one block inside
            // "**EXCEPTION:{...}".
            WriteToLogFile("  **EXCEPTION:{"+  encrypter.EncryptString(builder.ToString()) +"}");

        }

        public void LogError(string error)
        {
            WriteToLogFile("  ERROR -- " + error);
        }

        public void LogInfo(string info)
        {
            // Info entries are dropped only at Minimal.
            if (level != LogLevel.Minimal)
                WriteToLogFile("  INFO -- " + info);
        }

        public void LogDebug(string message)
        {
            if (level == LogLevel.Verbose)
                WriteToLogFile("  DEBUG -- " + message);
        }

        public virtual void WriteToLogFile(string text)
        {
            lock (filelock)
            {
                text += "\n\r";
                // Each entry starts with month/day/year and a 12-hour time with milliseconds and
                // AM/PM. The method is virtual, so a subclass can redirect all output.
                File.AppendAllText(GetFullPath(fileName), DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + text);
            }
        }
    }
}
