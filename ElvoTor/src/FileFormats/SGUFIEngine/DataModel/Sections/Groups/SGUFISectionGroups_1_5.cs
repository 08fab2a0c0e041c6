/*
 * Adds LevelOnePIDCKey at group version 1.5: after base.Read has read every field from 1.0 to 1.4,
 * one integer is read if CanReadMoreFields accepts 1.5, and the value stays zero otherwise. The
 * public property writes to the same backing property that Read fills.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 5)]
    public class SGUFISectionGroups_1_5 : SGUFISectionGroups_1_4
    {
        private int _LevelOnePIDCKey {get; set;}
        public SGUFISectionGroups_1_5()
        {
        }  
        public int LevelOnePIDCKey
        {
            get { return this._LevelOnePIDCKey; }
            set { this._LevelOnePIDCKey= value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,5));
            if (!checkLastPresenceprop)
                return;

            this._LevelOnePIDCKey = reader.ReadInteger();
            }
        }
}
