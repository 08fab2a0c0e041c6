/*
 * Wraps an opaque byte array as job extra data and round-trips it through Serializer. Deserialize
 * adopts the array reference from the read instance rather than copying its bytes.
 */
using System.IO;

using ElvoTor.DataModel.Base;

namespace ElvoTor.DataModel.SubModel.AuditTrails
{
    [System.Serializable]
    public class JobExtraDataSyncCOptions : JobExtraData
    {
        public JobExtraDataSyncCOptions()
        {
            // Starts from an empty array rather than null, so reading COptions on a new object
            // gives a length of zero.
            COptions = new byte[0];
        }
        public JobExtraDataSyncCOptions(byte[] cOptions)
        {
            COptions = cOptions;
        }

        public byte[] COptions { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            var jobSyncCOptions = (JobExtraDataSyncCOptions)Serializer.Deserialize(stream);
            COptions = jobSyncCOptions.COptions;
        }
    }
}
