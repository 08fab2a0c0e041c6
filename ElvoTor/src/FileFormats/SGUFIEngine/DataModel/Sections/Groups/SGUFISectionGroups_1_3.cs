/*
 * Adds the GroupSIDWrong flag at group version 1.3. After base.Read finishes the fields of 1.0
 * through 1.2, one boolean is read when CanReadMoreFields accepts 1.3; otherwise the flag stays
 * false and this method reads nothing more.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 3)]
    public class SGUFISectionGroups_1_3 : SGUFISectionGroups_1_2
    {
        private bool _GroupSIDWrong {get; set;}
        public SGUFISectionGroups_1_3()
        {
        }  
        public bool GroupSIDWrong
        {
            get { return this._GroupSIDWrong; }
            set { this._GroupSIDWrong = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,3));
            if (!checkLastPresenceprop)
                return;
            this._GroupSIDWrong = reader.ReadBoolean();
            }
        }
}
