/*
 * Extends the 1.2 MechanicalPositions record with two integer block fields, which are read from
 * the stream only when CanReadMoreFields allows the fields added in 1.3.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 3)]
    public class SGUFISectionMechanicalPositions_1_3 : SGUFISectionMechanicalPositions_1_2
    {
        public SGUFISectionMechanicalPositions_1_3()
        {
            // Nothing to do
        }

        // The fields
        public int FirstDBKBlock { get; set; }
        public int LastDBKBlock { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base read must run first because the stream holds the fields in version order,
            // with the inherited ones before these two.
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 3)))
                return;

            FirstDBKBlock = reader.ReadInteger();
            LastDBKBlock = reader.ReadInteger();
        }
    }
}
