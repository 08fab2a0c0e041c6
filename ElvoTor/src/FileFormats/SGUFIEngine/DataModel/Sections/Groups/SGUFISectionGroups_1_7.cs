/*
 * Group version 1.7 adds no fields of its own: Read runs the full 1.6 chain through base.Read and
 * then checks against 1.7, so 1.8 adds its fields directly after the 1.6 layout.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 7)]
    public class SGUFISectionGroups_1_7 : SGUFISectionGroups_1_6
    {
        public SGUFISectionGroups_1_7()
        {
        }  
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,7));
            if (!checkLastPresenceprop)
                return;         
        }
}
}
