/*
 * Sends a command 0x4A request built from a cylinder address and an electronic key address, with
 * the key part tagged by selector byte 0x83. The constructor only stores values in properties.
 * Send has BuildQueryCommand rebuild the inherited command data from them, logs and sends the
 * query, and then raises any failure found in the result. No data is read back from the reply, and
 * nothing is returned.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskDeleteKeyFromLOAKCommand : CLIQAPICommand
    {

        /// <summary>
        /// Takes the same arguments in the same order as the two LOUK commands. Because values are
        /// only stored here, later property changes still reach the payload.
        /// </summary>
        public CLIQAPIWriteTaskDeleteKeyFromLOAKCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID, short taskMark, ProtectedBytes sessionKey)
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
        /// Errors surface only as exceptions from Result.ThrowException. No result object is built,
        /// and the response is neither decrypted nor inspected.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand queryCommand = BuildQueryCommand(pdPort);

            LogManager.LogCommand("cmdUpdateLOAKRead", false);
            LogManager.LogCommand(queryCommand.ToString());
            CLIQAPIResponseCommand responseCommand = queryCommand.Send();
            LogManager.LogCommand(responseCommand.ToString());
            responseCommand.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildQueryCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // TaskMark is a short cast to ushort, which keeps its bits, so -2 is sent as 65534.
            AddWordToData((ushort)TaskMark);
            AddByteToData(0x04);
            AddByteToData((byte)CylinderFCode);
            // Group and UID ints are truncated to 16 bits on the way out. A UID of 65536 is sent
            // as 0, and 65537 is sent as 1.
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            // This selector is the only payload byte that differs from the LOUK commands, which
            // use 0x85 and 0x86 with the same 0x4A command code and field order.
            AddByteToData(0x83);
            // The key FCode is cast straight to byte, so an enum value above 255 would lose its
            // high bits.
            AddByteToData((byte)ElectronicKeyFCode);
            AddWordToData((ushort)ElectronicKeyGroup);
            AddWordToData((ushort)ElectronicKeyUID);

            // The session key is passed unchanged to the query command. This class does no
            // encryption of its own.
            return new CLIQAPIQueryCommand(pdPort, 0x4A, CommandData, SessionKey);
        }
    }

}
