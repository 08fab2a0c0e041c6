using System;
using System.Collections.Generic;
using WPFInstaller.Managers.Base;

namespace WPFInstaller.Managers.Logs.Interfaces
{
    /// <summary>
    /// Interface that defines the log manager.
    /// </summary>
    public interface ILogManager : IManagerBase, IDisposable
    {
        /// <summary>
        /// Method that adds a technical log.
        /// </summary>
        void LogTechnical(string text);

        /// <summary>
        /// Method that adds an error log.
        /// </summary>
        void LogError(string text);

        /// <summary>
        /// Method that adds an exception log.
        /// </summary>
        void LogException(Exception e);

        /// <summary>
        /// Method that gets all log text files.
        /// </summary>
        List<string> GetLogTechnicalFiles();

        /// <summary>
        /// Method that gets a log text file data time.
        /// </summary>
        DateTime GetLogTechnicalFileDataTime(string filePath);
    }
}
