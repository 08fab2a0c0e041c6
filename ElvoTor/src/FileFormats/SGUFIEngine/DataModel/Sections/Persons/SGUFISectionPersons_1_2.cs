/*
 * Adds five string fields for version 1.2 of the Persons section, read in a fixed order after the
 * 1.1 fields once CanReadMoreFields allows the 1.2 fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons
{
    [SGUFISectionDataClass(SGUFISectionType.Persons, 1, 2)]
    public class SGUFISectionPersons_1_2 : SGUFISectionPersons_1_1
    {
        // The Fileds        
        public string? ObjID { get; set; }
        public string? SystemPhone { get; set; }
        public string? ExtPhone { get; set; }
        public string? EmployeeStatus { get; set; }
        public string? Title2 { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
                return;

            // These five reads must keep their order from ObjID through Title2, because each
            // ReadString takes the next value in the stream and nothing marks which field a value
            // belongs to.
            ObjID = reader.ReadString();
            SystemPhone = reader.ReadString();
            ExtPhone = reader.ReadString();
            EmployeeStatus = reader.ReadString();
            Title2 = reader.ReadString();
        }
    }
}
