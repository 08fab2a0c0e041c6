/*
 * Registers the 1.17 electronic-keys record through its attribute and extends the 1.16 record with
 * one integer. Read reads it after all inherited fields, and only if CanReadMoreFields accepts
 * version 1.17.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 17)]
    public class SGUFISectionElectronicKeys_1_17 : SGUFISectionElectronicKeys_1_16
    {
        private int _PIDLatestUpgradeFW;

        public int PIDLatestUpgradeFW
        {
            get { return _PIDLatestUpgradeFW; }
            set { _PIDLatestUpgradeFW = value; }
        }

        /// <summary>
        /// Version 1.17 appends one integer after all fields of 1.16.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Files older than 1.17 stop here and leave PIDLatestUpgradeFW at zero.
            if (!CanReadMoreFields(new SGUFIVersion(1, 17)))
            {
                return;
            }
            // The 1.18 record calls this method before its own reads, so its system log flag must
            // come right after this integer in the stream.
            PIDLatestUpgradeFW = reader.ReadInteger();
        }
    }
}
