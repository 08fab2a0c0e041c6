/*
 * Builds and sends a keyed verify request carrying a firmware code length and a checksum, then
 * turns a failed result into an exception. Send calls GetQuery to lay out the payload, logs the
 * request and the response, and returns nothing on success.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    public class CLIQAPIDownloadVerifyCommand : CLIQAPICommand
    {
        public CLIQAPIDownloadVerifyCommand(int codeLength, byte[] checksum, ProtectedBytes sessionKey)
        {
            CodeLength = codeLength;

            Checksum = checksum;

            SessionKey = sessionKey;
        }

        public int CodeLength { get; set; }

        public byte[] Checksum { get; set; }

        public ProtectedBytes SessionKey { get; set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand query = GetQuery(pdPort);

            LogManager.LogCommand("CLIQAPIDownloadVerifyCommand:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The code length goes out low byte first in two bytes, and only its low 16 bits
            // survive: 0x1234 becomes 0x34, 0x12, and 0x12345 also becomes 0x45, 0x23.
            AddByteToData((byte)(CodeLength & 0xFF));
            AddByteToData((byte)((CodeLength & 0xFF00) >> 8));
            AddBytesToData(Checksum);

            return new CLIQAPIQueryCommand(pdPort, 23, CommandData, SessionKey);
        }
    }
}
