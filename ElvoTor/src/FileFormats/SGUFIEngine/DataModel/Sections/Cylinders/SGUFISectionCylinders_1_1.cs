/*
 * Reads a cylinders section by first reading the 1.0 fields through the base class, then two more
 * integers when the version check allows it.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders
{
    [SGUFISectionDataClass(SGUFISectionType.Cylinders, 1, 1)]
    public class SGUFISectionCylinders_1_1 : SGUFISectionCylinders_1_0
    {
        public SGUFISectionCylinders_1_1()
        {
        }
        public int PIDFirmwareA { get; set; }
        public int PIDFirmwareB { get; set; }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // If the check fails, both firmware properties stay at their default of 0.
            if(!CanReadMoreFields(new SGUFIVersion(1,1)))
            {
                return;
            }
            // Order matters: A is read before B, following the stream layout after the base
            // fields.
            this.PIDFirmwareA = reader.ReadInteger();
            this.PIDFirmwareB = reader.ReadInteger();

        }
    }
}
