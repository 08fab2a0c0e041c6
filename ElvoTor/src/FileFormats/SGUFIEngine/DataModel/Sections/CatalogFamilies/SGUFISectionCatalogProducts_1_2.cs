/*
 * Adds ProductID and IUID to the 1.1 product record for format 1.2. Because base.Read chains
 * upward, a call here reads the 1.0 product fields, then ChildDocuments, then these two. The 1.1
 * and 1.2 steps are each gated by their own CanReadMoreFields check, and a failed 1.2 check leaves
 * ProductID and IUID at 0 and null.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies
{
  [SGUFISectionDataClass(SGUFISectionType.CatalogProducts, 1, 2)]
  public class SGUFISectionCatalogProducts_1_2 : SGUFISectionCatalogProducts_1_1
  {
	#region Fields
	private int productID;
	private string iuid;
	#endregion

	#region Constructors
	public SGUFISectionCatalogProducts_1_2() : base()
	{

	}
	#endregion
	#region Properties
	public int ProductID
	{
		get { return this.productID; }
		set { this.productID = value; }
	}
	public string IUID
	{
		get { return this.iuid; }
		set { this.iuid = value; }
	}
	#endregion

	#region Read
	public override void Read(ICustomStreamReader reader, SGUFIVersion version)
	{
		base.Read(reader, version);

		if (!this.CanReadMoreFields(new SGUFIVersion(1, 2))) return;

		this.ProductID = reader.ReadInteger();
		this.IUID = reader.ReadString();
	}
	#endregion
  }
}
