/*
 * Holds the filter a job applies to audit-trail events and turns it into bytes and back through
 * the shared Serializer. Each constructor picks one AuditTrailFilterMode and fills only the fields
 * that mode uses, zeroing or nulling the rest. Deserialize then copies every field from a freshly
 * read instance into this one.
 */
using System;
using System.IO;

using ElvoTor.DataModel.Base;
using ElvoTor.Types.AuditTrail;

namespace ElvoTor.DataModel.SubModel.AuditTrails
{
    [System.Serializable]
    public class JobExtraDataAuditTrailFilter : JobExtraData
    {
        public JobExtraDataAuditTrailFilter()
        {
            FilterMode = AuditTrailFilterMode.Complete;
            NumberOfLastEvents = 0;
            FromDate = null;
            ToDate = null;
        }
        /// <summary>
        /// Sets the mode to NumberLastEvents and stores the count as given, with no check for zero
        /// or negative values.
        /// </summary>
        public JobExtraDataAuditTrailFilter(int numberOfLastEvents)
        {
            FilterMode = AuditTrailFilterMode.NumberLastEvents;
            NumberOfLastEvents = numberOfLastEvents;
            FromDate = null;
            ToDate = null;
        }
        /// <summary>
        /// Either bound may be null, and both are stored as given, with no ordering check between
        /// them.
        /// </summary>
        public JobExtraDataAuditTrailFilter(DateTime? fromDate, DateTime? toDate)
        {
            FilterMode = AuditTrailFilterMode.SpecificDates;
            NumberOfLastEvents = 0;
            FromDate = fromDate;
            ToDate = toDate;
        }

        public AuditTrailFilterMode FilterMode { get; set; }
        public int NumberOfLastEvents { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            var jobFilterAT = (JobExtraDataAuditTrailFilter)Serializer.Deserialize(stream);
            FilterMode = jobFilterAT.FilterMode;
            NumberOfLastEvents = jobFilterAT.NumberOfLastEvents;
            FromDate = jobFilterAT.FromDate;
            ToDate = jobFilterAT.ToDate;
        }
    }
}
