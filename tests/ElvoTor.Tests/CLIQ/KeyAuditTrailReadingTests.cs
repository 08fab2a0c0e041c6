using System;
using System.Linq;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.AuditTrail;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class KeyAuditTrailReadingTests
    {
        [Fact]
        public void TheKeysEventsAreReadOneByOneUntilTheKeyHasNoMoreAndTheFilterIsApplied()
        {
            var device = Device.OnThePort();
            var clock = new CLIQDateTime();
            // The key holds three events, one a day from 1 March 2024; past them it refuses the index.
            device.Answer = q =>
            {
                int n = q.DTA[0] + (q.DTA[1] << 8);
                if (n > 3) return new CLIQAPIResponseCommand(CLIQAPIError.ACKError_InvalidIndex) { DTA = new byte[0] };
                var at = new DateTime(2024, 3, n, 10, 30, 0);
                ushort date = clock.GetCLIQDate(at), time = (ushort)(clock.GetCLIQTime(at) | 0xC000);
                return new CLIQAPIResponseCommand { DTA = new byte[] { 97, 2, 1, (byte)n, 3, (byte)date, (byte)(date >> 8), (byte)time, (byte)(time >> 8), 0, (byte)(0x10 + n), 1 } };
            };
            var auditTrails = new CLIQAPIAuditTrails();

            var all = auditTrails.ReadKeyAuditTrail(CLIQAPIPDPort.PD, new AuditTrailFilterInformation(), null);
            Assert.Equal(3, all.Count);
            Assert.Equal(0x37, device.Requests[0].CMD);
            var second = all[1];
            Assert.Equal(CLIQAPIFCode.NormalLock, second.FCode);
            Assert.Equal(0x0102, second.Group);
            Assert.Equal(0x0302, second.UID);
            Assert.Equal(new DateTime(2024, 3, 2, 10, 30, 0), second.DateTime);
            Assert.Equal(0x12, second.Command);
            Assert.Equal(1, second.CommandResult);

            Assert.Equal(2, auditTrails.ReadKeyAuditTrail(CLIQAPIPDPort.PD, new AuditTrailFilterInformation(2), null).Count);
            var fromSecond = auditTrails.ReadKeyAuditTrail(CLIQAPIPDPort.PD, new AuditTrailFilterInformation(new DateTime(2024, 3, 2), null), null);
            Assert.Equal(new[] { 2, 3 }, fromSecond.Select(e => e.DateTime.Day));
            Assert.Null(auditTrails.ReadKeyAuditTrail(CLIQAPIPDPort.PD, null, () => true));
        }
    }
}
