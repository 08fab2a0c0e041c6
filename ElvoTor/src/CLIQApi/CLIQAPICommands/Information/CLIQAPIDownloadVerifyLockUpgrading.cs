/*
 * Uses the same command code 23 and the same payload layout as the download-verify command, keyed
 * with the session key; in the shown code only the log label differs. Send builds the query, logs
 * both directions and throws if the result reports failure.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    public class CLIQAPIDownloadVerifyLockUpgrading : CLIQAPICommand
    {
        public CLIQAPIDownloadVerifyLockUpgrading(int codeLength, byte[] checksum, ProtectedBytes sessionKey)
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

            LogManager.LogCommand("CLIQAPIDownloadVerifyLockUpgrading:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The payload is a two-byte little-endian code length followed by the raw checksum
            // bytes, so a length of 300 (0x012C) is sent as 0x2C, 0x01.
            AddByteToData((byte)(CodeLength & 0xFF));
            AddByteToData((byte)((CodeLength & 0xFF00) >> 8));
            AddBytesToData(Checksum);

            return new CLIQAPIQueryCommand(pdPort, 23, CommandData, SessionKey);
        }
    }
}
