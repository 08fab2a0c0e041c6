/*
 * Builds and sends the write command for one advanced schedule slot of a key, using the session
 * key the constructor receives. GetCommand encodes the slot as a leading value, then two 16-bit
 * words for the start and end, then the slot index byte. An unconfigured slot and an empty slot
 * are each marked with fixed 0xFFFF values. A configured slot packs its weekday into the top four
 * bits of each word and the CLIQ time into the rest. Send logs the query and the response and only
 * checks the result code.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Time
{

    /// <summary>
    /// Command for CLIQAPIWriteKeyAdvancedScheduleSlotCommand
    /// </summary>
    public class CLIQAPIWriteKeyAdvancedScheduleSlotCommand : CLIQAPICommand
    {

        #region Public Properties

        /// <summary>
        /// Gets or sets Slot
        /// </summary>
        public KeyAdvancedScheduleSlot Slot { get; set; }

        /// <summary>
        /// Gets or sets SlotIndex1B
        /// </summary>
        public byte SlotIndex1B { get; set; }

        /// <summary>
        /// Gets or sets SessionKey
        /// </summary>
        public ProtectedBytes SessionKey { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public CLIQAPIWriteKeyAdvancedScheduleSlotCommand(KeyAdvancedScheduleSlot slot, byte slotIndex1B, ProtectedBytes sessionKeyA3)
        {
            Slot = slot;
            SlotIndex1B = slotIndex1B;
            SessionKey = sessionKeyA3;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Sends the command to the CLIQ AP and waits for a response
        /// </summary>
        public void Send(CLIQAPIPDPort pdPort)
        {
            // The query is built before logging so that its full contents can be logged.
            CLIQAPIQueryCommand Command = GetCommand(pdPort);
            LogManager.LogCommand("Write time slot to key via CLIQ API", false);
            LogManager.LogCommand(Command.ToString(), true);
            CLIQAPIResponseCommand Response = Command.Send();
            LogManager.LogCommand(Response.ToString(), true);
            // The response data is not inspected; only an error result raises an exception.
            Response.Result.ThrowException();

        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Get command
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private CLIQAPIQueryCommand GetCommand(CLIQAPIPDPort port)
        {
            // Each call rebuilds the payload from scratch, so resending does not append to the
            // earlier data.
            ClearData();

            // This is tested before IsSlotEmpty, so a slot of Always with no times is sent as
            // fully 0xFFFF.
            if (IsTimeSlotUnconfigured())
            {
                AddIntegerToData(0xFFFF);
                AddWordToData(0xFFFF);
                AddWordToData(0xFFFF);
            }
            else
            {
                // Marks a configured slot. An empty slot still sends 0xFFFF for both words.
                AddIntegerToData(0x0000);
                if (IsSlotEmpty())
                {
                    AddWordToData(0xFFFF);
                    AddWordToData(0xFFFF);
                }
                else
                {
                    // Both times must have values here; a null time throws in GetSlotData.
                    AddWordToData(GetSlotData(Slot.FromDayOfWeek, Slot.FromTime));
                    AddWordToData(GetSlotData(Slot.ToDayOfWeek, Slot.ToTime));
                }
            }

            // The slot index always comes last, after the slot words.
            AddByteToData(SlotIndex1B);

            // The session key is passed along with the query.
            return new CLIQAPIQueryCommand(port, 0x42, CommandData, SessionKey);
        }

        /// <summary>
        /// Only FromDayOfWeek is checked, so a slot with a None start day is empty whatever its end
        /// day and times.
        /// </summary>
        private bool IsSlotEmpty()
        {
            if (Slot.FromDayOfWeek == ScheduleDayOfWeek.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// All three conditions must hold; an Always slot with any time set is encoded like a
        /// normal slot.
        /// </summary>
        private bool IsTimeSlotUnconfigured()
        {
            if (Slot.FromDayOfWeek == ScheduleDayOfWeek.Always && Slot.FromTime == null && Slot.ToTime == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Packs the weekday value plus one into bits 12 to 15 and ORs in the CLIQ time. For
        /// example, a weekday value of 2 gives 3 &lt;&lt; 12 = 0x3000, which is combined with
        /// whatever GetCLIQTime returns.
        /// </summary>
        private ushort GetSlotData(ScheduleDayOfWeek day, System.DateTime? time)
        {
            CLIQDateTime CLIQDateTimeObj = new CLIQDateTime();
            // Bits shifted above bit 15 are lost in the ushort cast, so this holds only weekday
            // values up to 14.
            ushort dayOfWeekBits = (ushort)(((byte)day + 1) << 12);
            ushort timeBits = CLIQDateTimeObj.GetCLIQTime(time.Value);
            return (ushort)(dayOfWeekBits | timeBits);
        }

        #endregion

    }
}
