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
    /// Queues a download page task for one cylinder with command 'J', task type 22 and one action
    /// byte.
    /// </summary>
    public class CLIQAPIWriteTaskDownloadPageCommand : CLIQAPICommand
    {







        #region public Member

        // ########################################################################################

        public CLIQAPIWriteTaskDownloadPageCommand(CLIQAPIFCode cylinderFCode, Int32 cylinderGroup, Int32 cylinderUID, Int16 taskMark, byte action, ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            TaskMark = taskMark;
            // The action byte is sent as given, with no check on its value.
            Action = action;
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



        public byte Action
        {
            get { return mAction; }
            set
            {
                mAction = value;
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
            LogManager.LogCommand("Write Task Download Page Command #####################");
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
            // The same cylinder address prefix as the other write task commands, so changes here
            // must match them.
            AddByteToData(4);
            AddByteToData((byte)CylinderFCode);
            AddWordToData((UInt16)CylinderGroup);
            // Group and UID above 0xFFFF lose their upper bits in these casts.
            AddWordToData((UInt16)CylinderUID);

            // Task type 22, with Action as its only parameter byte, the last byte of the data.
            AddByteToData(22);
            AddByteToData(Action);

            

            // Return 
            return new CLIQAPIQueryCommand(pdPort, Convert.ToByte('J'), this.CommandData, SessionKey);
        }



        #region Properties




        ProtectedBytes mSessionKey;
        CLIQAPIFCode mCylinderFCode;
        Int32 mCylinderGroup;
        Int32 mCylinderUID;
        Int16 mTaskMark;
        byte mAction;
        #endregion


        #endregion








    }
}
