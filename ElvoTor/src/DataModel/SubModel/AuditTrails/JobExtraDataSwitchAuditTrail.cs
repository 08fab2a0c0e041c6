/*
 * Carries a single on/off flag for the audit trail as job extra data. Serialize writes this object
 * through Serializer, and Deserialize reads an instance back and copies its flag here.
 */
using System.IO;

using ElvoTor.DataModel.Base;

namespace ElvoTor.DataModel.SubModel.AuditTrails
{
    [System.Serializable]
    public class JobExtraDataSwitchAuditTrail : JobExtraData
    {
        /// <summary>
        /// The parameterless form leaves the audit trail switched off.
        /// </summary>
        public JobExtraDataSwitchAuditTrail()
        {
            EnableAuditTrail = false;
        }
        public JobExtraDataSwitchAuditTrail(bool enableAuditTrail)
        {
            EnableAuditTrail = enableAuditTrail;
        }

        public bool EnableAuditTrail { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            var jobSwitchAT = (JobExtraDataSwitchAuditTrail)Serializer.Deserialize(stream);
            EnableAuditTrail = jobSwitchAT.EnableAuditTrail;
        }
    }
}
