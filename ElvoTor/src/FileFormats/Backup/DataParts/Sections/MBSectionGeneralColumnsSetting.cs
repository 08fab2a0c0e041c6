/*
 * Holds one column setting, with its bytes kept as hexadecimal text so they can be serialized.
 * GetData encodes the bytes, and SaveData decodes them and writes them back under list ID IDList.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionGeneralColumnsSetting : MBDataPart
    {
        public MBSectionGeneralColumnsSetting()
        {
            IDList = 0;
            ColumnsSetup = "";
        }
        public int IDList { get; set; }
        public string ColumnsSetup { get; set; }
        public void GetData(MBContext context, int idList, byte[] columnsSetup)
        {
            IDList = idList;
            // A null database value is stored as the encoding of an empty array, the same as an
            // empty value.
            if (columnsSetup == null)
                ColumnsSetup = HexadecimalUtils.ByteArrayToHexadecimal(new byte[0]);
            else
                ColumnsSetup = HexadecimalUtils.ByteArrayToHexadecimal(columnsSetup);
        }
        public void SaveData(MBContext context)
        {
            var bColumnsSetup = HexadecimalUtils.HexadecimalToByteArray(ColumnsSetup);
            // Empty settings, including those that were null in the database, are skipped and
            // never recreated.
            if (bColumnsSetup.Length == 0)
                return;
            ColumnsTransceiver.CreateColumns(0, 0, IDList, bColumnsSetup);
        }
    }
}
