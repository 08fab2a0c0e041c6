using System;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Information
{
    /// <summary>
    /// Represents the Request Diagnostic Information command for the CLIQ API.
    /// </summary>
    public class CLIQAPIRequestDiagnosticInformationCommand : CLIQAPICommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CLIQAPIRequestDiagnosticInformationCommand"/> class.
        /// </summary>
        public CLIQAPIRequestDiagnosticInformationCommand()
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// Sends the Request Diagnostic Information command to the specified PD port.
        /// </summary>
        /// <param name="pdPort">The PD port to send the command to.</param>
        /// <returns>The diagnostic information.</returns>
        public int Send(CLIQAPIPDPort pdPort)
        {
            #region Build Command

            CLIQAPIQueryCommand commandToSend = BuildCommand(pdPort);

            LogManager.LogCommand($"{nameof(CLIQAPIRequestDiagnosticInformationCommand)}: Sending Command {pdPort}", false);
            LogManager.LogCommand(commandToSend.ToString(), true);

            #endregion Build Command

            #region Send Command

            CLIQAPIResponseCommand response = commandToSend.Send();

            LogManager.LogCommand(response.ToString(), true);

            #endregion Send Command

            #region Evaluate Response

            response.Result.ThrowException();
            // At least 20 data bytes are required even though only byte 14 is returned.
            response.CheckDataLength(20);

            try
            {

                // The single byte is widened to int, so the result is always in the range 0 to
                // 255.
                return response.DTA[14];
            }
            catch (Exception ex)
            {
                // Parse failures are rewrapped so callers see one exception type for bad reply
                // data.
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(ex);
            }
            #endregion Evaluate Response
        }
        #endregion Methods

        #region Private methods

        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();
            // The diagnostic query has no payload and no session key.
            return new CLIQAPIQueryCommand(pdPort, 0x05, CommandData);
        }
        #endregion Private methods
    }
}
