/*
 * Adds the PreparedSeqLock and SeqLockApplied flags at group version 1.8. Because 1.7 reads
 * nothing, these two booleans follow NextElecKeyHWUID on the stream, once base.Read has run the
 * 1.0 to 1.7 chain and CanReadMoreFields has accepted 1.8.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups
{
    [SGUFISectionDataClass(SGUFISectionType.Groups, 1, 8)]
    public class SGUFISectionGroups_1_8 : SGUFISectionGroups_1_7
    {
        private bool _PreparedSeqLock {get; set;}
        private bool _SeqLockApplied {get; set;}
        public SGUFISectionGroups_1_8()
        {
        }  
        public bool PreparedSeqLock
        {
            get { return this._PreparedSeqLock; }
            set { this._PreparedSeqLock = value; }
        }
        public bool SeqLockApplied
        {
            get { return this._SeqLockApplied; }
            set { this._SeqLockApplied = value; }
        }
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,8));
            if (!checkLastPresenceprop)
                return;

            // PreparedSeqLock is read first. If the check fails, both flags stay false.
            this._PreparedSeqLock = reader.ReadBoolean();
            this._SeqLockApplied  = reader.ReadBoolean();
            }
        }
}
