/*
 * Sends the image type and code length of a firmware image to the device in a keyed query, then
 * throws if the result reports failure; no reply data is read.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    public class CLIQAPISetCKeyInCylinderUpgraderModeCommand : CLIQAPICommand
    {
        public CLIQAPISetCKeyInCylinderUpgraderModeCommand(int imageType, int codeLength, ProtectedBytes sessionKey)
        {
            ImageType = imageType;

            CodeLength = codeLength;

            SessionKey = sessionKey;
        }

        /**
         * <summary>
         * Typ obrazu oprogramowania sprzętowego wgrywanego na urządzenie
         * </summary>
         */
        public int ImageType { get; private set; }

        /**
         * <summary>
         * Długość obrazu oprogramowania sprzętowego
         * </summary>
         */
        public int CodeLength { get; private set; }

        /**
         * <summary>
         * Bieżąca wartość klucza K sesji z urządzeniem do szyfrowania komend
         * </summary>
         */
        public ProtectedBytes SessionKey { get; private set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand query = GetQuery(pdPort);

            LogManager.LogCommand("CLIQAPISetCKeyInCylinderUpgraderModeCommand:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            response.Result.ThrowException();
        }
        
        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The payload is three bytes: the image type cut to one byte, then the code length low
            // byte first, so type 1 with length 4096 (0x1000) gives 0x01, 0x00, 0x10.
            AddByteToData((byte)ImageType);
            AddByteToData((byte)(CodeLength & 0xFF));
            // Lengths above 65535 lose their upper bits here, so the device sees only the low 16
            // bits of CodeLength.
            AddByteToData((byte)((CodeLength & 0xFF00) >> 8));

            // The query is keyed with SessionKey, unlike the firmware status query, which passes
            // null.
            return new CLIQAPIQueryCommand(pdPort, 113, CommandData, SessionKey);
        }
    }
}
