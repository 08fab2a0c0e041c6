using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Reads and writes device clocks, key schedules, key validity and daylight saving settings.
    /// </summary>
    public interface ICLIQAPITime
    {
        /// <summary>
        /// Read time.
        /// </summary>
        /// <param name="pdPort">Device port to read time</param>
        /// <returns>The time of the device</returns>
        DateTime GetTime(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Reads the schedule for one day of the week from the device into the given key and
        /// schedule objects. The method returns nothing, so results arrive only through those
        /// arguments.
        /// </summary>
        void GetOperationalSchedule(CLIQAPIPDPort pdPort, int dayOfWeek, ElectronicKey electronicKey, 
            ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule keyStandardSchedule);

        /// <summary>
        /// Set time.
        /// </summary>
        /// <param name="pdPort">Device port to set time to</param>
        /// <param name="dateTime">Datetime to set</param>
        void SetTime(CLIQAPIPDPort pdPort, DateTime dateTime);
        
        /// <summary>
        /// Set time into the system.
        /// </summary>
        /// <param name="pdPort">Device port to set time to</param>
        /// <param name="dateTime">Datetime to set</param>
        void SetTime(CLIQAPIPDPort pdPort, DateTime dateTime, ProtectedBytes encryptionKey);

        /// <summary>
        /// Set ckey time.
        /// </summary>
        /// <param name="dateTime">Datetime to set</param>
        void SetCKeyTime(CLIQAPIPDPort pdPort, DateTime dateTime);

        /// <summary>
        /// Writes the standard schedule to the key on the given port.
        /// </summary>
        void SetKeyStandardSchedule(CLIQAPIPDPort pdPort, 
            ElvoTor.DataModel.SubModel.Schedules.KeyStandardSchedule scheduleData);
        /// <summary>
        /// The parameter name slotIndex1B suggests the slot index is one-based.
        /// </summary>
        void SetKeyAdvancedScheduleSlot(CLIQAPIPDPort pdPort, 
            ElvoTor.DataModel.SubModel.Schedules.KeyAdvancedScheduleSlot slot, byte slotIndex1B);
        /// <summary>
        /// Null bounds are accepted, since both dates are nullable.
        /// </summary>
        void SetKeyValidity(CLIQAPIPDPort pdPort, ElvoTor.Types.Keys.KeyValidityMode validityMode, 
            DateTime? fromDateTime, DateTime? toDateTime);
        /// <summary>
        /// Either DST date may be null.
        /// </summary>
        void SetDST(CLIQAPIPDPort pdPort, DateTime? dstSummer, DateTime? dstWinter);
    }
}
