/*
 * Adds GroupDeviceType and DeviceTypeApplied at group version 1.2, on top of the 1.1 record. Read
 * first completes the 1.1 chain through base.Read, then reads a short and a boolean if
 * CanReadMoreFields accepts 1.2, leaving them zero and false otherwise.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 2)]
    public class SGUFISectionGroups_1_2 : SGUFISectionGroups_1_1
    {
        private short _GroupDeviceType {get; set;}
        private bool _DeviceTypeApplied {get; set;}
        public SGUFISectionGroups_1_2()
        {
        }  
        public short GroupDeviceType
        {
            get { return this._GroupDeviceType; }
            set { this._GroupDeviceType = value; }
        }
        public bool DeviceTypeApplied
        {
            get { return this._DeviceTypeApplied; }
            set { this._DeviceTypeApplied = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,2));
            if (!checkLastPresenceprop)
                return;
            // The short is read before the boolean; reversing them would misread both values and
            // every field of later versions.
            this._GroupDeviceType = reader.ReadShort();
            this._DeviceTypeApplied  = reader.ReadBoolean();
            }
        }
}
