/*
 * Declares the logging contract. Writers cover business, technical, installer, error, exception,
 * command and remote entries. Business entries take a LogBusinessBaseMessage object, while the
 * other writers take plain text or an exception. Readers list the files of four log families.
 */
using System;
using System.Collections.Generic;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;

namespace ElvoTor.Managers.Logs.Interfaces
{
    public interface ILogManager: IManagerBase
    {
        LogBusinessUserInformation GetCurrentUserInformation();

        void LogBusiness(LogBusinessBaseMessage message);
        void LogTechnical(string text);
        void LogInstaller(string text);
        void LogError(string text);
        void LogException(Exception e);
        /// <summary>
        /// showTime decides whether a timestamp is written before the command text. Entries are
        /// always written whole, so doNotShortContent asks for nothing more.
        /// </summary>
        void LogCommand(string text, bool showTime = true, bool doNotShortContent = false);
        void LogRemote(string text);
        void LogSystemSpecs();
        /// <summary>
        /// Each file list pairs with the matching Get...DataTime method below, which takes one of
        /// the listed paths; the CLIQSecAPI family has a list here but no writer.
        /// </summary>
        List<string> GetLogTechnicalFiles();
        List<string> GetLogBusinessFiles();
        List<string> GetInstallerLogFiles();
        List<string> GetLogCLIQSecAPIFiles();
        DateTime GetLogTechnicalFileDataTime(string filePath);
        DateTime GetLogBusinessFileDataTime(string filePath);
        DateTime GetLogInstallerFileDataTime(string filePath);
        DateTime GetLogCLIQSecAPIFileDataTime(string filePath);
    }
}
