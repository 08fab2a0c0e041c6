/*
 * Extends the 1.1 record with one string, ProfileText, read after the 1.0 and 1.1 blocks once the
 * check for version 1.2 allows it.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System.Runtime.Versioning;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions
{
    [SGUFISectionDataClass(SGUFISectionType.MechanicalPositions, 1, 2)]
    public class SGUFISectionMechanicalPositions_1_2 : SGUFISectionMechanicalPositions_1_1
    {
        public SGUFISectionMechanicalPositions_1_2()
        {

        }

        private string f_profileText;
        public string ProfileText { get { return f_profileText; } set { f_profileText = value; } }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
            {
                return;
            }

            // If the 1.2 check fails, ProfileText stays null; unlike GroupKeyID it is never
            // replaced by an empty string.
            ProfileText = reader.ReadString();
        }
    }
}
