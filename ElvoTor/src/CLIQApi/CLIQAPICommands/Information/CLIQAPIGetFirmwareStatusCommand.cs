/*
 * Asks the device which firmware image is running and maps the reply into a CLIQAPIFirmwareStatus.
 * The query has no payload and no session key. Send checks the result and the data length before
 * it reads two bytes of the reply. Any exception while parsing is rewrapped as a response-parse
 * exception.
 */
using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    public class CLIQAPIGetFirmwareStatusCommand : CLIQAPICommand
    {
        public CLIQAPIGetFirmwareStatusCommand()
        {
        }

        public CLIQAPIFirmwareStatus Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand query = GetQuery(pdPort);

            LogManager.LogCommand("CLIQAPIGetFirmwareStatusCommand:Send: Request ", doNotShortContent: false);
            LogManager.LogCommand(query.ToString(), doNotShortContent: true);

            CLIQAPIResponseCommand response = query.Send();

            LogManager.LogCommand(response.ToString(), doNotShortContent: true);

            response.Result.ThrowException();
            // Only DTA[2] and DTA[3] are read below, but the reply must first pass the length
            // check for 6 bytes.
            response.CheckDataLength(6);

            try
            {
                CLIQAPIFirmwareStatus deviceInfo = new CLIQAPIFirmwareStatus();

                byte deviceStatusFlag = response.DTA[2];

                // 0x05 maps to Downloader and 0x06 to Firmware; any other byte, such as 0x00,
                // gives None, so an unknown flag does not fail the call.
                switch (deviceStatusFlag)
                {
                    case 0x05:
                        deviceInfo.DeviceFirmwareStatus = CLIQAPIDeviceFirmwareStatus.Downloader;
                        break;
                    case 0x06:
                        deviceInfo.DeviceFirmwareStatus = CLIQAPIDeviceFirmwareStatus.Firmware;
                        break;
                    default:
                        deviceInfo.DeviceFirmwareStatus = CLIQAPIDeviceFirmwareStatus.None;
                        break;
                }

                // ASICVersion is set to 2 only when DTA[3] is 1; otherwise it keeps the value the
                // new object starts with.
                if (response.DTA[3] == 0x01)
                {
                    deviceInfo.ASICVersion = 0x02;
                }

                return deviceInfo;
            }
            catch (Exception exc)
            {
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(exc);
            }
        }

        private CLIQAPIQueryCommand GetQuery(CLIQAPIPDPort pdPort)
        {
            ClearData();

            return new CLIQAPIQueryCommand(pdPort, 21, CommandData, null);
        }
    }
}
