/*
 * Holds one record of the CKeysNotInCylinder section at version 1.0: three integers and a short.
 * They are read in that order after the base Read, once CanReadMoreFields accepts 1.0. The post
 * reader tagged with the same section type appends such records to
 * importContext.Data.CKeysNotInCylinder.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysNotInCyl
{
    [SGUFISectionDataClass(SGUFISectionType.CKeysNotInCylinder, 1, 0)]
    public class SGUFISectionCKeysNotInCyl_1_0 : SGUFISectionData
    {
        private int idSystem;
        private int pIDCKey;
        private int pIDCyl;
        private short xState;

        public SGUFISectionCKeysNotInCyl_1_0()
        {
            
        }

        public int IDSystem
        {
            get => idSystem;
            set => idSystem = value;
        }
        
        public int PIDCKey
        {
            get => pIDCKey;
            set => pIDCKey = value;
        }
        
        public int PIDCyl
        {
            get => pIDCyl;
            set => pIDCyl = value;
        }
        
        public short XState
        {
            get => xState;
            set => xState = value;
        }

        /// <summary>
        /// Follows the same shape as the CKeys reader: base part first, then the version guard,
        /// then IDSystem, PIDCKey, PIDCyl and XState in stream order. On an early return all four
        /// stay 0.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            IDSystem = reader.ReadInteger();
            PIDCKey = reader.ReadInteger();
            PIDCyl = reader.ReadInteger();
            XState = reader.ReadShort();
        }
    }
}
