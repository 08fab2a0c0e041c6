using System.Linq;
using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using Xunit;

namespace ElvoTor.Tests.CLIQ
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class KeyLOALReadingTests
    {
        [Fact]
        public void AnEntryOfTheKeysLOALIsReadFromTheAnswerDecryptedWithTheSessionKey()
        {
            var device = Device.OnThePort();
            var settings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
            var method = settings.EncryptionMethod;
            var sessionKey = settings.SessionKeyA3;
            using (new Registered().Undo(() => { settings.EncryptionMethod = method; settings.SessionKeyA3 = sessionKey; }))
            {
                byte[] key = Enumerable.Range(1, 16).Select(b => (byte)b).ToArray();
                settings.EncryptionMethod = CLIQAPIEncryptionMethod.AES;
                settings.SessionKeyA3 = new ProtectedBytes(key);
                // The key answers entry 3 with group 0x0102 and UID 0x0304 under the session key
                // (AES: pad count, entry, MAC, padding).
                byte[] entry = { 2, 1, 4, 3 };
                byte[] mac = new CLIQAPIMACUtils().CalculateMACAES(new byte[] { 132, 0, 0, 0, 4 }.Concat(entry).ToArray(), new ProtectedBytes(key));
                byte[] tail = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key).Encrypt(new byte[] { 0, 0, 0, 0, 0, 0, 0, 12 }.Concat(entry).Concat(mac).Concat(new byte[12]).ToArray());
                device.Answer = q => new CLIQAPIResponseCommand { KEY = 132, SLN = (byte)tail.Length, DTA = tail };

                var read = new CLIQAPIInformation().ReadLOAL(CLIQAPIPDPort.Key, 3);

                Assert.Equal(0x54, device.Requests[0].CMD);
                Assert.Equal(0x0102, read.Group);
                Assert.Equal(0x0304, read.UID);
            }
        }
    }
}
