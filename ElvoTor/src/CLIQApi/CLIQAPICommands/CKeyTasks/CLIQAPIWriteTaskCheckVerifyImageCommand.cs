/*
 * Builds and sends a 'J' write-task command that carries version details of a cylinder image. The
 * constructor stores the cylinder identity, task mark, version numbers, image type and session
 * key. CreateCommand serializes them into the command data in a fixed order, and Send transmits
 * the query, logs both directions and lets the result raise any error. No response data is read.
 * The payload starts with the same task mark, 4, F-code, group and UID sequence that the
 * download-page and line-mode commands build, and differs from them in the byte written after it
 * and in what follows.
 */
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
    /// Class CLIQAPIWriteTaskCheckVerifyImageCommand
    /// </summary>  
    public class CLIQAPIWriteTaskCheckVerifyImageCommand : CLIQAPICommand
    {





        #region public Member

        // ########################################################################################

        public CLIQAPIWriteTaskCheckVerifyImageCommand(CLIQAPIFCode cylinderFCode, Int32 cylinderGroup, Int32 cylinderUID, Int16 taskMark, Int32 majorVersion, Int32 minorVersion, Int32 buildVersion, Int32 imageType, ProtectedBytes sessionKey)
        {
            // The setters only store values without checks, so out-of-range numbers reach
            // CreateCommand unchanged and are truncated there.
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            TaskMark = taskMark;
            
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            BuildVersion = buildVersion;
            ImageType = imageType;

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

        /// <summary>
        /// Held as Int32 but sent as a 16-bit word, so values above 65535 lose their upper bits;
        /// for example 70000 goes out as 4464.
        /// </summary>
        public Int32 CylinderGroup
        {
            get { return mCylinderGroup; }
            set
            {
                mCylinderGroup = value;
            }
        }




        /// <summary>
        /// Also narrowed to 16 bits when packed, like CylinderGroup.
        /// </summary>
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
        /// Sent as a single byte, so only values 0 to 255 survive; 300 would go out as 44.
        /// </summary>
        public Int32 MajorVersion
        {
            get { return mMajorVersion; }
            set
            {
                mMajorVersion = value;
            }
        }



        public Int32 MinorVersion
        {
            get { return mMinorVersion; }
            set
            {
                mMinorVersion = value;
            }
        }




        /// <summary>
        /// Only the lower 16 bits are sent, low byte first: 0x1234 is written as 0x34 then 0x12.
        /// </summary>
        public Int32 BuildVersion
        {
            get { return mBuildVersion; }
            set
            {
                mBuildVersion = value;
            }
        }




        public Int32 ImageType
        {
            get { return mImageType; }
            set
            {
                mImageType = value;
            }
        }

       /// <summary>
       /// Sends this instance.
       /// </summary>
       /// <param name="pdPort">The PD port.</param>
       /// <exception cref="CLIQAPIPDAccessException">A PD ccess exception occured during the I/O process.</exception>
       /// <exception cref="CLIQAPIPDCommandFailedException">The command could not be sent successfully to the PD.</exception>
       /// <exception cref="CLIQAPIQueryAndResponseNoResponseException">No response was returned by the PD.</exception>
       /// <exception cref="CLIQAPIQueryAndResponseResponseHasInvalidFormatException">The response returned from PD has an invalid format.</exception>
       /// <exception cref="CLIQAPIQueryAndResponseResponseIntegrityCheckFailedException">The integrity check of the response failed.</exception>
       /// <exception cref="CLIQAPIACKErrorException">The command was aborted with an error</exception>
       /// <exception cref="CLIQAPIACKWarningException">The command was aborted with a warning</exception>
       /// <exception cref="CLIQAPIACKInvalidDataException">An invalid value was provided</exception>
		public void Send(CLIQAPIPDPort pdPort)
        {
            // Create command
            CLIQAPIQueryCommand command = CreateCommand(pdPort);

            // Log
            LogManager.LogCommand("Write Task Command ##########################################");
            // The query is logged before it is sent, so it is recorded even if the transmission
            // throws.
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
            // The literal 4 and, later, 15 are written verbatim between the fields; every field
            // has a fixed position, so reordering these calls changes the bytes sent.
            AddByteToData(4);
            // The enum is sent as its underlying value narrowed to one byte.
            AddByteToData((byte)CylinderFCode);
            AddWordToData((UInt16)CylinderGroup);
            AddWordToData((UInt16)CylinderUID);
            
            AddByteToData(15);
            AddByteToData((byte)(BuildVersion & 0xff));
            AddByteToData((byte)((BuildVersion & 0xff00) >> 8));
            // Minor is written before Major, the reverse of the constructor's parameter order.
            AddByteToData((byte)(MinorVersion));
            AddByteToData((byte)MajorVersion);
            // ImageType is narrowed to a 16-bit word like the group and UID.
            AddWordToData((UInt16)ImageType);

            // Return 
            return new CLIQAPIQueryCommand(pdPort, Convert.ToByte('J'), this.CommandData, SessionKey);
        }



        #region Properties




        /// <summary>
        /// Backing fields for the properties; they are read only by CreateCommand when the command
        /// is built, so changing a property after construction affects the next Send.
        /// </summary>
        ProtectedBytes mSessionKey;
        CLIQAPIFCode mCylinderFCode;
        Int32 mCylinderGroup;
        Int32 mCylinderUID;
        Int16 mTaskMark;
        Int32 mMajorVersion;
        Int32 mMinorVersion;
        Int32 mBuildVersion;
        Int32 mImageType;
        #endregion


        #endregion






    }
}
