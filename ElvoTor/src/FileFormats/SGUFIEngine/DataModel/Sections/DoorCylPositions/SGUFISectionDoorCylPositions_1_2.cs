/*
 * Version 1.2 of the door cylinder position record adds no fields, so Read only runs the inherited
 * 1.0 and 1.1 reads; the post-reader casts each record it receives to this type.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorCylPositions
{
    [SGUFISectionDataClass(SGUFISectionType.DoorCylPositions, 1, 2)]
    public class SGUFISectionDoorCylPositions_1_2 : SGUFISectionDoorCylPositions_1_1
    {
        public SGUFISectionDoorCylPositions_1_2() : base() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Every time overriding, call base first.
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
                return;
        }
    }
}
