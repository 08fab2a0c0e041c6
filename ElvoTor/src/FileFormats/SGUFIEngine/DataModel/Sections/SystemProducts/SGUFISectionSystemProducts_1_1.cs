/*
 * Reads version 1.1 of the SystemProducts section. It first lets the 1.0 base class consume its
 * fields from the stream. It then reads three more integers, but only when the version check
 * allows further fields.
 */
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.SystemProducts
{
    [SGUFISectionDataClass(Types.SGUFISectionType.SystemProducts, 1, 1)]
    public class SGUFISectionSystemProducts_1_1 : SGUFISectionSystemProducts_1_0
    {
        #region Props

        public int IDConfig { get; set; }

        public int CatalogID { get; set; }

        public int FatherID { get; set; }


        #endregion

        #region Constructor

        public SGUFISectionSystemProducts_1_1() : base() { }

        #endregion

        #region Methods

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // The check is given version 1.1, so it guards only the three integers below. When it
            // fails, Read returns with the base fields filled and these properties left unset.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;

            // These three values come straight after the base fields in the stream. Reordering the
            // lines would assign each integer to the wrong property.
            this.IDConfig = reader.ReadInteger();
            this.CatalogID = reader.ReadInteger();
            this.FatherID = reader.ReadInteger();
        }

        #endregion
    }
}
