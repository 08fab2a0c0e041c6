/*
 * Adds three integers at group version 1.9: PIDGroupLocation, PIDDepartment and PIDRole. Read
 * chains through base.Read to finish versions 1.0 to 1.8, then reads the three in that order when
 * CanReadMoreFields accepts 1.9, and leaves them zero otherwise.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 9)]
    public class SGUFISectionGroups_1_9 : SGUFISectionGroups_1_8
    {
        private int _PIDGroupLocation {get; set;}
        private int _PIDDepartment {get; set;}
        private int _PIDRole {get; set;}
        public SGUFISectionGroups_1_9()
        {
        }  
        public int PIDGroupLocation
        {
            get { return this._PIDGroupLocation; }
            set { this._PIDGroupLocation = value; }
        }
        public int PIDDepartment
        {
            get { return this._PIDDepartment; }
            set { this._PIDDepartment = value; }
        }

        public int PIDRole
        {
            get { return this._PIDRole; }
            set { this._PIDRole = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,9));
            if (!checkLastPresenceprop)
                return;
                // The three reads are positional. For a 1.10 object, IKNTransID is read right
                // after PIDRole, so reordering these lines would shift that value too.
                this._PIDGroupLocation  = reader.ReadInteger();
                this._PIDDepartment     = reader.ReadInteger();
                this._PIDRole           = reader.ReadInteger();
            }
        }
}
