/*
 * Registers, under the CatalogProducts section type at version 1.1, a product record that adds
 * ChildDocuments to its 1.0 parent. Read runs the parent's read first, then reads one integer only
 * if CanReadMoreFields accepts 1.1; otherwise ChildDocuments stays 0.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies
{
  [SGUFISectionDataClass(SGUFISectionType.CatalogProducts, 1, 1)]
  public class SGUFISectionCatalogProducts_1_1 : SGUFISectionCatalogProducts_1_0
  {
    #region Fields
    private int childDocuments;
    #endregion

    #region Constructors
    public SGUFISectionCatalogProducts_1_1() : base()
    {

    }
    #endregion
    #region Properties
    public int ChildDocuments
    {
      get { return this.childDocuments; }
      set { this.childDocuments = value; }
    }
    #endregion

    #region Read
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
      base.Read(reader, version);

      if (!this.CanReadMoreFields(new SGUFIVersion(1, 1))) return;

      this.ChildDocuments = reader.ReadInteger();
    }
    #endregion
  }
}
