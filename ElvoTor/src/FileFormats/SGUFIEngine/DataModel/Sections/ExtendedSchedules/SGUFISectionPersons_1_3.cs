/*
 * Extends the persons record to version 1.3 by reading an inactive date after the 1.2 fields. It
 * also registers a persons post-reader that appends each read record to the import context's
 * Persons collection.
 */
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules
{
    [SGUFISectionDataClass(SGUFISectionType.Persons, 1, 3)]
    public class SGUFISectionPersons_1_3 : SGUFISectionPersons_1_2
    {
        public SGUFISectionPersons_1_3()
        {
        }

        public DateTime InactiveDate { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base fields are read first, so the stream is positioned at the 1.3 field when
            // this read begins.
            base.Read(reader, version);

            // When CanReadMoreFields returns false for 1.3, reading stops here and InactiveDate
            // keeps its default DateTime value.
            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
                return;

            InactiveDate = reader.ReadDateTime();
        }
    }

    [SGUFISectionPostReaderClass(SGUFISectionType.Persons)]
    public class SGUFIPersonPostReader : ISGUFISectionPostReader
    {
        public SGUFIPersonPostReader()
        {
        }

        public void PostRead(SGUFIImportContext importContext, dynamic personData, int index)
        {
            importContext.Data.Persons.Add(personData);
        }
    }
}
