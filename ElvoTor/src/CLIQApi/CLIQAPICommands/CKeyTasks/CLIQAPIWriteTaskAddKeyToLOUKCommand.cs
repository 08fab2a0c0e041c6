/*
 * Sends a command 0x4A request whose payload pairs a cylinder address (FCode, group, UID) with an
 * electronic key address, with the key part tagged by selector byte 0x85. The constructor only
 * fills plain properties. Send has BuildQueryCommand rebuild the inherited command data from those
 * properties, logs and sends the query, and raises any failure in the result as an exception.
 * Nothing is returned, and the reply is not decrypted or inspected further.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskAddKeyToLOUKCommand : CLIQAPICommand
    {

        /// <summary>
        /// Values are only stored here and are read later by BuildQueryCommand. Changing a property
        /// between construction and Send therefore changes what is sent.
        /// </summary>
        public CLIQAPIWriteTaskAddKeyToLOUKCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID, short taskMark, ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            ElectronicKeyFCode = electronicKeyFCode;
            ElectronicKeyGroup = electronicKeyGroup;
            ElectronicKeyUID = electronicKeyUID;
            TaskMark = taskMark;
        }


        private ProtectedBytes _sessionKey;
        public ProtectedBytes SessionKey
        {
            get
            {
                return _sessionKey;
            }
            set
            {
                _sessionKey = value;
            }
        }

        private CLIQAPIFCode _cylinderFCode;
        public CLIQAPIFCode CylinderFCode
        {
            get
            {
                return _cylinderFCode;
            }
            set
            {
                _cylinderFCode = value;
            }
        }

        private int _cylinderGroup;
        public int CylinderGroup
        {
            get
            {
                return _cylinderGroup;
            }
            set
            {
                _cylinderGroup = value;
            }
        }

        private int _cylinderUID;
        public int CylinderUID
        {
            get
            {
                return _cylinderUID;
            }
            set
            {
                _cylinderUID = value;
            }
        }

        private CLIQAPIFCode _electronicKeyFCode;
        public CLIQAPIFCode ElectronicKeyFCode
        {
            get
            {
                return _electronicKeyFCode;
            }
            set
            {
                _electronicKeyFCode = value;
            }
        }

        private int _electronicKeyGroup;
        public int ElectronicKeyGroup
        {
            get
            {
                return _electronicKeyGroup;
            }
            set
            {
                _electronicKeyGroup = value;
            }
        }

        private int _electronicKeyUID;
        public int ElectronicKeyUID
        {
            get
            {
                return _electronicKeyUID;
            }
            set
            {
                _electronicKeyUID = value;
            }
        }

        private short _taskMark;
        public short TaskMark
        {
            get
            {
                return _taskMark;
            }
            set
            {
                _taskMark = value;
            }
        }



        /// <summary>
        /// Unlike the read command, failures are not mapped to a result object. Whatever
        /// Result.ThrowException raises reaches the caller, so returning normally is the only sign
        /// of success.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand queryCommand = BuildQueryCommand(pdPort);

            LogManager.LogCommand("cmdUpdateLOUKWrite", false);
            LogManager.LogCommand(queryCommand.ToString());
            CLIQAPIResponseCommand responseCommand = queryCommand.Send();
            LogManager.LogCommand(responseCommand.ToString());
            responseCommand.Result.ThrowException();
        }

        /// <summary>
        /// The payload is the task mark word, byte 0x04, the cylinder FCode byte, group word and
        /// UID word, then byte 0x85 and the key's FCode byte, group word and UID word. Only that
        /// 0x85 byte separates it from the two delete commands, which are built the same way.
        /// </summary>
        private CLIQAPIQueryCommand BuildQueryCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            AddWordToData((ushort)TaskMark);
            AddByteToData(0x04);
            AddByteToData((byte)CylinderFCode);
            // Group and UID are int but are sent as ushort, so values outside 0 to 65535 wrap. A
            // group of 70000 goes out as 4464, and -1 goes out as 65535.
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            AddByteToData(0x85);
            // The FCode enum is cast straight to byte, so its underlying value has to fit in eight
            // bits to arrive unchanged.
            AddByteToData((byte)ElectronicKeyFCode);
            AddWordToData((ushort)ElectronicKeyGroup);
            AddWordToData((ushort)ElectronicKeyUID);

            return new CLIQAPIQueryCommand(pdPort, 0x4A, CommandData, SessionKey);
        }
    }

}
