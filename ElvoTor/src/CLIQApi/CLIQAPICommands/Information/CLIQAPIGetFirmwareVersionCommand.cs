/*
 * Queries a lock for its firmware version with command 0x04, which has no payload, and decodes the
 * reply into a FirmwareVersion. Send builds the query, logs it, sends it and logs the reply. It
 * then lets the result raise its own exception and passes the expected length 20 to
 * CheckDataLength, and only after those two calls does it read any bytes.
 */
using System;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.SubModel;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    ///     Retrieves the firmware version from the lock.
    /// </summary>
    public class CLIQAPIGetFirmwareVersionCommand : CLIQAPICommand
    {
        #region Constructors
        /// <summary>
        ///     Constructor for the CLIQAPIGetFirmwareVersionCommand class.
        /// </summary>
        public CLIQAPIGetFirmwareVersionCommand()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        ///     Sends the command to the lock and returns the firmware version.
        /// </summary>
        /// <param name="pdPort">The PD port.</param>
        /// <returns>
        ///     The firmware version.
        /// </returns>
        public FirmwareVersion Send(CLIQAPIPDPort pdPort)
        {
            #region Build Command

            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIGetFirmwareVersionCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);

            #endregion Build Command

            #region Send Command

            CLIQAPIResponseCommand response = commandToSend.Send();

            LogManager.LogCommand(response.ToString(), true);

            #endregion Send Command

            #region Evaluate Response
            response.Result.ThrowException();
            response.CheckDataLength(20);

            try
            {
                // Major is byte 5 and Minor is byte 4. Stamp is a two-byte word with its low byte
                // at 6 and its high byte at 7, so 0x34 at 6 and 0x12 at 7 give 0x1234, which is
                // 4660.
                return new FirmwareVersion
                {
                    Major = response.DTA[5],
                    Minor = response.DTA[4],
                    Stamp = (response.DTA[7] << 8) + response.DTA[6], // Word
                };
            }
            catch (Exception ex)
            {
                // Any failure while reading the bytes, such as an index past the end of DTA, is
                // rethrown as the parse exception, with the original passed to its constructor.
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
            #endregion Evaluate Response
        }
        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();
            return new CLIQAPIQueryCommand(pdPort, 0x04, CommandData);
        }
        #endregion Private methods
    }
}
