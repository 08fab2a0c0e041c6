using System.Linq;
using System.Text;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Types;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class ElementIdentityTests
    {
        [Fact]
        public void TheElementInTheProgrammingDeviceIsIdentifiedAndItsAuthenticationRead()
        {
            var device = Device.OnThePort();
            byte state = 0x14; // authenticated, functional
            // Company, MKS (15 bytes), FCode, group, UID, state, time-zone offset.
            device.Answer = q => new CLIQAPIResponseCommand { DTA = new byte[] { 0 }.Concat(Encoding.ASCII.GetBytes("M1234567").Concat(new byte[7]))
                .Concat(new byte[] { 65, 0x02, 0x01, 0x04, 0x03, state, 60, 0 }).ToArray() };
            var information = new CLIQAPIInformation();

            var identity = information.ReadElementIdentityExtended(CLIQAPIPDPort.PD);
            Assert.Equal(0x01, device.Requests[0].CMD);
            Assert.Equal(CLIQAPIAACompany.Generic, identity.AACompany);
            Assert.Equal("M1234567", identity.MKS);
            Assert.Equal(CLIQAPIFCode.NormalKey, identity.FCode);
            Assert.Equal(0x0102, identity.Group);
            Assert.Equal(0x0304, identity.UID);
            Assert.Equal(CLIQAPIProgrammingMode.Functional, identity.ProgrammingMode);
            Assert.Equal(CLIQAPIAuthenticationStatus.Authenticated, identity.AuthenticationStatus);
            Assert.Equal(60, identity.TimeZoneOffset);
            Assert.True(information.IsElementAuthenticated(CLIQAPIPDPort.PD));

            state = 0x04;
            Assert.False(information.IsElementAuthenticated(CLIQAPIPDPort.PD));
        }

        [Fact]
        public void ADeviceThatDoesNotAnswerGivesTheDeviceError()
        {
            var device = Device.OnThePort();
            device.Answer = q => new CLIQAPIResponseCommand(CLIQAPIError.ReceivingTimeout);

            Assert.ThrowsAny<CLIQAPIBaseException>(() => new CLIQAPIInformation().ReadElementIdentityExtended(CLIQAPIPDPort.PD));
        }
    }
}
