/*
 * Sends the firmware version and image type to the device in one keyed query and throws if the
 * result reports failure. GetQuery packs the version as build stamp, minor byte and major byte,
 * followed by the image type word. Send logs both directions without reading any reply data.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    public class CLIQAPISendFirmwareVersionAndImageTypeCommand : CLIQAPICommand
    {
        public CLIQAPISendFirmwareVersionAndImageTypeCommand(int majorVersion, int minorVersion, int buildVersion, int imageType,
            ProtectedBytes sessionKey)
        {
            MajorVersion = majorVersion;

            MinorVersion = minorVersion;

            BuildVersion = buildVersion;

            ImageType = imageType;

            SessionKey = sessionKey;
        }

        /**
         * <summary>
         * Wersja oprogramowania - starsze 8 bitów
         * </summary>
         */
        public int MajorVersion { get; private set; }

        /**
         * <summary>
         * Wersja oprogramowania - młodsze 8 bitów
         * </summary>
         */
        public int MinorVersion { get; private set; }

        /**
         * <summary>
         * Wersja oprogramowania - znaczniki czasu
         * </summary>
         */
        public int BuildVersion { get; private set; }

        /**
         * <summary>
         * Typ obrazu oprogramowania sprzętowego
         * </summary>
         */
        public int ImageType { get; private set; }

        /**
         * <summary>
         * Bieżąca wartość klucza K sesji z urządzeniem do szyfrowania komend
         * </summary>
         */
        public ProtectedBytes SessionKey { get; private set; }

        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand query = GetQuery(pdPort);

            LogManager.LogCommand("CLIQAPISendFirmwareVersionAndImageTypeCommand:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            response.Result.ThrowException();
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The payload order is build low byte, build high byte, minor, major, then image type;
            // build 0x0102, minor 3 and major 2 give 0x02, 0x01, 0x03, 0x02 before the image type
            // word.
            AddByteToData((byte)(BuildVersion & 0xFF));
            AddByteToData((byte)((BuildVersion & 0xFF00) >> 8));
            // These casts keep only the low 8 bits of minor and major, so 256 would be sent as 0,
            // and the build stamp above keeps only its low 16 bits.
            AddByteToData((byte)(MinorVersion));
            AddByteToData((byte)(MajorVersion));
            // ImageType is cast to ushort, so only its low 16 bits reach the payload.
            AddWordToData((ushort)ImageType);

            return new CLIQAPIQueryCommand(pdPort, 15, CommandData, SessionKey);
        }
    }
}
