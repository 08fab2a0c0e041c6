/*
 * Top of the group version chain: each class from 1.1 to 1.10 derives from the one before, and
 * each Read calls base.Read first. A 1.10 object therefore reads every earlier version's fields in
 * ascending order before IKNTransID, which stays zero when CanReadMoreFields rejects 1.10.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 10)]
    public class SGUFISectionGroups_1_10 : SGUFISectionGroups_1_9
    {
        private int _IKNTransID {get; set;}
        public SGUFISectionGroups_1_10()
        {
        }  
        public int IKNTransID
        {
            get { return this._IKNTransID; }
            set { this._IKNTransID = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,10));
            if (!checkLastPresenceprop)
                return;
            this._IKNTransID = reader.ReadInteger();
            }
        }
}
