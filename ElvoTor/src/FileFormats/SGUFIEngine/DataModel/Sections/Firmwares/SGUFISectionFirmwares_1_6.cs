/*
 * Reads the version 1.6 Firmwares section by appending two booleans to the 1.5 layout. A single
 * version check covers both flags, so a section is read either with both of them or with neither.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares
{
    [SGUFISectionDataClass(Types.SGUFISectionType.Firmwares, 1, 6)]
    public class SGUFISectionFirmwares_1_6 : SGUFISectionFirmwares_1_5
    {
        #region Constructors
        public SGUFISectionFirmwares_1_6()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        private bool _seqLock;
        private bool _keyForSeqLock;

        #endregion Fields

        #region Properties
        public bool SeqLock
        {
            get { return _seqLock; }
            set { _seqLock = value; }
        }

        public bool KeyForSeqLock
        {
            get { return _keyForSeqLock; }
            set { _keyForSeqLock = value; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds two booleans, read in the order SeqLock first, then KeyForSeqLock.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // Reads every field up to and including TestVersion before the two flags.
            base.Read(reader, version);

            // For sections older than 1.6 both flags stay false.
            if (!CanReadMoreFields(new SGUFIVersion(1, 6)))
            {
                return;
            }

            // Order matters here: swapping these two lines would put each stream value into the
            // other property without any error, since both are booleans read the same way.
            SeqLock = reader.ReadBoolean();
            KeyForSeqLock = reader.ReadBoolean();
        }
        #endregion Methods
    }
}
