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
    /// Builds the write C-Option query, command character ':', carrying the caller's option bytes
    /// unchanged and signed or encrypted with the session key.
    /// </summary>
    public class CLIQAPIWriteCOptionsCommand : CLIQAPICommand
    {


        #region public Member

        // ########################################################################################

        public CLIQAPIWriteCOptionsCommand(byte[] cOptions, ProtectedBytes sessionKey)
        { 
            this.SessionKey = sessionKey;
            // The array is stored by reference, so changes made by the caller before Send are what
            // gets written.
            this.COptions = cOptions; 
        }

        public ProtectedBytes SessionKey
        {
            get { return mSessionKey; }
            set
            {
                // Handed straight to the query command; this class never checks it for null.
                mSessionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the C-Option bytes to write.
        /// </summary> 
        public byte[] COptions
        {
            get { return mCOption; }
            set { mCOption = value; }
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

        public void Send(CLIQAPIPDPort pdPort)
        {
            // Create command
            CLIQAPIQueryCommand command = CreateCommand(pdPort);

            // Log
            LogManager.LogCommand("Write COption Command ##########################################");
            // Logged before sending, so a failed send still leaves the query in the log.
            LogManager.LogCommand(command.ToString(), true);

            // Send command
            CLIQAPIResponseCommand response = command.Send();

            // Log
            LogManager.LogCommand(response.ToString(), true);

            // Evaluate result
            response.Result.ThrowException();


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

            // Add data
            AddBytesToData(COptions);

            // Return 
            return new CLIQAPIQueryCommand(pdPort, Convert.ToByte(':'), this.CommandData, SessionKey);
        }



        #endregion












        #region private Member

        ProtectedBytes mSessionKey;
        byte[] mCOption;


        #endregion














    }
}
