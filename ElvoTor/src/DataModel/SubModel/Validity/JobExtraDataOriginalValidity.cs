/*
 * Records a key's validity settings as job extra data: its mode, whether a schedule is used and
 * the optional from and to bounds. The key constructor copies those four values. The object is
 * round-tripped through Serializer, and Deserialize copies the four values from the read instance.
 */
using System;
using System.IO;

using ElvoTor.DataModel.Base;
using ElvoTor.Types.Keys;

namespace ElvoTor.DataModel.SubModel.Validity
{
    [Serializable]
    public class JobExtraDataOriginalValidity : JobExtraData
    {
        /// <summary>
        /// The parameterless form leaves UseSchedule false and both bounds null until Deserialize
        /// or the setters fill them.
        /// </summary>
        public JobExtraDataOriginalValidity() { }
        public JobExtraDataOriginalValidity(ElectronicKey originalKey)
        {
            ValidityMode = originalKey.ValidityMode;
            UseSchedule = originalKey.UseSchedule;
            ValidityFrom = originalKey.ValidityFrom;
            ValidityTo = originalKey.ValidityTo;
        }

        public KeyValidityMode ValidityMode { get; set; }
        public bool UseSchedule { get; set; }
        public DateTime? ValidityFrom { get; set; }
        public DateTime? ValidityTo { get; set; }

        public override byte[] Serialize()
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, this);
            return stream.ToArray();
        }
        public override void Deserialize(byte[] data)
        {
            MemoryStream stream = new MemoryStream(data);
            var jobOriginalValidity = (JobExtraDataOriginalValidity)Serializer.Deserialize(stream);

            ValidityMode = jobOriginalValidity.ValidityMode;
            UseSchedule = jobOriginalValidity.UseSchedule;
            ValidityFrom = jobOriginalValidity.ValidityFrom;
            ValidityTo = jobOriginalValidity.ValidityTo;
        }
    }
}
