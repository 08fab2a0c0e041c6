using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.PD;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.COptions
{
    /// <summary>
    /// Builds the read C-Option query, command character '9', and returns the first 8 data bytes as
    /// a CLIQAPICOptions.
    /// </summary>
    public class CLIQAPIReadCOptionsCommand : CLIQAPICommand
    {


        #region public Member

        // ########################################################################################

        public CLIQAPIReadCOptionsCommand(ProtectedBytes sessionKey)
        {
            // Kept on the instance, but CreateCommand passes null to the query, so this key never
            // reaches the command.
            SessionKey = sessionKey;
        }

        public ProtectedBytes SessionKey
        {
            get { return mSessionKey; }
            set
            {
                mSessionKey = value;
            }
        }


        /// <summary>
        /// Sends this instance.
        /// </summary>
        /// <param name="pdPort">The PD port.</param>

        /// <exception cref="ElvoTor.CLIQApi.Exceptions.PD.CLIQAPIPDAccessException">A PD ccess exception occured during the I/O process.</exception>
        /// <exception cref="ElvoTor.CLIQApi.Exceptions.PD.CLIQAPIPDCommandFailedException">The command could not be sent successfully to the PD.</exception>
        /// <exception cref="ElvoTor.CLIQApi.Exceptions.QueryAndResponse.CLIQAPIQueryAndResponseNoResponseException">No response was returned by the PD.</exception>
        /// <exception cref="ElvoTor.CLIQApi.Exceptions.QueryAndResponse.CLIQAPIQueryAndResponseResponseHasInvalidFormatException">The response returned from PD has an invalid format.</exception>
        /// <exception cref="ElvoTor.CLIQApi.Exceptions.QueryAndResponse.CLIQAPIQueryAndResponseResponseIntegrityCheckFailedException">The integrity check of the response failed.</exception>
        /// <exception cref="CLIQAPIACKErrorException">The command was aborted with an error</exception>
        /// <exception cref="CLIQAPIACKWarningException">The command was aborted with a warning</exception>
        /// <exception cref="CLIQAPIACKInvalidDataException">An invalid value was provided</exception>

        public CLIQAPICOptions Send(CLIQAPIPDPort pdPort)
        {
            // Create command
            CLIQAPIQueryCommand command = CreateCommand(pdPort);

            // Log
            LogManager.LogCommand("Read COption Command ###########################################");
            // The query is logged before sending and the response after, so the log shows the pair
            // even when ThrowException fails.
            LogManager.LogCommand(command.ToString(), true);

            // Send command
            CLIQAPIResponseCommand response = command.Send();

            // Log
            LogManager.LogCommand(response.ToString(), true);

            // Evaluate result
            response.Result.ThrowException();

            // Check data length
            response.CheckDataLength(16);


            // The length check runs first, so a response shorter than 16 bytes fails there before
            // this copy.
            try
            {
                // Get C-Options (first 8 bytes)
                byte[] cOptions = new byte[8];
                // Only bytes 0 to 7 are kept; the remaining 8 of the 16 checked bytes are dropped.
                Array.Copy(response.DTA, 0, cOptions, 0, 8);

                // Return
                return new CLIQAPICOptions(cOptions);

            }
            catch (Exception e)
            {
                // Any copy or construction failure is rethrown as a parse exception, so callers
                // see one exception type for bad data.
                throw new CLIQAPIQueryAndResponseResponseDataCannotBeParsedException(e);
            }



        }





        #endregion








        #region private Member

        /// <summary>
        /// Creates the command.
        /// </summary>
        private CLIQAPIQueryCommand CreateCommand(CLIQAPIPDPort pdPort)
        {

            // Clear data
            ClearData();


            // Return 
            return new CLIQAPIQueryCommand(pdPort, Convert.ToByte('9'), this.CommandData, null);
        }



        #endregion












        #region private Member

        ProtectedBytes mSessionKey;


        #endregion














    }
}
