/*
 * Sends a command 0x4A request combining a cylinder address with an electronic key address, where
 * the key part carries selector byte 0x86. Values come from plain properties set by the
 * constructor. Send has BuildQueryCommand rewrite the inherited command data from them, then logs
 * the query and its response. Any failure carried in the result is raised as an exception, and
 * nothing else is taken from the reply.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskDeleteKeyFromLOUKCommand : CLIQAPICommand
    {

        /// <summary>
        /// Parameter order matches the LOAK delete and LOUK add commands, so a swapped call
        /// compiles silently because most arguments share the int type.
        /// </summary>
        public CLIQAPIWriteTaskDeleteKeyFromLOUKCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIFCode electronicKeyFCode, int electronicKeyGroup, int electronicKeyUID, short taskMark, ProtectedBytes sessionKey)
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
        /// The caller sees an error only as an exception from Result.ThrowException, since the
        /// method returns nothing and does not decrypt or read the response data.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand queryCommand = BuildQueryCommand(pdPort);

            LogManager.LogCommand("cmdUpdateLOUKRead", false);
            LogManager.LogCommand(queryCommand.ToString());
            CLIQAPIResponseCommand responseCommand = queryCommand.Send();
            LogManager.LogCommand(responseCommand.ToString());
            responseCommand.Result.ThrowException();
        }

        /// <summary>
        /// The field order is fixed: task mark word, 0x04, cylinder FCode byte, group word, UID
        /// word, 0x86, then key FCode byte, group word and UID word. Reordering these lines changes
        /// what the receiver parses.
        /// </summary>
        private CLIQAPIQueryCommand BuildQueryCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // A negative task mark keeps its bit pattern through the ushort cast, so -1 goes out
            // as 65535.
            AddWordToData((ushort)TaskMark);
            AddByteToData(0x04);
            AddByteToData((byte)CylinderFCode);
            // Only the low 16 bits of the int group and UID are kept. A group of 65540 is sent as
            // 4.
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            // This selector byte is what distinguishes the request from the 0x85 and 0x83 variants
            // built with the same code.
            AddByteToData(0x86);
            // Casting the FCode enum to byte drops any bits above the lowest eight.
            AddByteToData((byte)ElectronicKeyFCode);
            AddWordToData((ushort)ElectronicKeyGroup);
            AddWordToData((ushort)ElectronicKeyUID);

            return new CLIQAPIQueryCommand(pdPort, 0x4A, CommandData, SessionKey);
        }
    }

}
