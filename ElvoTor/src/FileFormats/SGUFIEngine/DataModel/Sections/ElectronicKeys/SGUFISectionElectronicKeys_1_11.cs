/*
 * Reads the 1.11 layout of an electronic key section. It first lets the 1.10 base read its fields,
 * then reads one short into StatusKey when fields from 1.11 may be read.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 11)]
    public class SGUFISectionElectronicKeys_1_11 : SGUFISectionElectronicKeys_1_10
    {
        private short _StatusKey;

        public short StatusKey
        {
            get { return _StatusKey; }
            set { _StatusKey = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // The gate is checked after base.Read, so StatusKey comes after every older field in
            // the stream. On a false result nothing more is consumed and StatusKey keeps its prior
            // value, 0 on a new instance.
            if (!CanReadMoreFields(new SGUFIVersion(1, 11)))
            {
                return;
            }
            StatusKey = reader.ReadShort();
        }
    }
}
