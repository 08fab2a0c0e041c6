/*
 * Builds and sends a task of type 0x04, marked AddKeyToLOAK in the code, with command 'J' and
 * SessionKey. The constructor copies the cylinder and key identities, the key's SID, the task mark
 * and the session key into private auto-properties. BuildCommand lays them out in a fixed order
 * with type bytes between them, and Send logs, sends the query and raises a failed result.
 */
using System;

using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskAddKeyToLOAKCommand : CLIQAPICommand
    {
        #region Private properties

        private ProtectedBytes mSessionKey;

        #endregion

        /// <summary>
        /// These m-prefixed private auto-properties hold the values; the public properties below
        /// wrap them, and BuildCommand reads these directly.
        /// </summary>
        private CLIQAPIFCode mCylinderFCode { get; set; }
        private int mCylinderGroup { get; set; }

        private int mCylinderUID { get; set; }

        private CLIQAPIFCode mElectronicKeyFCode { get; set; }
        private int mElectronicKeyGroup { get; set; }

        private int mElectronicKeyUID { get; set; }

        private ProtectedBytes mElectonicKeySID { get; set; }

        private short mTaskMark { get; set; }

        #region Public properties

        public ProtectedBytes SessionKey
        {
            get { return mSessionKey; }
            set { mSessionKey = value; }
        }

        public CLIQAPIFCode CylinderFCode
        {
            get { return mCylinderFCode; }
            set { mCylinderFCode = value; }
        }
        public int CylinderGroup
        {
            get { return mCylinderGroup; }
            set { mCylinderGroup = value; }
        }
        public int CylinderUID
        {
            get { return mCylinderUID; }
            set { mCylinderUID = value; }
        }

        public CLIQAPIFCode ElectronicKeyFCode
        {
            get { return mElectronicKeyFCode; }
            set { mElectronicKeyFCode = value; }
        }
        public int ElectronicKeyGroup
        {
            get { return mElectronicKeyGroup; }
            set { mElectronicKeyGroup = value; }
        }
        public int ElectronicKeyUID
        {
            get { return mElectronicKeyUID; }
            set { mElectronicKeyUID = value; }
        }
        public ProtectedBytes ElectronicKeySID
        {
            get { return mElectonicKeySID; }
            set { mElectonicKeySID = value; }
        }
        public short TaskMark
        {
            get { return mTaskMark; }
            set { mTaskMark = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The int values are stored as given; only BuildCommand narrows them to 16 bits.
        /// </summary>
        public CLIQAPIWriteTaskAddKeyToLOAKCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID,
                                                   CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID,
                                                   ProtectedBytes electronicKeySID, 
                                                   short taskMark, 
                                                   ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            ElectronicKeyFCode = electronicKeyFCode;
            ElectronicKeyGroup = electronicKeyGroup;
            ElectronicKeyUID = electronicKeyUID;
            ElectronicKeySID = electronicKeySID;
            TaskMark = taskMark;
        }


        #endregion

        #region Public methods

        public void Send(CLIQAPIPDPort pdPort)
        {
            var query = BuildCommand(pdPort);
            LogManager.LogCommand("Writing Task Add Key to Lock of Access to Cylinder", false);
            LogManager.LogCommand(query.ToString(), true);
            var response = query.Send();
            LogManager.LogCommand(response.ToString(), true);
            response.Result.ThrowException();
            
        }
        #endregion


        #region Private methods

        /// <summary>
        /// The payload is 15 bytes plus the SID length: 2 for the task mark, 1 for the type, 1+2+2
        /// for the cylinder identity, 1 for the user type, 1+2+2 for the key identity, the SID, and
        /// 1 component byte. For example, an 8-byte SID gives 23 bytes.
        /// </summary>
        private CLIQAPIQueryCommand BuildCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();
            // The short is cast to UInt16 bit for bit, so a task mark of -1 is written as 0xFF
            // 0xFF, the reverse of how the get-task-mark command reads it.
            AddWordToData((UInt16)mTaskMark); // TM - Task Mark
            AddByteToData(0x04); //Task Type - AddKeyToLOAK
            AddByteToData((byte)mCylinderFCode); //Cylinder User FC
            // The int is narrowed to its low 16 bits, so 70000 is written as 4464 (0x1170), low
            // byte first; the same applies to the other group and UID fields.
            AddWordToData((UInt16)mCylinderGroup); //Cylinder User Group
            AddWordToData((UInt16)mCylinderUID); //Cylinder User UID
            AddByteToData(0x82); //User Type - EK
            AddByteToData((byte)mElectronicKeyFCode); //EK User FC
            AddWordToData((UInt16)mElectronicKeyGroup); //EK User Group
            AddWordToData((UInt16)mElectronicKeyUID); //EK User UID
            // The SID bytes are copied unchanged with no length prefix, and the only byte after
            // them is the component type.
            AddBytesToData(mElectonicKeySID.GetData()); //SID
            AddByteToData(0x00); //Component Types

            return new CLIQAPIQueryCommand(pdPort, (byte)'J', CommandData, mSessionKey);
        }
        #endregion
    }
}
