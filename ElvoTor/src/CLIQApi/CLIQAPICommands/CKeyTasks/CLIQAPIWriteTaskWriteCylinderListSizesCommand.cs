/*
 * Sends a command 0x4A request that carries a cylinder address followed by a set of list sizes
 * taken from a CLIQAPIWriteCylinderListSizes value. The constructor stores everything in
 * properties, including an ASIC version number that only affects the payload length. Send has
 * BuildQueryCommand rebuild the inherited command data, then logs and sends the query. Any failure
 * in the result is raised as an exception, and no reply data is read or returned.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{
    public class CLIQAPIWriteTaskWriteCylinderListSizesCommand : CLIQAPICommand
    {

        /// <summary>
        /// CylinderListSizes is stored without a check. BuildQueryCommand reads its members, so a
        /// null value fails there at Send time.
        /// </summary>
        public CLIQAPIWriteTaskWriteCylinderListSizesCommand(CLIQAPIFCode cylinderFCode, int cylinderGroup, int cylinderUID, CLIQAPIWriteCylinderListSizes cylinderListSizes, short taskMark, ProtectedBytes sessionKey, int cylinderAsicVersion)
        {
            SessionKey = sessionKey;
            CylinderFCode = cylinderFCode;
            CylinderGroup = cylinderGroup;
            CylinderUID = cylinderUID;
            CylinderListSizes = cylinderListSizes;
            TaskMark = taskMark;
            CylinderAsicVersion = cylinderAsicVersion;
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

        private CLIQAPIWriteCylinderListSizes _cylinderListSizes;
        public CLIQAPIWriteCylinderListSizes CylinderListSizes
        {
            get
            {
                return _cylinderListSizes;
            }
            set
            {
                _cylinderListSizes = value;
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

        private int _cylinderAsicVersion;
        public int CylinderAsicVersion
        {
            get
            {
                return _cylinderAsicVersion;
            }
            set
            {
                _cylinderAsicVersion = value;
            }
        }



        /// <summary>
        /// Failures reach the caller as exceptions from Result.ThrowException. A normal return
        /// means the response carried no error, and the response body is ignored.
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIQueryCommand queryCommand = BuildQueryCommand(pdPort);

            LogManager.LogCommand("cmdWriteCylinderList", false);
            LogManager.LogCommand(queryCommand.ToString());
            CLIQAPIResponseCommand responseCommand = queryCommand.Send();
            LogManager.LogCommand(responseCommand.ToString());
            responseCommand.Result.ThrowException();
        }

        private CLIQAPIQueryCommand BuildQueryCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // The cylinder part matches the other write commands: task mark word, 0x04, FCode
            // byte, group word and UID word, with int values truncated to 16 bits, so a UID of
            // 70000 is sent as 4464.
            AddWordToData((ushort)TaskMark);
            AddByteToData(0x04);
            AddByteToData((byte)CylinderFCode);
            AddWordToData((ushort)CylinderGroup);
            AddWordToData((ushort)CylinderUID);
            // Selector 0x3C introduces the size block instead of a second key address.
            AddByteToData(0x3C);
            // The four sizes go out in a fixed order, LOAK, LOUK, NAT then FAT, followed by a zero
            // word.
            AddWordToData(CylinderListSizes.LOAKMaxSize);
            AddWordToData(CylinderListSizes.LOUKMaxSize);
            AddWordToData(CylinderListSizes.NATMaxSize);
            AddWordToData(CylinderListSizes.FATMaxSize);
            AddWordToData(0);
            // Only version 2 gets the extra SysLog size word. Versions 1, 3 or any other value
            // send the block ending at the zero word, so the payload is one word shorter for them.
            if (CylinderAsicVersion == 2)
                AddWordToData(CylinderListSizes.SysLogMaxSize);

            // The session key is handed on unchanged to the query command.
            return new CLIQAPIQueryCommand(pdPort, 0x4A, CommandData, SessionKey);
        }
    }

}
