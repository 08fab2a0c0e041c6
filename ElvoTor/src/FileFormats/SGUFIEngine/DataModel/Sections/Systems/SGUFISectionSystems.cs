/*
 * Reads Systems section records for format versions 1.13 and 1.14, each class adding one field on
 * top of its base class.
 */
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Systems
{
    [Utils.SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 14)]
    public class SGUFISectionSystems_1_14 : SGUFISectionSystems_1_13
    {
        public SGUFISectionSystems_1_14()
            : base()
        {

        }

        public int BrandingCode { get; set; }

        /// <summary>
        /// base.Read runs first, so older fields come before BrandingCode in the stream. When
        /// CanReadMoreFields rejects 1.14, the field stays 0.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!CanReadMoreFields(new SGUFIVersion(1, 14)))
            {
                return;
            }

            BrandingCode = reader.ReadInteger();
        }
    }

    [Utils.SGUFISectionDataClass(Types.SGUFISectionType.Systems, 1, 13)]
    public class SGUFISectionSystems_1_13 : SGUFISectionSystems_1_12
    {
        public SGUFISectionSystems_1_13()
            : base()
        {

        }

        public bool ManuallyLocked { get; set; }

        /// <summary>
        /// The same pattern applies one level down: ManuallyLocked is read after the 1.12 fields
        /// and stays false when 1.13 fields cannot be read.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!CanReadMoreFields(new SGUFIVersion(1, 13)))
            {
                return;
            }

            ManuallyLocked = reader.ReadBoolean();
        }
    }
}
