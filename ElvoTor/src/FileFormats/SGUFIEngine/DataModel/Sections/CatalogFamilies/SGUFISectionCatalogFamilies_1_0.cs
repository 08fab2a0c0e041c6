/*
 * Holds one catalog-family record of section format 1.0 and fills it from a stream. Read first
 * runs the base section read, then asks CanReadMoreFields whether the 1.0 fields are present. If
 * they are, it pulls fourteen values in a fixed order straight into the properties. The 1.1 family
 * class derives from this one and calls this Read before adding its own fields, so a 1.1 record
 * reads these fourteen values first.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogFamilies
{
  [SGUFISectionDataClass(SGUFISectionType.CatalogFamilies, 1, 0)]
  public class SGUFISectionCatalogFamilies_1_0 : SGUFISectionData
  {
    #region Fields
    private int pidCatalog;
    private int pid;
    private int pidFather;
    private int familyPosition;
    private string familyName;
    private short familyType;
    private string description;
    private int childFamilies;
    private int childProducts;
    private int childDocuments;
    private byte[] image;
    private bool userCreated;
    private int flags;
    private short familyStatus;
    #endregion

    #region Constructors
    public SGUFISectionCatalogFamilies_1_0() : base()
    {

    }
    #endregion

    #region Properties
    public int PIDCatalog
    {
      get { return this.pidCatalog; }
      set { this.pidCatalog = value; }
    }
    public int PID
    {
      get { return this.pid; }
      set { this.pid = value; }
    }
    public int PIDFather
    {
      get { return this.pidFather; }
      set { this.pidFather = value; }
    }
    public int FamilyPosition
    {
      get { return this.familyPosition; }
      set { this.familyPosition = value; }
    }
    public string FamilyName
    {
      get { return this.familyName; }
      set { this.familyName = value; }
    }
    public short FamilyType
    {
      get { return this.familyType; }
      set { this.familyType = value; }
    }
    public string Description
    {
      get { return this.description; }
      set { this.description = value; }
    }
    public int ChildFamilies
    {
      get { return this.childFamilies; }
      set { this.childFamilies = value; }
    }
    public int ChildProducts
    {
      get { return this.childProducts; }
      set { this.childProducts = value; }
    }
    public int ChildDocuments
    {
      get { return this.childDocuments; }
      set { this.childDocuments = value; }
    }
    public byte[] Image
    {
      get { return this.image; }
      set { this.image = value; }
    }
    public bool UserCreated
    {
      get { return this.userCreated; }
      set { this.userCreated = value; }
    }
    public int Flags
    {
      get { return this.flags; }
      set { this.flags = value; }
    }
    public short FamilyStatus
    {
      get { return this.familyStatus; }
      set { this.familyStatus = value; }
    }
    #endregion

    #region Read
    /// <summary>
    /// The reader calls take no position, so each one consumes the next value. The order of the
    /// calls below is therefore the record layout, and moving one shifts every field read after it.
    /// </summary>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
      base.Read(reader, version);

      // When this returns false, the method stops and every field keeps its C# default: 0 for the
      // numbers, null for FamilyName, Description and Image, and false for UserCreated.
      if (!this.CanReadMoreFields(new SGUFIVersion(1, 0))) return;

      this.PIDCatalog = reader.ReadInteger();
      this.PID = reader.ReadInteger();
      this.PIDFather = reader.ReadInteger();
      this.FamilyPosition = reader.ReadInteger();
      this.FamilyName = reader.ReadString();
      this.FamilyType = reader.ReadShort();
      this.Description = reader.ReadString();
      this.ChildFamilies = reader.ReadInteger();
      this.ChildProducts = reader.ReadInteger();
      this.ChildDocuments = reader.ReadInteger();
      // Image is read through ReadStringAsBytes and stored as the returned array itself. The Image
      // getter hands out that same reference, so a caller changing its bytes changes this record.
      this.Image = reader.ReadStringAsBytes();
      this.UserCreated = reader.ReadBoolean();
      this.Flags = reader.ReadInteger();
      this.FamilyStatus = reader.ReadShort();      
    }
    #endregion
  }
}
