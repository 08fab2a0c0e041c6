/*
 * Extends the 1.12 electronic-keys record with one integer field. Read first lets the inherited
 * chain consume every earlier field, then reads the new value only if CanReadMoreFields accepts
 * version 1.13.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    /// <summary>
    /// Version 1.13 appends a day count after the 1.12 fields.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 13)]
    public class SGUFISectionElectronicKeys_1_13 : SGUFISectionElectronicKeys_1_12
    {
        private int _ExpirationRightsDays;

        public int ExpirationRightsDays
        {
            get { return _ExpirationRightsDays; }
            set { _ExpirationRightsDays = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Files older than 1.13 stop here, so ExpirationRightsDays stays zero.
            if (!CanReadMoreFields(new SGUFIVersion(1, 13)))
            {
                return;
            }
            // This is the only read at this level, so the 1.14 record's Read, which calls this
            // method first, finds its own flag right after this integer.
            ExpirationRightsDays = reader.ReadInteger();
        }
    }
}
