/*
 * Extends the 1.0 CKeys record with one boolean, ExtendedMemoryWished, which is read after all the
 * 1.0 fields only when CanReadMoreFields accepts version 1.1 and otherwise stays false.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 1)]
    public class SGUFISectionCKeys_1_1 : SGUFISectionCKeys_1_0
    {
        private bool extendedMemoryWished;

        public SGUFISectionCKeys_1_1()
        {
            
        }
        
        public bool ExtendedMemoryWished
        {
            get => extendedMemoryWished;
            set => extendedMemoryWished = value;
        }
        

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // base.Read has to run first because the 1.1 boolean follows the forty-five 1.0 values
            // in the stream.
            base.Read(reader, version);
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;
            ExtendedMemoryWished = reader.ReadBoolean();
        }
    }
}
