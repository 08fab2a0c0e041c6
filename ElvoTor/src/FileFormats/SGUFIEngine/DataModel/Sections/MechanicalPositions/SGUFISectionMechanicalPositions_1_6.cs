/*
 * Reads the inherited MechanicalPositions fields through base.Read, then reads the integer
 * IKNTransID last when CanReadMoreFields allows the fields of version 1.6.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 6)]
    public class SGUFISectionMechanicalPositions_1_6 : SGUFISectionMechanicalPositions_1_5
    {
        public SGUFISectionMechanicalPositions_1_6()
        {
            // Nothing to do
        }

        // The fields
        public int IKNTransID { get; set; }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // If the check fails, the method returns and IKNTransID stays at its default of 0;
            // each class in the chain applies its own version check in turn, from the oldest to
            // this one.
            if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
                return;

            IKNTransID = reader.ReadInteger();
        }
    }
}
