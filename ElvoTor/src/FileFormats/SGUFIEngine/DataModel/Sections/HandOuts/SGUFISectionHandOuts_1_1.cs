/*
 * Extends the version 1.0 HandOuts record with two dates added in version 1.1. Read gets the 1.0
 * fields through the base class first, then reads the new dates only if CanReadMoreFields allows
 * version 1.1.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts
{
    [SGUFISectionDataClass(Types.SGUFISectionType.HandOuts, 1, 1)]
    public class SGUFISectionHandOuts_1_1 : SGUFISectionHandOuts_1_0
    {
        private DateTime inDate;
        public DateTime InDateTime
        {
            get { return inDate; }
            set { inDate = value; }
        }


        private DateTime outDate;
        public DateTime OutDateTime
        {
            get { return outDate; }
            set { outDate = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            // OutDateTime comes before InDateTime in the stream, the reverse of the order the
            // properties are declared in.
            OutDateTime = reader.ReadDateTime();
            InDateTime = reader.ReadDateTime();
        }
    }
}
