using System;
using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Base;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CKeyTaskWritingTests
    {
        // The programming device behind the port: records each request and answers with the test's
        // reply frame (an answer frame always carries its data, empty or not).
        private class Device : ICLIQAPIComPort
        {
            public List<CLIQAPIQueryCommand> Requests = new List<CLIQAPIQueryCommand>();
            public Func<CLIQAPIQueryCommand, CLIQAPIResponseCommand> Answer;
            public void OpenCommunication(int comPort, int comSpeed) { }
            public void CloseCommunication() { }
            public CLIQAPIError SendCommand(CLIQAPIQueryCommand query) { Requests.Add(query); return CLIQAPIError.OK; }
            public CLIQAPIResponseCommand ReadResponse(CLIQAPIQueryCommand query) => Answer(query);
        }

        private class NoLog : ILogManager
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

        [Fact]
        public void ATaskGoesToTheCKeyUnderAFreeTaskMarkAndAFullTaskListOrAFaultIsReported()
        {
            if (ServiceLocator.Current.GetService<ILogManager>() == null) ServiceLocator.Current.RegisterService<ILogManager>(new NoLog());
            if (ServiceLocator.Current.GetService<ICLIQAPISettings>() == null) ServiceLocator.Current.RegisterService<ICLIQAPISettings>(new CLIQAPISettings());
            var device = ServiceLocator.Current.GetService<ICLIQAPIComPort>() as Device
                ?? ServiceLocator.Current.RegisterService<ICLIQAPIComPort>(new Device()) as Device;
            var tasks = new CLIQAPICKeyTasks();
            Func<CLIQAPIWriteTaskToCKeyResultInformation> write = () => tasks.WriteCKeyTaskAddKeyToLOUK(CLIQAPIPDPort.PD, 1, CLIQAPIFCode.NormalLock, 0x0102, 0x0304, CLIQAPIFCode.NormalKey, 0x0506, 0x0708);

            // The device hands out task mark 5, then takes the task.
            device.Answer = q => new CLIQAPIResponseCommand { DTA = q.CMD == (byte)'I' ? new byte[] { 5, 0 } : new byte[0] };
            var written = write();
            Assert.Equal(CLIQAPISendCKeyTaskResult.OK, written.Result);
            Assert.Equal(5, written.TaskMark);
            CLIQAPIQueryCommand task = device.Requests[device.Requests.Count - 1];
            Assert.Equal(0x4A, task.CMD);
            // Task mark, then the cylinder (FCode, group, UID) and the key added to its LOUK (0x85).
            Assert.Equal(new byte[] { 5, 0, 0x04, 97, 2, 1, 4, 3, 0x85, 65, 6, 5, 8, 7 }, task.DTA);

            // The task list is full: no task is sent.
            device.Requests.Clear();
            device.Answer = q => new CLIQAPIResponseCommand(CLIQAPIError.ACKError_OutOfMemory) { DTA = new byte[0] };
            Assert.Equal(CLIQAPISendCKeyTaskResult.LOTFull, write().Result);
            Assert.Single(device.Requests);

            // The device refuses the task itself.
            device.Answer = q => q.CMD == (byte)'I' ? new CLIQAPIResponseCommand { DTA = new byte[] { 6, 0 } } : new CLIQAPIResponseCommand(CLIQAPIError.ReceivedChecksumError) { DTA = new byte[0] };
            var refused = write();
            Assert.Equal(CLIQAPISendCKeyTaskResult.Error, refused.Result);
            Assert.Equal(0, refused.TaskMark);
        }
    }
}
