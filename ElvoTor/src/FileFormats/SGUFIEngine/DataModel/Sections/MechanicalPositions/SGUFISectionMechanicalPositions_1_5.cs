/*
 * Adds one integer, PIDDepartment, which is read after all the fields of version 1.4 and earlier
 * when the section allows the fields from 1.5.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 5)]
    public class SGUFISectionMechanicalPositions_1_5 : SGUFISectionMechanicalPositions_1_4
    {
        public SGUFISectionMechanicalPositions_1_5()
        {
            // Nothing to do
        }

        // The fields
        public int PIDDepartment { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When the check fails, the method returns before reading anything, so PIDDepartment
            // keeps the int default of 0 and no bytes are consumed for it.
            if (!CanReadMoreFields(new SGUFIVersion(1, 5)))
                return;

            PIDDepartment = reader.ReadInteger();
        }
    }
}
