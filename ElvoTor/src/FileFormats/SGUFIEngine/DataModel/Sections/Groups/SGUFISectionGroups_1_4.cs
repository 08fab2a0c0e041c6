/*
 * Adds FirstDBKBlock and LastDBKBlock at group version 1.4. Read chains to the 1.3 read through
 * base.Read, then reads the two integers if CanReadMoreFields accepts 1.4.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 4)]
    public class SGUFISectionGroups_1_4 : SGUFISectionGroups_1_3
    {
        private int _FirstDBKBlock {get; set;}
        private int _LastDBKBlock {get; set;}
        public SGUFISectionGroups_1_4()
        {
        }  
        public int FirstDBKBlock
        {
            get { return this._FirstDBKBlock; }
            set { this._FirstDBKBlock = value; }
        }
        public int LastDBKBlock
        {
            get { return this._LastDBKBlock; }
            set { this._LastDBKBlock = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,4));
            if (!checkLastPresenceprop)
                return;

            // First is read before Last. Both stay zero when the version check fails, since the
            // early return skips these lines.
            this._FirstDBKBlock = reader.ReadInteger();
            this._LastDBKBlock  = reader.ReadInteger();
            }
        }
}
