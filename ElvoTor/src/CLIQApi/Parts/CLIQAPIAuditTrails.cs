using System;
using System.Collections.Generic;
using ElvoTor.CLIQApi.CLIQAPICommands.AuditTrails;
using ElvoTor.CLIQApi.Exceptions.Base;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Reads the audit trail of a key event by event, from number 1 on, until the key reports
    /// no more events.
    /// </summary>
    public class CLIQAPIAuditTrails : CLIQAPIBase, ICLIQAPIAuditTrails
    {
        private ICLIQAPISettings _CLIQApiSettings;

        public CLIQAPIAuditTrails()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        /// <summary>
        /// Returns null when cancelationAction asks to stop. The last-events filter stops after
        /// that many events; the dates filter keeps the events between its bounds.
        /// </summary>
        public List<CLIQAPIAuditTrailEventInformation> ReadKeyAuditTrail(CLIQAPIPDPort pdPort, AuditTrailFilterInformation filterInformation, Func<bool> cancelationAction)
        {
            var events = new List<CLIQAPIAuditTrailEventInformation>();

            for (ushort auditNumber = 1; auditNumber < ushort.MaxValue; auditNumber++)
            {
                if (cancelationAction != null && cancelationAction())
                {
                    return null;
                }

                if (filterInformation != null && filterInformation.Mode == AuditTrailFilterMode.NumberLastEvents
                    && events.Count >= filterInformation.NumberOfEvents)
                {
                    break;
                }

                CLIQAPIAuditTrailEventInformation auditTrailEvent;
                try
                {
                    auditTrailEvent = new CLIQAPIReadAuditTrailCommand(auditNumber, this.CLIQApiSettings.SessionKeyA3).Send(pdPort);
                }
                catch (CLIQAPIBaseException ex)
                {
                    // The key answers past its last event with an error.
                    LogManager.LogException(ex);
                    break;
                }

                if (filterInformation != null && filterInformation.Mode == AuditTrailFilterMode.SpecificDates
                    && ((filterInformation.FromDateTime.HasValue && auditTrailEvent.DateTime < filterInformation.FromDateTime.Value)
                        || (filterInformation.ToDateTime.HasValue && auditTrailEvent.DateTime > filterInformation.ToDateTime.Value)))
                {
                    continue;
                }

                events.Add(auditTrailEvent);
            }

            return events;
        }
    }
}
