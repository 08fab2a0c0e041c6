using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Managers.Logs.Interfaces;

namespace WPFInstaller.Utils.Logs
{
    /// <summary>
    /// Writes the set-up's technical log: one file a day in the logs folder, one line an entry.
    /// </summary>
    public class LogManager : ManagerBase, ILogManager
    {
        private const string _LOG_TECHNICAL_FILENAME_POSTFIX = "_Installer.log";

        private const string _LOG_ERROR_START_TEXT = "ERROR!!!!!!!!";
        private const string _LOG_EXCEPTION_START_TEXT = "EXCEPTION********";

        private object _lock = new object();

        public void LogTechnical(string text)
        {
            WriteToLogFile(GetTimeString() + " " + text);
        }

        public void LogError(string text)
        {
            WriteToLogFile(GetTimeString() + " " + _LOG_ERROR_START_TEXT + " " + text);
        }

        public void LogException(Exception e)
        {
            WriteToLogFile(GetTimeString() + " " + _LOG_EXCEPTION_START_TEXT + " " + e.ToString());
        }

        public List<string> GetLogTechnicalFiles()
        {
            try
            {
                return new List<string>(Directory.GetFiles(IOManager.GetLogsLocation(), "*" + _LOG_TECHNICAL_FILENAME_POSTFIX));
            }
            catch
            {
                return new List<string>();
            }
        }

        public DateTime GetLogTechnicalFileDataTime(string filePath)
        {
            try
            {
                int dateStartPosition = filePath.LastIndexOf(_LOG_TECHNICAL_FILENAME_POSTFIX, StringComparison.InvariantCultureIgnoreCase);

                if (dateStartPosition <= 8) { return DateTime.MaxValue; }

                string dateString = filePath.Substring(dateStartPosition - 8, 8);

                return new DateTime(Convert.ToInt32(dateString.Substring(0, 4)), Convert.ToInt32(dateString.Substring(4, 2)), Convert.ToInt32(dateString.Substring(6, 2)));
            }
            catch
            {
                return DateTime.MaxValue;
            }
        }

        private void WriteToLogFile(string text)
        {
            lock (_lock)
            {
                // A failure to write is swallowed, so logging never stops the set-up.
                try
                {
                    DateTime currentDate = DateTime.Now;
                    string filename = String.Format("{0}{1:00}{2:00}", currentDate.Year, currentDate.Month, currentDate.Day) + _LOG_TECHNICAL_FILENAME_POSTFIX;

                    File.AppendAllText(Path.Combine(IOManager.GetLogsLocation(), filename), text + Environment.NewLine, Encoding.UTF8);
                }
                catch
                {
                }
            }
        }

        private string GetTimeString()
        {
            DateTime currentDate = DateTime.Now;

            return String.Format("{0}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}-{6:000}", currentDate.Year, currentDate.Month, currentDate.Day, currentDate.Hour, currentDate.Minute, currentDate.Second, currentDate.Millisecond);
        }
    }
}
