/*
 * Maps version 1.4 of the MechanicalPositions section to a class that adds no fields, so its Read
 * forwards to the 1.3 reader and then returns.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 4)]
    public class SGUFISectionMechanicalPositions_1_4 : SGUFISectionMechanicalPositions_1_3
    {
        public SGUFISectionMechanicalPositions_1_4()
        {
            // Nothing to do
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Whether or not this check passes, nothing more is read for 1.4, and the stream
            // position is left where the 1.3 reader put it.
            if (!CanReadMoreFields(new SGUFIVersion(1, 4)))
                return;

            // Nothing to do
        }
    }
}
