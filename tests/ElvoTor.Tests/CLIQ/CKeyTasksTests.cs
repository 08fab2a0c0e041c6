using System;
using System.Linq;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.DependencyInjection;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CKeyTasksTests
    {
        [Fact]
        public void ATaskGoesToTheCKeyUnderAFreeTaskMarkAndAFullTaskListOrAFaultIsReported()
        {
            var device = Device.OnThePort();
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

        [Fact]
        public void ATasksResultIsReadBackFromTheCKeyByItsTaskMark()
        {
            var device = Device.OnThePort();
            var settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
            var method = settings.EncryptionMethod;
            settings.EncryptionMethod = CLIQAPIEncryptionMethod.None;
            var tasks = new CLIQAPICKeyTasks();
            try
            {
                // Done in the cylinder (0x11), with the cylinder's answer after the status.
                device.Answer = q => new CLIQAPIResponseCommand { ACK = CLIQAPIResponseACK.Executed, SLN = 3, DTA = new byte[] { 0x11, 7, 8 } };
                var done = tasks.ReadCKeyTask(CLIQAPIPDPort.PD, 5);
                Assert.Equal(CLIQAPIReadTaskFromCKeyResult.OK, done.Result);
                Assert.True(done.Executed);
                Assert.Equal(new byte[] { 7, 8 }, done.Data);
                Assert.Equal(0x43, device.Requests[0].CMD);
                Assert.Equal(new byte[] { 5, 0, 0, 0 }, device.Requests[0].DTA);

                // Still waiting for its cylinder.
                device.Answer = q => new CLIQAPIResponseCommand { ACK = CLIQAPIResponseACK.Executed, SLN = 1, DTA = new byte[] { 0x02 } };
                var waiting = tasks.ReadCKeyTask(CLIQAPIPDPort.PD, 5);
                Assert.Equal(CLIQAPIReadTaskFromCKeyResult.OK, waiting.Result);
                Assert.False(waiting.Executed);
                Assert.Null(waiting.Data);

                device.Answer = q => new CLIQAPIResponseCommand { ACK = CLIQAPIResponseACK.Executed, SLN = 1, DTA = new byte[] { 0x31 } };
                Assert.Equal(CLIQAPIReadTaskFromCKeyResult.OutOfMemory, tasks.ReadCKeyTask(CLIQAPIPDPort.PD, 5).Result);
                device.Answer = q => new CLIQAPIResponseCommand(CLIQAPIError.ACKError_InvalidIndex) { DTA = new byte[0] };
                Assert.Equal(CLIQAPIReadTaskFromCKeyResult.InvalidIndex, tasks.ReadCKeyTask(CLIQAPIPDPort.PD, 5).Result);
                device.Answer = q => new CLIQAPIResponseCommand { ACK = CLIQAPIResponseACK.Active, SLN = 1, DTA = new byte[] { 0x11 } };
                Assert.Equal(CLIQAPIReadTaskFromCKeyResult.Error, tasks.ReadCKeyTask(CLIQAPIPDPort.PD, 5).Result);
            }
            finally
            {
                settings.EncryptionMethod = method;
            }
        }

        [Fact]
        public void ADataBlockOfATasksResultIsReadBackWithoutItsStatusByte()
        {
            var device = Device.OnThePort();
            var settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
            var method = settings.EncryptionMethod;
            settings.EncryptionMethod = CLIQAPIEncryptionMethod.None;
            var tasks = new CLIQAPICKeyTasks();
            try
            {
                // Done in the cylinder (0x11), then the cylinder's 20 bytes of list sizes.
                var sizes = new byte[] { 10, 0, 20, 0, 30, 0, 40, 0, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 0, 0 };
                device.Answer = q => new CLIQAPIResponseCommand { ACK = CLIQAPIResponseACK.Executed, SLN = 21, DTA = new byte[] { 0x11 }.Concat(sizes).ToArray() };
                var block = tasks.ReadCKeyTaskDataBlock(CLIQAPIPDPort.PD, 5, 1);
                Assert.Equal(CLIQAPIReadTaskFromCKeyResult.OK, block.Result);
                Assert.True(block.Executed);
                Assert.Equal(sizes, block.Data);
                Assert.Equal(0x43, device.Requests[0].CMD);
                Assert.Equal(new byte[] { 5, 0, 1, 0 }, device.Requests[0].DTA);
            }
            finally
            {
                settings.EncryptionMethod = method;
            }
        }
    }
}
