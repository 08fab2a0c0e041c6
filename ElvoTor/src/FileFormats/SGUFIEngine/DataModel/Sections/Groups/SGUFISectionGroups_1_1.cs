/*
 * Extends the version 1.0 group record with two values introduced at 1.1. Read runs the whole 1.0
 * read through base.Read, then reads FuturePlanned and QtyElecPlanned only when CanReadMoreFields
 * accepts 1.1; otherwise they stay false and zero.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 1)]
    public class SGUFISectionGroups_1_1 : SGUFISectionGroups_1_0
    {
        private bool _FuturePlanned {get; set;}
        private int _QtyElecPlanned {get; set;}
        public SGUFISectionGroups_1_1()
        {
        }  
        public bool FuturePlanned
        {
            get { return this._FuturePlanned; }
            set { this._FuturePlanned = value; }
        }
        public int QtyElecPlanned
        {
            get { return this._QtyElecPlanned; }
            set { this._QtyElecPlanned = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,1));
            if (!checkLastPresenceprop)
                return;
            // A boolean and then an integer, in this order, directly after the 1.0 fields.
            this._FuturePlanned = reader.ReadBoolean();
            this._QtyElecPlanned  = reader.ReadInteger();
            }
        }
}
