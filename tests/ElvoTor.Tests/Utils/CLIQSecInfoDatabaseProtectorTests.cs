using ElvoTor.Utils.Security;
using Xunit;

namespace ElvoTor.Tests.Utils
{
    public class CLIQSecInfoDatabaseProtectorTests
    {
        [Fact]
        public void SecureInformationIsStoredEncryptedAndReadBackAsUppercaseHex()
        {
            var protector = new CLIQSecInfoDatabaseProtector();
            string secure = "00a1ff10" + new string('7', 64);

            byte[] stored = protector.Protect(secure);

            Assert.Equal(0, stored.Length % 16);
            Assert.Equal(secure.ToUpperInvariant(), protector.UnProtect(stored));
        }
    }
}
