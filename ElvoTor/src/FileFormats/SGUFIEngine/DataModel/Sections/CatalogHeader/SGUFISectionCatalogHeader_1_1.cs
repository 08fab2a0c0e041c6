/*
 * Adds the 1.1 level of the catalog header, a TotalConfigs count that is read after everything the
 * 1.0 level reads from the same stream.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogHeader
{
    [SGUFISectionDataClass(SGUFISectionType.CatalogHeader, 1, 1) ]
    public class SGUFISectionCatalogHeader_1_1 : SGUFISectionCatalogHeader_1_0
    {

        #region // --------------------------------------------------- PROPERTIES

        public int TotalConfigs { get; set; }

        #endregion


        #region // --------------------------------------------------- CTOR

        public SGUFISectionCatalogHeader_1_1() { }

        #endregion

        #region // --------------------------------------------------- PROTECTED METHODS

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // base.Read must consume the 1.0 fields before this gate so the reader sits at
            // TotalConfigs. When CanReadMoreFields rejects 1.1, the method returns and
            // TotalConfigs stays 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;
            TotalConfigs = reader.ReadInteger();
        }

        #endregion

    }

}
