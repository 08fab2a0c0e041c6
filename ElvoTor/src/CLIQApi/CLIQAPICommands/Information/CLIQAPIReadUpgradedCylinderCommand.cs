/*
 * Reads one entry of upgraded-cylinder information by index over a keyed query and decodes it into
 * a CLIQAPICylinderFrimwareUpgradedInformation. The order in Send matters. An InvalidIndex
 * acknowledgement returns null before any result check, and a failed result then throws. Next the
 * reply is decrypted with the same session key and its length is checked, and only then are fields
 * read. Parse errors are rewrapped as a response-parse exception.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    public class CLIQAPIReadUpgradedCylinderCommand : CLIQAPICommand
    {
        public CLIQAPIReadUpgradedCylinderCommand(int index, ProtectedBytes sessionKey)
        {
            Index = index;
            SessionKey = sessionKey;
        }

        public int Index { get; set; }

        public ProtectedBytes SessionKey { get; set; }

        public CLIQAPICylinderFrimwareUpgradedInformation Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand query = GetQuery(pdPort);

            LogManager.LogCommand("CLIQAPIReadUpgradedCylinderCommand:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            // InvalidIndex is checked before ThrowException so that an out-of-range index yields
            // null instead of an exception.
            if (response.ACK == CLIQAPIResponseACK.InvalidIndex)
            {
                return null;
            }

            response.Result.ThrowException(); //Wykonaj parsowanie kodu powodzenia/niepowodzenia

            response.Decrypt(SessionKey);
            // The length check runs after Decrypt, on the decrypted data, and all twelve bytes
            // DTA[0] to DTA[11] are read below.
            response.CheckDataLength(12);

            try
            {
                CLIQAPICylinderFrimwareUpgradedInformation cylinderInformation = new CLIQAPICylinderFrimwareUpgradedInformation();

                // Two-byte fields are little-endian: DTA[0]=0x34 and DTA[1]=0x12 give Group 0x1234
                // (4660), and UID and Stamp are built the same way.
                cylinderInformation.Group = (response.DTA[1] << 8) + response.DTA[0];
                cylinderInformation.UID = (response.DTA[3] << 8) + response.DTA[2];
                cylinderInformation.FCode = (CLIQAPIFCode)(response.DTA[4]);
                cylinderInformation.CommandResult = response.DTA[5];
                cylinderInformation.Command = response.DTA[6];
                cylinderInformation.ActiveFirmware = CylinderFirmwareUpgradeActiveFirmware.None;

                // Only 0x05 and 0x06 change ActiveFirmware; any other value leaves the None set
                // above.
                if (response.DTA[7] == 0x05)
                {
                    cylinderInformation.ActiveFirmware = CylinderFirmwareUpgradeActiveFirmware.Downloader;
                }

                if (response.DTA[7] == 0x06)
                {
                    cylinderInformation.ActiveFirmware = CylinderFirmwareUpgradeActiveFirmware.Firmware;
                }

                cylinderInformation.FirmwareVersion.Major = response.DTA[8];
                cylinderInformation.FirmwareVersion.Minor = response.DTA[9];
                cylinderInformation.FirmwareVersion.Stamp = (response.DTA[11] << 8) + response.DTA[10];

                return cylinderInformation;
            }
            catch (Exception exc)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(exc);
            }
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The index is sent low byte first in two bytes, so index 258 (0x0102) goes out as
            // 0x02, 0x01, and indices above 65535 lose their upper bits.
            AddByteToData((byte)(Index & 0xFF));
            AddByteToData((byte)((Index & 0xFF00) >> 8));

            return new CLIQAPIQueryCommand(pdPort, 84, CommandData, SessionKey);
        }
    }
}
