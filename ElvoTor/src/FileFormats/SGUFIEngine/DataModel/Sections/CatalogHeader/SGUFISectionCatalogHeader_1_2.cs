/*
 * Adds the 1.2 level of the catalog header, a catalog number and an IUID string, on top of the 1.1
 * level. Read calls down the chain from 1.2 to 1.1 to 1.0, so older fields are consumed first.
 * Each level stops at its own CanReadMoreFields gate.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogHeader
{
    [SGUFISectionDataClass(SGUFISectionType.CatalogHeader, 1, 2)]
    public class SGUFISectionCatalogHeader_1_2 : SGUFISectionCatalogHeader_1_1
    {

        #region // --------------------------------------------------- PROPERTIES
        public int CatalogID { get; set; }
        public string IUID { get; set; }
        #endregion


        #region // --------------------------------------------------- CTOR

        public SGUFISectionCatalogHeader_1_2() { }

        #endregion

        #region // --------------------------------------------------- PROTECTED METHODS

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // CanReadMoreFields is given only the level these fields belong to, not the version
            // argument. For example, when the 1.1 gate passes but this one fails, TotalConfigs is
            // filled while CatalogID stays 0 and IUID stays null.
            if (!CanReadMoreFields(new SGUFIVersion(1, 2)))
                return;
            CatalogID = reader.ReadInteger();
            IUID = reader.ReadString();
        }

        #endregion


    }

}
