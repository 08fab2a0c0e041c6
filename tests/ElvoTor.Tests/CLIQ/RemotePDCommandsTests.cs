using System;
using ElvoTor.CLIQApi.Utils;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class RemotePDCommandsTests
    {
        [Fact]
        public void TheRemoteAuditTrailReadAsksForTheRequestedNumberOfLines()
        {
            Device.OnThePort();
            var time = new DateTime(2024, 3, 1, 10, 30, 15);

            // Frame: KEY, ADR, SRC, CMD, SLN, then session date and time words, seconds, command
            // index word, first line word and the count byte, then CKS.
            byte[] lastFive = CLIQAPIRemotePDCommandGenerator.GenerateReadAuditTrailCommand(time, null, 7, 5);
            Assert.Equal(160, lastFive[3]);
            Assert.Equal(10, lastFive[4]);
            Assert.Equal(new byte[] { 7, 0, 0, 0, 5 }, new ArraySegment<byte>(lastFive, 10, 5));

            // The complete read sends no count.
            byte[] complete = CLIQAPIRemotePDCommandGenerator.GenerateReadAuditTrailCommand(time, null, 7, 0);
            Assert.Equal(0, complete[14]);
        }
    }
}
