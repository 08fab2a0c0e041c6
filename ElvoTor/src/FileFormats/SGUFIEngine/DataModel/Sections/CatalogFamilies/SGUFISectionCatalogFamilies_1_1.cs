/*
 * Extends the 1.0 catalog-family record with FamilyID and IUID for format 1.1. Read lets the 1.0
 * class consume its fourteen values first, then reads these two only if CanReadMoreFields accepts
 * version 1.1. Otherwise they stay 0 and null.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies
{
  [SGUFISectionDataClass(SGUFISectionType.CatalogFamilies, 1, 1)]
  public class SGUFISectionCatalogFamilies_1_1 : SGUFISectionCatalogFamilies_1_0
  {
	#region Fields
	private int familyID;
	private string iuid;
	#endregion

	#region Constructors
	public SGUFISectionCatalogFamilies_1_1() : base()
	{

	}
	#endregion
	#region Properties
	public int FamilyID
	{
		get { return this.familyID; }
		set { this.familyID = value; }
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

		if (!this.CanReadMoreFields(new SGUFIVersion(1, 1))) return;

		this.FamilyID = reader.ReadInteger();
		this.IUID = reader.ReadString();
	}
	#endregion
  }
}
