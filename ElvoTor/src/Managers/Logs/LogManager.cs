/*
 * Writes timestamped entries to daily log files, with one file per log kind plus a single undated
 * installer file, and lists and dates existing files in the logs folder. Every public Log method
 * formats its text and passes it to WriteToLogFile. WriteToLogFile takes one shared lock, resolves
 * today's path for the mode, opens the file for append and writes the UTF-8 bytes. Failures while
 * resolving, opening or writing the file are caught there and do not reach the caller. Services
 * are fetched from the service locator when needed rather than passed in.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Version;
using Microsoft.VisualBasic.Devices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Text;
using System.Windows.Forms;

namespace ElvoTor.Managers.Logs
{
    public class LogManager : ManagerBase, ILogManager
    {
        /// <summary>
        /// Resolved on first access and cached in _MessageDialogManager, so the service locator is
        /// not consulted when the manager is constructed.
        /// </summary>
        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (_MessageDialogManager == null) { _MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>(); }
                return _MessageDialogManager;
            }
        }

        /// <summary>
        /// Resolved lazily and cached in _LanguageManager, in the same way as the dialog manager.
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (_LanguageManager == null) { _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>(); }
                return _LanguageManager;
            }
        }

        /// <summary>
        /// Installer entries use this exact name with no date prefix, so every run appends to the
        /// same file.
        /// </summary>
        private const string _LOG_INSTALLER_FILENAME = "Installer.log";

        /// <summary>
        /// Daily files are named with a four-digit year, two-digit month and two-digit day followed
        /// by one of these postfixes. The date parsers below depend on that eight-character prefix.
        /// </summary>
        private const string _LOG_BUSINESS_FILENAME_POSTFIX = "_ElvoTor.log";
        private const string _LOG_TECHNICAL_FILENAME_POSTFIX = "_Technical.log";
        /// <summary>
        /// Command mode writes to files with this postfix, and GetLogCLIQSecAPIFiles lists them.
        /// </summary>
        private const string _LOG_CLIQSECAPI_FILENAME_POSTFIX = "_FenvoZaAPI.log";
        private const string _LOG_REMOTE_FILENAME_POSTFIX = "_Remote.log";

        /// <summary>
        /// Placed after the timestamp on error and exception entries to set them apart from
        /// ordinary technical lines.
        /// </summary>
        private const string _LOG_ERROR_START_TEXT = "ERROR!!!!!!!!";
        private const string _LOG_EXCEPTION_START_TEXT = "EXCEPTION********";

        /// <summary>
        /// Checked inside WriteToLogFile under the lock. Only Technical mode is suppressed, so
        /// LogError and LogException entries are dropped as well, while Command, Remote and
        /// Installer writes continue.
        /// </summary>
        private bool _DisableLogTechnical = false; // Change to True to disable technical logging!
        private bool _DisableLog = false; // Change to True to disable business logging!

        private MessageDialogs.Interfaces.IMessageDialogManager _MessageDialogManager;
        private Languages.Interfaces.ILanguageManager _LanguageManager;

        /// <summary>
        /// Cached result of GetUserFromSystem, reused once it has been set.
        /// </summary>
        private DataModel.User _AuthUser;

        /// <summary>
        /// A single lock covers every mode, so writes to different files are serialised too.
        /// </summary>
        private object _lock = new object();

        public LogManager() : base()
        {

        }

        public override void Dispose()
        {

        }

        //IMPLEMENT ILogManager
        //----------------------------------------------------------------
        public LogBusinessUserInformation GetCurrentUserInformation()
        {
            // When no user is authenticated, the result is an entry with ID 0 and an empty name.
            // Otherwise the authenticated user's ID and name are copied into a new entry.
            if (ProgramContext.Current.Authentication.AuthenticatedUser == null)
            {
                if (ProgramContext.Current.Authentication.AuthenticatedUser == null) { return new LogBusinessUserInformation(0, ""); }

                if (_AuthUser == null) _AuthUser = GetUserFromSystem();
                if (_AuthUser == null) return new LogBusinessUserInformation(0, "");

                return new LogBusinessUserInformation(_AuthUser.ID, _AuthUser.Name);
            }

            return new LogBusinessUserInformation(ProgramContext.Current.Authentication.AuthenticatedUser.ID, ProgramContext.Current.Authentication.AuthenticatedUser.Name);
        }

        /// <summary>
        /// Business messages are written exactly as their ToString renders them, without the
        /// timestamp that the other Log methods prepend.
        /// </summary>
        public void LogBusiness(LogBusinessBaseMessage message)
        {
            // Log the message
            WriteToLogFile(Types.LogMode.Business, message.ToString());
        }

        /// <summary>
        /// Entries take the form "&lt;GetTimeString&gt; text". Installer, remote, error, exception
        /// and timed command entries use the same prefix.
        /// </summary>
        public void LogTechnical(string text)
        {
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append(GetTimeString());
            sbLog.Append(" ");
            sbLog.Append(text);

            // Log the message
            WriteToLogFile(Types.LogMode.Technical, sbLog.ToString());
        }

        /// <summary>
        /// Always goes to the single undated installer file, whatever the current date.
        /// </summary>
        public void LogInstaller(string text)
        {
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append(GetTimeString());
            sbLog.Append(" ");
            sbLog.Append(text);

            // Log the message
            WriteToLogFile(Types.LogMode.Installer, sbLog.ToString());
        }

        /// <summary>
        /// Written to the technical file, so "Port busy" becomes "&lt;timestamp&gt; ERROR!!!!!!!!
        /// Port busy".
        /// </summary>
        public void LogError(string errorText)
        {
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append(GetTimeString());
            sbLog.Append(" ");
            sbLog.Append(_LOG_ERROR_START_TEXT);
            sbLog.Append(" ");
            sbLog.Append(errorText);

            WriteToLogFile(Types.LogMode.Technical, sbLog.ToString());
        }
        /// <summary>
        /// Exception.ToString includes the type, message, stack trace and inner exceptions, so one
        /// entry can span many lines. A null exception throws here, outside WriteToLogFile's catch.
        /// </summary>
        public void LogException(Exception exception)
        {
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append(GetTimeString());
            sbLog.Append(" ");
            sbLog.Append(_LOG_EXCEPTION_START_TEXT);
            sbLog.Append(" ");
            sbLog.Append(exception.ToString());

            WriteToLogFile(Types.LogMode.Technical, sbLog.ToString());
        }

        /// <summary>
        /// With showTime false, the entry starts with a newline instead of a timestamp. Because the
        /// previous entry already ended with a newline, this leaves a blank line before the text.
        /// </summary>
        public void LogCommand(string text, bool showTime = true, bool doNotShortContent = false)
        {
            StringBuilder sbLog = new StringBuilder();

            if (showTime)
            {
                sbLog.Append(GetTimeString());
                sbLog.Append(" ");
            }
            else
            {
                sbLog.AppendLine("");
            }

            sbLog.Append(text);

            // Command mode maps to the daily "_FenvoZaAPI.log" file in GetFilePath.
            WriteToLogFile(Types.LogMode.Command, sbLog.ToString());
        }

        /// <summary>
        /// Goes to the daily "_Remote.log" file, which is never affected by the disable flags.
        /// </summary>
        public void LogRemote(string text)
        {
            StringBuilder sbLog = new StringBuilder();
            sbLog.Append(GetTimeString());
            sbLog.Append(" ");
            sbLog.Append(text);

            // Log the message
            WriteToLogFile(Types.LogMode.Remote, sbLog.ToString());
        }

        /// <summary>
        /// Writes a machine snapshot to the technical log as separate timestamped lines, in this
        /// order: OS, memory, each screen, registry settings, logical drives, then the program
        /// version.
        /// </summary>
        public void LogSystemSpecs()
        {
            ComputerInfo CI = new ComputerInfo();
            string regCOM;
            string OSInfo = String.Join(" ", new string[] { "OS:", CI.OSFullName, CI.OSVersion, CI.OSPlatform });
            LogTechnical(OSInfo);

            // Integer division truncates to whole GiB before 1 is added. For example, about 15.8
            // GiB gives 15 + 1 = 16 GB.
            string memoryInfo = String.Join(" ", new object[] { "PhysMem:", CI.TotalPhysicalMemory / (1024 * 1024 * 1024) + 1, "GB" });
            LogTechnical(memoryInfo);

            // Screens are numbered from 1 in Screen.AllScreens order, producing lines such as
            // "Screen 1: 1920x1080".
            int ScreenCounter = 1;
            foreach (Screen s in Screen.AllScreens)
            {
                string screenString = String.Join(" ", new string[] { "Screen", ScreenCounter.ToString() + ":", s.Bounds.Width.ToString() + "x" + s.Bounds.Height.ToString() });
                LogTechnical(screenString);
                ScreenCounter++;
            }

            // This default is logged when the registry key is absent or cannot be read.
            regCOM = "CommTool regCOM";

            try
            {
                // The key is opened read-only under HKLM, and a SecurityException leaves the
                // default text. Values that are missing come back null, and String.Join renders
                // null elements as empty strings, so those fields appear blank.
                using (Microsoft.Win32.RegistryKey dataKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\PM-Com Systems", false))
                {
                    if (dataKey != null)
                    {
                        regCOM = String.Join(" ", new object[] { "regCOM(User/Port/PPort/Loop/PLoop):", dataKey.GetValue("User"), dataKey.GetValue("Port"), dataKey.GetValue("PPort"), dataKey.GetValue("Loop"), "Loop" });
                        dataKey.Close();
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
            }

            LogTechnical(regCOM);

            ReadDiskInfo();

            LogTechnical("ElvoTor Ver " + (new VersionUtils()).GetVersionNumber());
        }

        /// <summary>
        /// Queries WMI Win32_LogicalDisk and logs one line per logical drive with its type, such as
        /// "Drive C: Fixed". Any WMI failure is swallowed, possibly after some drive lines have
        /// already been written.
        /// </summary>
        public void ReadDiskInfo()
        {
            try
            {
                LogTechnical("Fixed Disk(s)");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDisk");
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    string type = "";
                    // Convert.ToInt32 turns a null DriveType into 0, so a missing value is logged
                    // as "0 Unknown". Codes not listed in the switch fall to "Other".
                    switch (Convert.ToInt32(wmi_HD["DriveType"]))
                    {
                        case 0:
                            type = "0 Unknown";
                            break;
                        case 3:
                            type = "Fixed";
                            break;
                        case 4:
                            type = "Network";
                            break;
                        case 5:
                            type = "CD";
                            break;
                        default:
                            type = "Other";
                            break;
                    }
                    string line = "Drive " + wmi_HD["DeviceId"] + " " + type;
                    LogTechnical(line);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the full paths of files ending in "_Technical.log" in the logs folder. Any
        /// failure, such as a missing folder, yields an empty list instead of an exception.
        /// </summary>
        public List<string> GetLogTechnicalFiles()
        {
            try
            {
                return new List<string>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + _LOG_TECHNICAL_FILENAME_POSTFIX));
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Same as the technical listing, but matches the business postfix.
        /// </summary>
        public List<string> GetLogBusinessFiles()
        {
            try
            {
                return new List<string>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + _LOG_BUSINESS_FILENAME_POSTFIX));
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Same as the technical listing, but matches the command postfix.
        /// </summary>
        public List<string> GetLogCLIQSecAPIFiles()
        {
            try
            {
                return new List<string>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), "*" + _LOG_CLIQSECAPI_FILENAME_POSTFIX));
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Searches for the exact installer file name, so the list holds at most one path.
        /// </summary>
        public List<string> GetInstallerLogFiles()
        {
            try
            {
                return new List<string>(Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), _LOG_INSTALLER_FILENAME));
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Reads the eight characters just before the postfix, matched case-insensitively, and
        /// splits them into year (4), month (2) and day (2). A missing postfix gives index -1, and
        /// an index of 8 or less is rejected as well, so a bare file name whose prefix is exactly
        /// eight characters also returns DateTime.MaxValue. Non-numeric text or an impossible date
        /// also ends in MaxValue through the catch.
        /// </summary>
        public DateTime GetLogTechnicalFileDataTime(string filePath)
        {
            try
            {
                int dateStartPosition = filePath.LastIndexOf(_LOG_TECHNICAL_FILENAME_POSTFIX, StringComparison.InvariantCultureIgnoreCase);

                if (dateStartPosition <= 8) { return DateTime.MaxValue; }

                string dateString = filePath.Substring(dateStartPosition - 8, 8);
                string year = dateString.Substring(0, 4);
                string month = dateString.Substring(4, 2);
                string day = dateString.Substring(6, 2);

                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Same parsing as GetLogTechnicalFileDataTime, keyed on the business postfix.
        /// </summary>
        public DateTime GetLogBusinessFileDataTime(string filePath)
        {
            try
            {
                int dateStartPosition = filePath.LastIndexOf(_LOG_BUSINESS_FILENAME_POSTFIX, StringComparison.InvariantCultureIgnoreCase);

                if (dateStartPosition <= 8) { return DateTime.MaxValue; }

                string dateString = filePath.Substring(dateStartPosition - 8, 8);
                string year = dateString.Substring(0, 4);
                string month = dateString.Substring(4, 2);
                string day = dateString.Substring(6, 2);

                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Same parsing as GetLogTechnicalFileDataTime, keyed on the command postfix.
        /// </summary>
        public DateTime GetLogCLIQSecAPIFileDataTime(string filePath)
        {
            try
            {
                int dateStartPosition = filePath.LastIndexOf(_LOG_CLIQSECAPI_FILENAME_POSTFIX, StringComparison.InvariantCultureIgnoreCase);

                if (dateStartPosition <= 8) { return DateTime.MaxValue; }

                string dateString = filePath.Substring(dateStartPosition - 8, 8);
                string year = dateString.Substring(0, 4);
                string month = dateString.Substring(4, 2);
                string day = dateString.Substring(6, 2);

                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }
        /// <summary>
        /// The installer name carries no date. For the path GetFilePath builds, the eight
        /// characters before the name end with the folder separator, so Convert.ToInt32 fails and
        /// the result is DateTime.MaxValue.
        /// </summary>
        public DateTime GetLogInstallerFileDataTime(string filePath)
        {
            try
            {
                int dateStartPosition = filePath.LastIndexOf(_LOG_INSTALLER_FILENAME, StringComparison.InvariantCultureIgnoreCase);

                if (dateStartPosition <= 8) { return DateTime.MaxValue; }

                string dateString = filePath.Substring(dateStartPosition - 8, 8);
                string year = dateString.Substring(0, 4);
                string month = dateString.Substring(4, 2);
                string day = dateString.Substring(6, 2);

                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// A new file is created with FileShare.Read so others can read it while it is open. An
        /// existing file is opened and positioned at its end so the write appends. Seek returns the
        /// new position, which must equal Length; otherwise this method throws, and WriteToLogFile
        /// catches the exception.
        /// </summary>
        private FileStream GetFileStream(LogMode logMode)
        {
            string filepath = GetFilePath(logMode);

            if (!File.Exists(filepath))
            {
                return new FileStream(filepath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            }

            FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.ReadWrite);

            if (fileStream.Seek(0, SeekOrigin.End) != fileStream.Length)
            {
                throw new InvalidOperationException("Could not seek to end of file when opening log file for append");
            }

            return fileStream;
        }

        /// <summary>
        /// Disposes the stream and accepts null. It is called inside the using block, and the later
        /// dispose by using is allowed because FileStream.Dispose may run more than once.
        /// </summary>
        private void CloseFileStream(FileStream fileStream)
        {
            if (fileStream == null) { return; }
            fileStream.Dispose();
        }

        /// <summary>
        /// Business is the fallback postfix for any mode not matched below. The date is read from
        /// local time on every call, so entries written after midnight go to a new file.
        /// </summary>
        private string GetFilePath(LogMode logMode)
        {
            DateTime currentDate = DateTime.Now;

            string filenamePostfix = _LOG_BUSINESS_FILENAME_POSTFIX;
            if (logMode == Types.LogMode.Technical) { filenamePostfix = _LOG_TECHNICAL_FILENAME_POSTFIX; }
            if (logMode == Types.LogMode.Command) { filenamePostfix = _LOG_CLIQSECAPI_FILENAME_POSTFIX; }
            // Installer returns early with the fixed name, skipping the date prefix.
            if (logMode == Types.LogMode.Installer) { filenamePostfix = _LOG_INSTALLER_FILENAME; return Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), filenamePostfix); }
            if (logMode == Types.LogMode.Remote) { filenamePostfix = _LOG_REMOTE_FILENAME_POSTFIX; }

            // The "00" format pads month 3 and day 7 to "03" and "07", giving the eight-digit
            // prefix that the date parsers expect.
            string filename = String.Format("{0}{1:00}{2:00}", currentDate.Year, currentDate.Month, currentDate.Day) + filenamePostfix;

            return Path.Combine(ServiceLocator.Current.GetService<ILocationManager>().GetLogsLocation(), filename);
        }

        /// <summary>
        /// Opens and closes the file for every entry, so no handle stays open between calls. The
        /// disable flags are checked under the lock, before any file access.
        /// </summary>
        private void WriteToLogFile(Types.LogMode logMode, string text)
        {
            lock (_lock)
            {
                if (logMode == Types.LogMode.Technical) { if (_DisableLogTechnical) { return; } }
                if (logMode == Types.LogMode.Business) { if (_DisableLog) { return; } }

                try
                {
                    using (FileStream fs = GetFileStream(logMode))
                    {
                        // Each entry is encoded as UTF-8 with a platform newline appended, so
                        // multi-line text such as exception traces stays together in one write.
                        byte[] line = Encoding.UTF8.GetBytes(text + Environment.NewLine);
                        fs.Write(line, 0, line.Length);
                        CloseFileStream(fs);
                    }
                }
                catch
                {
                    if (LanguageManager != null) { IMessageDialogManager messageDialogManager = MessageDialogManager; }
                }
            }
        }

        /// <summary>
        /// Local time as year-month-day hour:minute:second, then a hyphen and the milliseconds
        /// padded to three digits, so 7 ms becomes "-007".
        /// </summary>
        private string GetTimeString()
        {
            DateTime currentDate = DateTime.Now;

            return String.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}-{6:000}", currentDate.Year, currentDate.Month, currentDate.Day, currentDate.Hour, currentDate.Minute, currentDate.Second, currentDate.Millisecond);
        }

        /// <summary>
        /// Asks the users transceiver for the authenticated user by system ID and user ID. Any
        /// exception, including one raised when no user is authenticated, results in null.
        /// </summary>
        private User GetUserFromSystem()
        {
            try
            {
                return ServiceLocator.Current.GetService<IUsersTransceiver>().GetUserByID(ProgramContext.Current.Authentication.AuthenticatedUser.IDSystem, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
            catch
            {
                return null;
            }
        }
    }
}
