/*
 * Holds the settings for choosing audit trail events. Each constructor sets a filter mode and
 * fills only the fields that mode uses. Unused fields keep their defaults: NumberOfEvents stays 0
 * and both dates stay null.
 */
using System;

namespace ElvoTor.Types.AuditTrail
{
    public class AuditTrailFilterInformation
    {
        public AuditTrailFilterInformation()
        {
            Mode = AuditTrailFilterMode.Complete;
        }
        public AuditTrailFilterInformation(int numberOfEvents)
        {
            Mode = AuditTrailFilterMode.NumberLastEvents;
            NumberOfEvents = numberOfEvents;
            return;
        }
        public AuditTrailFilterInformation(DateTime? fromDateTime, DateTime? toDateTime)
        {
            // Either bound may be null, and nothing checks that FromDateTime comes before
            // ToDateTime.
            Mode = AuditTrailFilterMode.SpecificDates;
            FromDateTime = fromDateTime;
            ToDateTime = toDateTime;
            return;
        }
        public AuditTrailFilterMode Mode { get; set; }
        public int NumberOfEvents { get; set; }
        public DateTime? FromDateTime { get; set; }
        public DateTime? ToDateTime { get; set; }
    }
}
