/*
 * Reads the first version of the Company section: ten strings, an image held as bytes and a 16-bit
 * code, all in a fixed stream order. SGUFISectionCompany_1_1 derives from this class and calls its
 * Read before reading its own field. If the 1.0 check fails, every property keeps its default of
 * null or 0.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Company
{
    [SGUFISectionDataClass(SGUFISectionType.Company, 1, 0)]
    public class SGUFISectionCompany_1_0 : SGUFISectionData
    {
        public string Country { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Internet { get; set; }
        public byte[] Logo { get; set; }
        public string Notes { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public Int16 AACode { get; set; }

        public SGUFISectionCompany_1_0() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base SGUFISectionData read runs before the version check, so anything it
            // consumes comes before Country in the stream.
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // These twelve reads follow the stored layout in order. Logo sits between Internet and
            // Notes and is read with ReadImage rather than ReadString.
            Country = reader.ReadString();
            Email = reader.ReadString();
            Phone = reader.ReadString();
            Fax = reader.ReadString();
            Internet = reader.ReadString();
            Logo = reader.ReadImage();
            Notes = reader.ReadString();
            Name = reader.ReadString();
            Address = reader.ReadString();
            City = reader.ReadString();
            ZipCode = reader.ReadString();
            AACode = reader.ReadShort();
        }

    }
}
