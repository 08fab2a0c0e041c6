using System;
using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Tests.CLIQ
{
    // The programming device behind the port: records each request and answers with the test's
    // reply frame (an answer frame always carries its data, empty or not).
    internal class Device : ICLIQAPIComPort
    {
        // Registers the device, a silent log and fresh API settings with the program.
        public static Device OnThePort()
        {
            if (ServiceLocator.Current.GetService<ILogManager>() == null) ServiceLocator.Current.RegisterService<ILogManager>(new NoLog());
            if (ServiceLocator.Current.GetService<ICLIQAPISettings>() == null) ServiceLocator.Current.RegisterService<ICLIQAPISettings>(new CLIQAPISettings());
            var device = ServiceLocator.Current.GetService<ICLIQAPIComPort>() as Device
                ?? ServiceLocator.Current.RegisterService<ICLIQAPIComPort>(new Device()) as Device;
            device.Requests.Clear();
            return device;
        }

        public List<CLIQAPIQueryCommand> Requests = new List<CLIQAPIQueryCommand>();
        public Func<CLIQAPIQueryCommand, CLIQAPIResponseCommand> Answer;
        public void OpenCommunication(int comPort, int comSpeed) { }
        public void CloseCommunication() { }
        public CLIQAPIError SendCommand(CLIQAPIQueryCommand query) { Requests.Add(query); return CLIQAPIError.OK; }
        public CLIQAPIResponseCommand ReadResponse(CLIQAPIQueryCommand query) => Answer(query);
    }

    internal class NoLog : ILogManager
    {
        public void Dispose() { }
        public LogBusinessUserInformation GetCurrentUserInformation() => null;
        public void LogBusiness(LogBusinessBaseMessage message) { }
        public void LogTechnical(string text) { }
        public void LogInstaller(string text) { }
        public void LogError(string text) { }
        public void LogException(Exception e) { }
        public void LogCommand(string text, bool showTime = true, bool doNotShortContent = false) { }
        public void LogRemote(string text) { }
        public void LogSystemSpecs() { }
        public List<string> GetLogTechnicalFiles() => null;
        public List<string> GetLogBusinessFiles() => null;
        public List<string> GetInstallerLogFiles() => null;
        public List<string> GetLogCLIQSecAPIFiles() => null;
        public DateTime GetLogTechnicalFileDataTime(string filePath) => default;
        public DateTime GetLogBusinessFileDataTime(string filePath) => default;
        public DateTime GetLogInstallerFileDataTime(string filePath) => default;
        public DateTime GetLogCLIQSecAPIFileDataTime(string filePath) => default;
    }
}
