using System.Linq;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    public class CLIQAPIFrameTests
    {
        [Fact]
        public void DeviceRequestFrameCarriesPortAddressSourceIdAndAZeroSumChecksum()
        {
            var query = new CLIQAPIQueryCommand(CLIQAPIPDPort.PD, 53, new byte[] { 0xFF, 0xFF, 2, 3 });

            byte[] frame = query.GetBytes();

            Assert.Equal(new byte[] { 0x82, 160 }, frame.Take(2));
            Assert.InRange(frame[2], 128, 191);
            Assert.Equal(new byte[] { 53, 4, 0xFF, 0xFF, 2, 3 }, frame.Skip(3).Take(6));
            Assert.Equal(10, frame.Length);
            Assert.Equal(0, frame.Sum(b => b) % 256);
            Assert.Equal(64, new CLIQAPIQueryCommand(CLIQAPIPDPort.Key, 1, new byte[0]).ADR);
            Assert.Equal(96, new CLIQAPIQueryCommand(CLIQAPIPDPort.Cylinder, 1, new byte[0]).ADR);
        }

        [Fact]
        public void DeviceAnswerIsCheckedForChecksumSourceAndDataLength()
        {
            var query = new CLIQAPIQueryCommand(CLIQAPIPDPort.Key, 7, new byte[] { 1 });
            var answer = new CLIQAPIResponseCommand { KEY = CLIQAPIResponseCommand.ValidKEY, ADR = 64, SRC = (byte)(query.SRC ^ 0x60), SLN = 2, DTA = new byte[] { 5, 6 } };
            answer.CKS = (byte)(256 - (answer.KEY + answer.ADR + answer.SRC + answer.SLN + 11) % 256);

            Assert.True(answer.CheckResponseCKS());
            Assert.True(answer.CheckResponseSRC(query));
            answer.CheckDataLength(1, 2);
            Assert.Throws<CLIQAPIQueryAndResponseResponseDataLengthNotValidException>(() => answer.CheckDataLength(1, 3));

            answer.DTA[1] = 7;
            Assert.False(answer.CheckResponseCKS());
            answer.SRC = (byte)(query.SRC ^ 1);
            Assert.False(answer.CheckResponseSRC(query));
        }
    }
}
