using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.PD;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    /// <summary>
    /// Builds the delete task query, command character 'E', naming the task by its task mark.
    /// </summary>
    public class CLIQAPIDeleteTaskFromCKeyCommand : CLIQAPICommand
    {





        #region public Member

        // ########################################################################################

        public CLIQAPIDeleteTaskFromCKeyCommand(Int16 taskMark, ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            // The mark is sent as a 16-bit word; a negative Int16 is cast bit for bit, so -1 goes
            // out as 0xFFFF.
            TaskMark = taskMark;
        }


        public ProtectedBytes SessionKey
        {
            get { return mSessionKey; }
            set
            {
                mSessionKey = value;
            }
        }




        public Int16 TaskMark
        {
            get { return mTaskMark; }
            set
            {
                mTaskMark = value;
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
        public void Send(CLIQAPIPDPort pdPort)
        {

            // Create command
            CLIQAPIQueryCommand command = CreateCommand(pdPort);

            // Log
            LogManager.LogCommand("Delete Task from C-Key Command ##################################");
            // Logged before sending so the query shows even if the send throws.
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
            AddWordToData((UInt16)TaskMark);

            // Return 
            return new CLIQAPIQueryCommand(pdPort, Convert.ToByte('E'), this.CommandData, SessionKey);
        }








        #region Properties



        ProtectedBytes mSessionKey;
        Int16 mTaskMark;

        #endregion


        #endregion















    }
}
