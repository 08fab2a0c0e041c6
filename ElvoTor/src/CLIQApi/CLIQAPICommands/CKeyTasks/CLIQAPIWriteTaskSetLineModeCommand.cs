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
    /// Queues a set line mode task for one cylinder with command 'J' and task type 12, with no
    /// further parameters.
    /// </summary>
    public class CLIQAPIWriteTaskSetLineModeCommand : CLIQAPICommand
    {





        #region public Member

        // ########################################################################################

        public CLIQAPIWriteTaskSetLineModeCommand(CLIQAPIFCode cylinderFCode, Int32 cylinderGroup, Int32 cylinderUID, Int16 taskMark, ProtectedBytes sessionKey )
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            // Only stores values; narrowing to bytes and words happens in CreateCommand.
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



        public CLIQAPIFCode CylinderFCode
        {
            get { return mCylinderFCode; }
            set
            {
                mCylinderFCode = value;
            }
        }



        public Int32 CylinderGroup
        {
            get { return mCylinderGroup; }
            set
            {
                mCylinderGroup = value;
            }
        }


       

        public Int32 CylinderUID
        {
            get { return mCylinderUID; }
            set
            {
                mCylinderUID = value;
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
            LogManager.LogCommand("Write Task Command ##########################################");
            // The log header reads the same as the check verify image command, so the two are told
            // apart only by their data.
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
            AddByteToData(4);
            AddByteToData((byte)CylinderFCode);
            AddWordToData((UInt16)CylinderGroup);
            // Group and UID are cut to 16 bits, so values above 0xFFFF wrap.
            AddWordToData((UInt16)CylinderUID);

            // Task type 12 is the last byte; no parameter bytes follow, unlike types 15 and 22.
            AddByteToData(12);
            

            // Return 
            return new CLIQAPIQueryCommand(pdPort, Convert.ToByte('J'), this.CommandData, SessionKey);
        }



        #region Properties




        ProtectedBytes mSessionKey;
        CLIQAPIFCode mCylinderFCode;
        Int32 mCylinderGroup;
        Int32 mCylinderUID;
        Int16 mTaskMark;

        #endregion


        #endregion








    }
}
