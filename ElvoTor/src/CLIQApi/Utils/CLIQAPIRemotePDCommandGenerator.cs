using ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Builds the frames of a remote PD session for the key port, to be sent later by a remote
    /// programming device. The session is opened under Krm and each further command carries the
    /// session key and its index in the session.
    /// </summary>
    public static class CLIQAPIRemotePDCommandGenerator
    {
        public static byte[] GenerateOpenSessionCommand(ProtectedBytes krm, DateTime sessionTime, ProtectedBytes sessionKey)
        {
            return new CLIQAPIRemotePDOpenSessionCommand(sessionTime, sessionKey, krm).GetBytes();
        }

        public static byte[] GenerateCloseSessionCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex)
        {
            return new CLIQAPIRemotePDCloseSessionCommand(sessionTime, commandIndex, sessionKey).GetBytes();
        }

        public static byte[] GenerateSetKeyValidityCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex, KeyValidityMode validityMode, DateTime? fromDateTime, DateTime? toDateTime)
        {
            return new CLIQAPIRemotePDSetKeyValidityCommand(sessionTime, commandIndex, sessionKey, validityMode, fromDateTime, toDateTime).GetBytes();
        }

        public static byte[] GenerateSetKeyStandardScheduleCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex, KeyStandardSchedule schedule)
        {
            return new CLIQAPIRemotePDSetKeyStandardScheduleCommand(sessionTime, commandIndex, sessionKey, schedule).GetBytes();
        }

        public static byte[] GenerateSetKeyAdvancedScheduleSlotCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex, KeyAdvancedScheduleSlot slot, byte slotIndex1B)
        {
            return new CLIQAPIRemotePDSetKeyAdvancedScheduleSlotCommand(sessionTime, commandIndex, sessionKey, slot, slotIndex1B).GetBytes();
        }

        public static byte[] GenerateDeleteLOALCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex)
        {
            return new CLIQAPIRemotePDDeleteLOALCommand(sessionTime, commandIndex, sessionKey).GetBytes();
        }

        public static byte[] GenerateAddCylToLOALCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex, int group, int uid, ProtectedBytes sid)
        {
            return new CLIQAPIRemotePDAddCylToLOALCommand(sessionTime, commandIndex, sessionKey, group, uid, sid).GetBytes();
        }

        public static byte[] GenerateReadAuditTrailCommand(DateTime sessionTime, ProtectedBytes sessionKey, int commandIndex, int numberOfLines)
        {
            return new CLIQAPIRemotePDReadAuditTrailCommand(sessionTime, commandIndex, sessionKey, numberOfLines).GetBytes();
        }
    }
}
