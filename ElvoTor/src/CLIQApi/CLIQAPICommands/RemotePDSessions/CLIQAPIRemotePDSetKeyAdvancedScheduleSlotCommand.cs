/*
 * Builds the request that sets one advanced schedule slot on a key, as bytes for the key port.
 * After the session header it writes three slot fields and then the slot index byte. IsAlwaysSlot
 * and IsVoidSlot choose one of three encodings. An always slot writes 0xFFFF in all three fields.
 * A void slot writes 0 and then two 0xFFFF words. Any other slot writes 0 and then packed
 * day-and-time words for its start and end.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.RemotePDSessions
{
    public class CLIQAPIRemotePDSetKeyAdvancedScheduleSlotCommand : CLIQAPICommand
    {
        public CLIQAPIRemotePDSetKeyAdvancedScheduleSlotCommand(DateTime securedSessionTime, int securedSessionCommandIndex, ProtectedBytes kProgSession, KeyAdvancedScheduleSlot slot, byte slotIndex1B)
        {
            SecuredSessionTime = securedSessionTime;
            KProgSession = kProgSession;
            SecuredSessionCommandIndex = securedSessionCommandIndex;
            Slot = slot;
            SlotIndex = slotIndex1B;
        }

        #region Properties

        public DateTime SecuredSessionTime { get; set; }
        public ProtectedBytes KProgSession { get; set; }
        public int SecuredSessionCommandIndex { get; set; }
        public KeyAdvancedScheduleSlot Slot { get; set; }
        public byte SlotIndex { get; set; }

        #endregion

        #region Methods

        public byte[] GetBytes()
        {
            CLIQAPIQueryCommand cmd = CreateCLIQAPICommand(CLIQAPIPDPort.Key);
            ServiceLocator.Current.GetService<ILogManager>().LogTechnical("GetBytes() called. Command: " + cmd.ToString());
            LogManager.LogCommand("Set key standard schedule", false);
            LogManager.LogCommand(cmd.ToString(), true);
            return cmd.GetBytes();
        }

        private CLIQAPIQueryCommand CreateCLIQAPICommand(CLIQAPIPDPort destinationPort)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ClearData();
            ushort SecuredSessionDate = cliqDateTime.GetCLIQDate(this.SecuredSessionTime);
            ushort SecuredSessionTime = cliqDateTime.GetCLIQTime(this.SecuredSessionTime);
            byte SecuredSessionTimeSec = (byte)(this.SecuredSessionTime.Second);
            AddWordToData(SecuredSessionDate);
            AddWordToData(SecuredSessionTime);
            AddByteToData(SecuredSessionTimeSec);
            AddWordToData((ushort)SecuredSessionCommandIndex);
            // A slot counts as always only when both times are null. An Always slot with a
            // FromTime or ToTime goes to the packed branch, where Always is used as its day value.
            if (IsAlwaysSlot())
            {
                AddIntegerToData(0xFFFF);
                AddWordToData(0xFFFF);
                AddWordToData(0xFFFF);
            }
            else
            {
                AddIntegerToData(0);
                if (IsVoidSlot())
                {
                    AddWordToData(0xFFFF);
                    AddWordToData(0xFFFF);
                }
                else
                {
                    // Both times must be set here, because GetCLIQScheduleDateTimeFromSlot reads
                    // time.Value and throws InvalidOperationException on null.
                    AddWordToData(GetCLIQScheduleDateTimeFromSlot(Slot.FromDayOfWeek, Slot.FromTime));
                    AddWordToData(GetCLIQScheduleDateTimeFromSlot(Slot.ToDayOfWeek, Slot.ToTime));
                }
            }

            // The slot index is the 1-based value passed in as slotIndex1B. It is written as
            // given, with no range check.
            AddByteToData(SlotIndex);
            return new CLIQAPIQueryCommand(destinationPort, (byte)CLIQAPICommandType.CLIQAPI_PD_COMMAND_SET_STANDARD_SCHEDULE, CommandData, KProgSession);
        }

        /// <summary>
        /// A slot is void only when its start day is None. ToDayOfWeek and both times are not
        /// checked.
        /// </summary>
        private bool IsVoidSlot()
        {
            if (Slot.FromDayOfWeek == ScheduleDayOfWeek.None)
            {
                return true;
            }
            return false;
        }

        private bool IsAlwaysSlot()
        {
            if (Slot.FromDayOfWeek == ScheduleDayOfWeek.Always)
            {
                if ((Slot.FromTime == null) && (Slot.ToTime == null))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Packs a day and a time into one word. The enum value plus one goes into bits 12 and up,
        /// and the CLIQ time is ORed into the low bits. For example, a day value of 2 gives 3
        /// &lt;&lt; 12 = 0x3000, and a time word of 0x021C then gives 0x321C. The two parts stay
        /// apart only while the time is below 0x1000. A day value of 15 or more gives 16 &lt;&lt;
        /// 12 = 0x10000, which the ushort cast turns into 0.
        /// </summary>
        private ushort GetCLIQScheduleDateTimeFromSlot(ScheduleDayOfWeek dow, DateTime? time)
        {
            CLIQDateTime cliqDateTime = new CLIQDateTime();
            ushort week = (ushort)((((byte)dow) + 1) << 12);
            ushort t = cliqDateTime.GetCLIQTime(time.Value);
            return (ushort)(week | t);
        }

        #endregion
    }
}
