using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Schedules;
using System;
using System.Linq;
using System.Text;

namespace ElvoTor.Utils.KeySchedules
{
    /// <summary>
    /// Provide methods for converting data byte array to KeyStandardSchedule,
    /// KeyAdvancedSchedule objects and vice-versa.
    /// </summary>
    public class KeyScheduleUtils
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public KeyScheduleUtils() { }

        /// <summary>
        /// Convert object schedule data to bytes array
        /// </summary>
        /// <param name="scheduleMode"></param>
        /// <param name="scheduleData"></param>
        /// <returns></returns>
        public byte[] KeyScheduleDataToBytes(KeyScheduleMode scheduleMode, Object scheduleData)
        {
            // The caller must pass a scheduleData whose runtime type matches the mode, otherwise
            // the cast throws InvalidCastException.
            switch (scheduleMode)
            {
                case KeyScheduleMode.Standard:
                    {
                        return KeyStandardScheduleToBytes((KeyStandardSchedule)scheduleData);
                    }
                case KeyScheduleMode.Advanced:
                    {
                        return KeyAdvancedScheduleToBytes((KeyAdvancedSchedule)scheduleData);
                    }
            }

            // Any mode other than Standard or Advanced yields an empty array rather than an
            // exception, so callers cannot tell an unknown mode from an empty schedule by length
            // alone.
            return new byte[] { };
        }

        /// <summary>
        /// Convert byte array data to object schedule data
        /// </summary>
        /// <param name="scheduleMode"></param>
        /// <param name="scheduleData"></param>
        /// <returns></returns>
        public Object BytesToKeyScheduleData(KeyScheduleMode scheduleMode, byte[] scheduleData)
        {
            switch (scheduleMode)
            {
                case KeyScheduleMode.Standard:
                    {
                        return BytesToKeyStandardSchedule(scheduleData);
                    }
                case KeyScheduleMode.Advanced:
                    {
                        return BytesToKeyAdvancedSchedule(scheduleData);
                    }
            }

            // Unknown modes return null, so callers must null-check before casting the result.
            return null;
        }

        /// <summary>
        /// Simulate conversion of a standard schedule object into an advanced schedule object
        /// </summary>
        public KeyAdvancedSchedule SimulateKeyStandardScheduleForKeyAdvancedSchedule(KeyStandardSchedule scheduleData)
        {
            // Each enabled day becomes one slot that starts and ends on that same day; disabled
            // days produce no slot, so an all-disabled schedule gives zero slots.
            KeyAdvancedSchedule advancedScheduleData = new KeyAdvancedSchedule();

            if (scheduleData.Sunday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Sunday,
                    FromTime = scheduleData.Sunday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Sunday,
                    ToTime = scheduleData.Sunday.ToTime
                });
            }

            if (scheduleData.Monday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Monday,
                    FromTime = scheduleData.Monday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Monday,
                    ToTime = scheduleData.Monday.ToTime
                });
            }

            if (scheduleData.Tuesday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Tuesday,
                    FromTime = scheduleData.Tuesday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Tuesday, 
                    ToTime = scheduleData.Tuesday.ToTime
                });
            }

            if (scheduleData.Wednesday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Wednesday,
                    FromTime = scheduleData.Wednesday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Wednesday,
                    ToTime = scheduleData.Wednesday.ToTime
                });
            }

            if (scheduleData.Thursday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Thursday,
                    FromTime = scheduleData.Thursday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Thursday,
                    ToTime = scheduleData.Thursday.ToTime
                });
            }

            if (scheduleData.Friday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Friday,
                    FromTime = scheduleData.Friday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Friday,
                    ToTime = scheduleData.Friday.ToTime
                });
            }

            if (scheduleData.Saturday.Enabled)
            {
                advancedScheduleData.Slots.Add(new KeyAdvancedScheduleSlot()
                {
                    FromDayOfWeek = ScheduleDayOfWeek.Saturday,
                    FromTime = scheduleData.Saturday.FromTime,
                    ToDayOfWeek = ScheduleDayOfWeek.Saturday,
                    ToTime = scheduleData.Saturday.ToTime
                });
            }

            return advancedScheduleData;
        }

        /// <summary>
        /// Create a schedule time slot entity
        /// Default values: start with day of the week None, null time slot and end with day of
        /// the week None, null time slot
        /// </summary>
        /// <returns></returns>
        public KeyAdvancedScheduleSlot CreateNullKeyAdvancedScheduleSlot()
        {
            // Null times are written as 255 in both the hour and minute bytes when this slot is
            // serialized.
            return new KeyAdvancedScheduleSlot()
            {
                FromDayOfWeek = ScheduleDayOfWeek.None,
                FromTime = null,
                ToDayOfWeek = ScheduleDayOfWeek.None,
                ToTime = null
            };
        }

        /// <summary>
        /// Create a schedule that gives full time access to the key
        /// </summary>
        /// <returns></returns>
        public KeyStandardSchedule CreateFullAccessStandardSchedule()
        {
            // Only the hour and minute of these bounds reach the byte record: MinValue gives 00:00
            // and MaxValue gives 23:59.
            return new KeyStandardSchedule()
            {
                Sunday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue },
                Monday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue },
                Tuesday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue },
                Wednesday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue },
                Thursday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue },
                Friday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue },
                Saturday = new KeyStandardScheduleDay { Enabled = true, FromTime = DateTime.MinValue, ToTime = DateTime.MaxValue }
            };
        }

        /// <summary>
        /// Reset schedule data
        /// </summary>
        public void CleanScheduleData(KeyScheduleMode scheduleMode, Object scheduleData)
        {
            // The Advanced branch clears the existing list in place, so every holder of that
            // schedule object sees it emptied.
            if (scheduleMode == KeyScheduleMode.Advanced)
            {
                ((KeyAdvancedSchedule)scheduleData).Slots.Clear();
            }

            if (scheduleMode == KeyScheduleMode.Standard)
            {
                // The day objects are replaced rather than edited, so references to the old day
                // objects keep their previous values.
                KeyStandardSchedule standardSchedule = (KeyStandardSchedule)scheduleData;
                standardSchedule.Sunday = new KeyStandardScheduleDay();
                standardSchedule.Monday = new KeyStandardScheduleDay();
                standardSchedule.Tuesday = new KeyStandardScheduleDay();
                standardSchedule.Wednesday = new KeyStandardScheduleDay();
                standardSchedule.Thursday = new KeyStandardScheduleDay();
                standardSchedule.Friday = new KeyStandardScheduleDay();
                standardSchedule.Saturday = new KeyStandardScheduleDay();
            }
        }

        #region Private Methods

        /// <summary>
        /// Convert the KeyStandardSchedule into data about 7 days of the week with specific
        /// time access from each day.
        /// The sequence for saving is: 
        /// Time_1: 1 byte --> enabled
        /// Time_2: 2 bytes --> FromTime <hour,minute>
        /// Time_3: 2 bytes --> ToTime <hour,minute>
        /// --> Each day pass record 5 bytes * 7 days = 35 bytes
        /// </summary>
        /// <param name="scheduleData"></param>
        /// <returns></returns>
        private byte[] KeyStandardScheduleToBytes(KeyStandardSchedule scheduleData)
        {
            /*
            * Design rule: 
            * Day 1 (Sunday)
            * Day 2 (Monday)
            * Day 3 (Tuesday)
            * Day 4 (Wednesday)
            * Day 5 (Thursday)
            * Day 6 (Friday)
            * Day 7 (Saturday)
            * Time_1: 1 byte --> enabled
            * Time_2: 2 bytes --> FromTime <hour,minute>
            * Time_3: 2 bytes --> ToTime <hour,minute>
            * --> Each day pass record 5 bytes * 7 days = 35 bytes
            */

            byte[] scheduleDataInBytes = new byte[5 * 7]; // 5 bytes * 7 days

            // Each day takes a fixed 5-byte block in Sunday-to-Saturday order; Monday starts at
            // offset 5 and Saturday at 30, matching the offsets used in
            // BytesToKeyStandardSchedule.
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Sunday), 0, scheduleDataInBytes, 0, 5);
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Monday), 0, scheduleDataInBytes, 5, 5);
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Tuesday), 0, scheduleDataInBytes, 10, 5);
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Wednesday), 0, scheduleDataInBytes, 15, 5);
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Thursday), 0, scheduleDataInBytes, 20, 5);
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Friday), 0, scheduleDataInBytes, 25, 5);
            Array.Copy(StandardScheduleDayToBytes(scheduleData.Saturday), 0, scheduleDataInBytes, 30, 5);

            return scheduleDataInBytes;
        }

        /// <summary>
        /// Convert the KeyAdvancedSchedule into a sequence of time slot access
        /// from day1 to day7 of the week.
        /// The sequence for saving is: 
        /// FromDayOfWeek: 1 byte --> <day of week>
        /// FromTime: 2 bytes --> <hour,minute>
        /// ToDayOfWeek: 1 byte --> <day of week>
        /// ToTime: 2 bytes --> <hour,minute>
        /// --> Each slot record 6 bytes
        /// </summary>
        /// <param name="scheduleData"></param>
        /// <returns></returns>
        private byte[] KeyAdvancedScheduleToBytes(KeyAdvancedSchedule scheduleData)
        {
            /*
            * Design rule: 
            * Slot count (4 bytes) + array of time slots (1 byte --> <day of week>, 2 bytes --> <hour,minute>, twice)
            */
            int schedulesCount = scheduleData.Slots.Count;
            // The 4-byte slot count comes first, then 6 bytes per slot; for example, 3 slots give
            // 4 + 18 = 22 bytes.
            byte[] scheduleDataInBytes = new byte[4 + (schedulesCount * 6)]; // 6 bytes * record count
            // BitConverter uses machine byte order, which is little-endian on .NET Framework on
            // x86/x64, and BytesToKeyAdvancedSchedule reads it back the same way.
            Array.Copy(BitConverter.GetBytes(schedulesCount), 0, scheduleDataInBytes, 0, 4);

            int i = 4;
            for (int s = 0; s < schedulesCount; s++) // access all slots
            {
                Array.Copy(AdvancedScheduleToBytes(scheduleData.Slots[s]), 0, scheduleDataInBytes, i, 6); // 6 bytes for each slot
                i += 6;
            }

            return scheduleDataInBytes;
        }

        /// <summary>
        /// Convert day object (KeyStandardScheduleDay) into byte array
        /// </summary>
        /// <param name="scheduleDay"></param>
        /// <returns></returns>
        private byte[] StandardScheduleDayToBytes(KeyStandardScheduleDay scheduleDay)
        {
            byte[] scheduleDayInBytes = new byte[5];

            // Only a value of exactly 1 is read back as enabled.
            scheduleDayInBytes[0] = scheduleDay.Enabled ? (byte)1 : (byte)0;

            // Hour and minute are each stored in one byte; date and seconds are dropped, so
            // 14:05:59 is written as 14, 5.
            if (scheduleDay.FromTime != null)
            {
                scheduleDayInBytes[1] = (byte)((DateTime)scheduleDay.FromTime).Hour;
            }
            else
            {
                // 255 marks a missing time; it cannot be confused with a real hour (0–23) or
                // minute (0–59).
                scheduleDayInBytes[1] = 255;
            }
            if (scheduleDay.FromTime != null)
            {
                scheduleDayInBytes[2] = (byte)((DateTime)scheduleDay.FromTime).Minute;
            }
            else
            {
                scheduleDayInBytes[2] = 255;
            }
            if (scheduleDay.ToTime != null)
            {
                scheduleDayInBytes[3] = (byte)((DateTime)scheduleDay.ToTime).Hour;
            }
            else
            {
                scheduleDayInBytes[3] = 255;
            }
            if (scheduleDay.ToTime != null)
            {
                scheduleDayInBytes[4] = (byte)((DateTime)scheduleDay.ToTime).Minute;
            }
            else
            {
                scheduleDayInBytes[4] = 255;
            }

            return scheduleDayInBytes;
        }

        /// <summary>
        /// Convert slot object (KeyAdvancedScheduleSlot) into byte array
        /// </summary>
        /// <param name="scheduleSlot"></param>
        /// <returns></returns>
        private byte[] AdvancedScheduleToBytes(KeyAdvancedScheduleSlot scheduleSlot)
        {
            byte[] scheduleSlotInBytes = new byte[6];

            // The enum value is truncated to one byte, so the ScheduleDayOfWeek values must stay
            // within 0–255 to round-trip.
            scheduleSlotInBytes[0] = (byte)scheduleSlot.FromDayOfWeek;

            if (scheduleSlot.FromTime != null)
            {
                scheduleSlotInBytes[1] = (byte)((DateTime)scheduleSlot.FromTime).Hour;
            }
            else
            {
                scheduleSlotInBytes[1] = 255;
            }
            if (scheduleSlot.FromTime != null)
            {
                scheduleSlotInBytes[2] = (byte)((DateTime)scheduleSlot.FromTime).Minute;
            }
            else
            {
                scheduleSlotInBytes[2] = 255;  // 255=null
            }

            scheduleSlotInBytes[3] = (byte)scheduleSlot.ToDayOfWeek;

            if (scheduleSlot.ToTime != null)
            {
                scheduleSlotInBytes[4] = (byte)((DateTime)scheduleSlot.ToTime).Hour;
            }
            else
            {
                scheduleSlotInBytes[4] = 255;  // 255=null
            }
            if (scheduleSlot.ToTime != null)
            {
                scheduleSlotInBytes[5] = (byte)((DateTime)scheduleSlot.ToTime).Minute;
            }
            else
            {
                scheduleSlotInBytes[5] = 255;  // 255=null
            }

            return scheduleSlotInBytes;
        }

        /// <summary>
        /// Convert bytes into KeyStandardSchedule object
        /// </summary>
        /// <returns></returns>
        private KeyStandardSchedule BytesToKeyStandardSchedule(byte[] scheduleDataInBytes)
        {
            // The caller must supply at least 35 bytes; a shorter array throws
            // IndexOutOfRangeException.
            KeyStandardSchedule standardSchedule = new KeyStandardSchedule();

            standardSchedule.Sunday = BytesToScheduleDay(scheduleDataInBytes, 0);
            standardSchedule.Monday = BytesToScheduleDay(scheduleDataInBytes, 5);
            standardSchedule.Tuesday = BytesToScheduleDay(scheduleDataInBytes, 10);
            standardSchedule.Wednesday = BytesToScheduleDay(scheduleDataInBytes, 15);
            standardSchedule.Thursday = BytesToScheduleDay(scheduleDataInBytes, 20);
            standardSchedule.Friday = BytesToScheduleDay(scheduleDataInBytes, 25);
            standardSchedule.Saturday = BytesToScheduleDay(scheduleDataInBytes, 30);

            return standardSchedule;
        }

        /// <summary>
        /// Convert a specific day from data bytes into KeyStandardScheduleDay object
        /// </summary>
        /// <returns></returns>
        private KeyStandardScheduleDay BytesToScheduleDay(byte[] scheduleDataInBytes, int iDataArray)
        {
            KeyStandardScheduleDay day = new KeyStandardScheduleDay();
            // Times are rebuilt only for enabled days; a disabled day loses whatever times were
            // stored and comes back with null times.
            day.Enabled = (scheduleDataInBytes[iDataArray] == 1);
            if (day.Enabled)
            {
                // Times are rebuilt on DateTime.MinValue, so only the time of day is meaningful;
                // bytes 14 and 30 give 0001-01-01 14:30.
                day.FromTime = DateTime.MinValue;
                day.FromTime = ((DateTime)day.FromTime).AddHours(scheduleDataInBytes[iDataArray + 1]);
                day.FromTime = ((DateTime)day.FromTime).AddMinutes(scheduleDataInBytes[iDataArray + 2]);
            }
            else
            {
                day.FromTime = null;
            }
            if (day.Enabled)
            {
                day.ToTime = DateTime.MinValue;
                day.ToTime = ((DateTime)day.ToTime).AddHours(scheduleDataInBytes[iDataArray + 3]);
                day.ToTime = ((DateTime)day.ToTime).AddMinutes(scheduleDataInBytes[iDataArray + 4]);
            }
            else
            {
                day.ToTime = null;
            }
            return day;
        }

        /// <summary>
        /// Convert bytes into KeyAdvancedSchedule object
        /// </summary>
        /// <returns></returns>
        private KeyAdvancedSchedule BytesToKeyAdvancedSchedule(byte[] scheduleDataInBytes)
        {
            KeyAdvancedSchedule advancedSchedule = new KeyAdvancedSchedule();

            // A corrupt or oversized count makes the loop read past the array and throw; the array
            // must hold 4 + count * 6 bytes.
            int slotsCounter = BitConverter.ToInt32(scheduleDataInBytes, 0);

            int i = 4;
            for (int j = 0; j < slotsCounter; j++) // 6 bytes for each slot
            {
                KeyAdvancedScheduleSlot slot = BytesToAdvancedSchedule(scheduleDataInBytes, i);
                advancedSchedule.Slots.Add(slot);
                i += 6;
            }

            return advancedSchedule;
        }

        /// <summary>
        /// Convert a specific KeyAdvancedScheduleSlot from data bytes into KeyAdvancedScheduleSlot object
        /// </summary>
        /// <returns></returns>
        private KeyAdvancedScheduleSlot BytesToAdvancedSchedule(byte[] scheduleDataInBytes, int iDataArray)
        {
            // A time whose hour byte is 255 (the null marker written by the encoder) is read
            // back as null.
            KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot()
            {
                FromDayOfWeek = (ScheduleDayOfWeek)scheduleDataInBytes[iDataArray],
                FromTime = DateTime.MinValue
            };
            slot.FromTime = ((DateTime)slot.FromTime).AddHours(scheduleDataInBytes[iDataArray + 1]);
            slot.FromTime = ((DateTime)slot.FromTime).AddMinutes(scheduleDataInBytes[iDataArray + 2]);
            if (scheduleDataInBytes[iDataArray + 1] == 255)
            {
                slot.FromTime = null;
            }

            slot.ToDayOfWeek = (ScheduleDayOfWeek)scheduleDataInBytes[iDataArray + 3];
            slot.ToTime = DateTime.MinValue;
            slot.ToTime = ((DateTime)slot.ToTime).AddHours(scheduleDataInBytes[iDataArray + 4]);
            slot.ToTime = ((DateTime)slot.ToTime).AddMinutes(scheduleDataInBytes[iDataArray + 5]);
            if (scheduleDataInBytes[iDataArray + 4] == 255)
            {
                slot.ToTime = null;
            }

            return slot;
        }
        #endregion
    }
}
