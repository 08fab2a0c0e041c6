/*
 * Adds NextElecKeyHWUID at group version 1.6. Its Read follows the pattern of every group version:
 * base.Read first, so the 1.0 to 1.5 fields come off the stream in order, then a check against 1.6
 * and a single integer read.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 6)]
    public class SGUFISectionGroups_1_6 : SGUFISectionGroups_1_5
    {
        private int _NextElecKeyHWUID {get; set;}
        public SGUFISectionGroups_1_6()
        {
        }  
        public int NextElecKeyHWUID
        {
            get { return this._NextElecKeyHWUID; }
            set { this._NextElecKeyHWUID = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,6));
            if (!checkLastPresenceprop)
                return;
            this._NextElecKeyHWUID = reader.ReadInteger();
            }
        }
}
