/*
 * Adds two DateTime fields, InDateTime and OutDateTime, to the Persons record for version 1.4;
 * both are read through ReadDateTime after every field that the 1.3 class and its bases read.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons
{
    [SGUFISectionDataClass(SGUFISectionType.Persons, 1, 4)]
    public class SGUFISectionPersons_1_4 : SGUFISectionPersons_1_3
    {

        public SGUFISectionPersons_1_4()
        {
            // Nothing to do
        }


        // The Fileds
        public DateTime InDateTime { get; set; }
        public DateTime OutDateTime { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // If the check fails, both dates keep default(DateTime), which is DateTime.MinValue,
            // and the stream is not advanced.
            if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
                return;

            InDateTime = reader.ReadDateTime();
            OutDateTime = reader.ReadDateTime();
        }
    }
}
