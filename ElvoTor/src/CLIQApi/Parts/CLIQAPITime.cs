using System;
using ElvoTor.CLIQApi.CLIQAPICommands.Time;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Requests and sets the time on the PD device.
    /// </summary>
    public class CLIQAPITime : CLIQAPIBase, ICLIQAPITime
    {
        /// <summary>
        /// Resolved on first use through the service locator rather than in the constructor, so the
        /// settings service only has to be registered before the first command is sent.
        /// </summary>
        private ICLIQAPISettings _CLIQApiSettings;

        /// <summary>
        /// Requests and sets the time on the PD device.
        /// </summary>
        public CLIQAPITime()
        {
        }

        /// <summary>
        /// Caches the first resolved instance, so later changes to the registration are not seen by
        /// this object.
        /// </summary>
        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        /// <summary>
        /// Gets the time from the PD device.
        /// </summary>
        /// <returns>Datetime of the time on the PD device.</returns>
        public DateTime GetTime(CLIQAPIPDPort pdPort)
        {
            var cmd = new CLIQAPIReadTimeCommand();
            return cmd.Send(pdPort);
        }

        public void GetOperationalSchedule(CLIQAPIPDPort pdPort, int index, ElectronicKey electronicKey, KeyStandardSchedule keyStandardSchedule)
        {
            var cmd = new CLIQAPIOperationalScheduleCommand();
            cmd.Send(pdPort, index, electronicKey, keyStandardSchedule);
        }

        /// <summary>
        /// Sets the time on the PD device.
        /// </summary>
        public void SetTime(CLIQAPIPDPort pdPort, DateTime dateTime)
        {
            // Plain time writes use SessionKeyA3 and always pass 0x00 as the second argument; only
            // the key differs between the SetTime overloads.
            var cmd = new CLIQAPIWriteTimeCommand(dateTime, 0x00, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Sets the time on the PD device using specified encryption key.
        /// </summary>
        public void SetTime(CLIQAPIPDPort pdPort, DateTime dateTime, ProtectedBytes encryptionKey)
        {
            // The caller chooses the key here, so it must match the session the device on that
            // port expects.
            var cmd = new CLIQAPIWriteTimeCommand(dateTime, 0x00, encryptionKey);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// Sets the time on the PD device using SessionKeyA2.
        /// </summary>
        public void SetCKeyTime(CLIQAPIPDPort pdPort, DateTime dateTime)
        {
            // Key-port writes need a separate A2 key; every other port uses SessionKeyA2.
            ProtectedBytes encryptionKey = this.CLIQApiSettings.SessionKeyA2;
            if (pdPort == CLIQAPIPDPort.Key)
            {
                encryptionKey = this.CLIQApiSettings.SessionKeyA2PortKey;
            }

            var cmd = new CLIQAPIWriteTimeCommand(dateTime, 0x00, encryptionKey);
            cmd.Send(pdPort);
        }

        public void SetKeyStandardSchedule(CLIQAPIPDPort pdPort, KeyStandardSchedule scheduleData)
        {
            // Schedule, validity and DST writes all use SessionKeyA3, whatever the port.
            var cmd = new CLIQAPIWriteKeyStandardScheduleCommand(scheduleData, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        /// <summary>
        /// slotIndex1B is passed through unchanged, so the caller must supply the index in the form
        /// the command expects.
        /// </summary>
        public void SetKeyAdvancedScheduleSlot(CLIQAPIPDPort pdPort, KeyAdvancedScheduleSlot slot, byte slotIndex1B)
        {
            var cmd = new CLIQAPIWriteKeyAdvancedScheduleSlotCommand(slot, slotIndex1B, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void SetKeyValidity(CLIQAPIPDPort pdPort, KeyValidityMode validityMode, DateTime? fromDateTime, DateTime? toDateTime)
        {
            // Either bound may be null; how a null bound is encoded is left to the command for the
            // given validity mode.
            var cmd = new CLIQAPIWriteKeyValidityCommand(validityMode, fromDateTime, toDateTime, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }

        public void SetDST(CLIQAPIPDPort pdPort, DateTime? dstSummer, DateTime? dstWinter)
        {
            // A null summer or winter date is passed through to the command as is.
            var cmd = new CLIQAPIWriteDSTCommand(dstSummer, dstWinter, this.CLIQApiSettings.SessionKeyA3);
            cmd.Send(pdPort);
        }
    }
}
