/*
 * Holds the catalog header section of format 1.0 and fills it from a stream. Read runs the base
 * section read, then, if CanReadMoreFields accepts version 1.0, reads thirty-one values one after
 * another into the properties. In order these are a PID, a name and two dates, a block of company
 * strings, four image byte arrays, descriptive and flag values, counters, and a closing identifier
 * and status. Every property is a plain field wrapper with no checks, so values land exactly as
 * the reader returns them.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.IO;
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CatalogHeader
{
  [SGUFISectionDataClass(SGUFISectionType.CatalogHeader, 1, 0)]
  public class SGUFISectionCatalogHeader_1_0 : SGUFISectionData
  {
    #region Fields
    /// <summary>
    /// The thirty-one fields match the reads in Read one to one, so a new field needs both a
    /// property and a read at the matching stream position.
    /// </summary>
    private int pid;
    private string catalogName;
    private DateTime creationDate;
    private DateTime expirationDate;
    private string companyName;
    private string companyAddress;
    private string companyCity;
    private string companyZipCode;
    private string companyCountry;
    private string companyPhone;
    private string companyFax;
    private string companyEmail;
    private string companyInternet;
    private byte[] companyLogo;
    private byte[] catalogLogo;
    private byte[] familyDefaultImage;
    private byte[] productDefaultImage;
    private string description;
    private bool userCreated;
    private int flags;
    private int totalFamilies;
    private int totalProducts;
    private int totalDocuments;
    private int childFamilies;
    private int childProducts;
    private int childDocuments;
    private int nextPIDFamily;
    private int nextPIDProduct;
    private int nextPIDDocument;
    private string idCatalog;
    private short catalogStatus;
    #endregion

    #region Constructors
    public SGUFISectionCatalogHeader_1_0() : base()
    {

    }
    #endregion

    #region Properties

    public int PID
    {
      get { return this.pid; }
      set { this.pid = value; }
    }

    public string CatalogName
    {
      get { return this.catalogName; }
      set { this.catalogName = value; }
    }
    public DateTime CreationDate
    {
      get { return this.creationDate; }
      set { this.creationDate = value; }
    }
    public DateTime ExpirationDate
    {
      get { return this.expirationDate; }
      set { this.expirationDate = value; }
    }

    public string CompanyName
    {
      get { return this.companyName; }
      set { this.companyName = value; }
    }

    public string CompanyAddress
    {
      get { return this.companyAddress; }
      set { this.companyAddress = value; }
    }

    public string CompanyCity
    {
      get { return this.companyCity; }
      set { this.companyCity = value; }
    }

    public string CompanyZipCode
    {
      get { return this.companyZipCode; }
      set { this.companyZipCode = value; }
    }

    public string CompanyCountry
    {
      get { return this.companyCountry; }
      set { this.companyCountry = value; }
    }

    public string CompanyPhone
    {
      get { return this.companyPhone; }
      set { this.companyPhone = value; }
    }

    public string CompanyFax
    {
      get { return this.companyFax; }
      set { this.companyFax = value; }
    }

    public string CompanyEmail
    {
      get { return this.companyEmail; }
      set { this.companyEmail = value; }
    }

    public string CompanyInternet
    {
      get { return this.companyInternet; }
      set { this.companyInternet = value; }
    }
    public byte[] CompanyLogo
    {
      get { return this.companyLogo; }
      set { this.companyLogo = value; }
    }
    public byte[] CatalogLogo
    {
      get { return this.catalogLogo; }
      set { this.catalogLogo = value; }
    }
    public byte[] FamilyDefaultImage
    {
      get { return this.familyDefaultImage; }
      set { this.familyDefaultImage = value; }
    }
    public byte[] ProductDefaultImage
    {
      get { return this.productDefaultImage; }
      set { this.productDefaultImage = value; }
    }
    public string Description
    {
      get { return this.description; }
      set { this.description = value; }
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
    public int TotalFamilies
    {
      get { return this.totalFamilies; }
      set { this.totalFamilies = value; }
    }
    public int TotalProducts
    {
      get { return this.totalProducts; }
      set { this.totalProducts = value; }
    }
    public int TotalDocuments
    {
      get { return this.totalDocuments; }
      set { this.totalDocuments = value; }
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
    public int NextPIDFamily
    {
      get { return this.nextPIDFamily; }
      set { this.nextPIDFamily = value; }
    }
    public int NextPIDProduct
    {
      get { return this.nextPIDProduct; }
      set { this.nextPIDProduct = value; }
    }
    public int NextPIDDocument
    {
      get { return this.nextPIDDocument; }
      set { this.nextPIDDocument = value; }
    }
    public string IDCatalog
    {
      get { return this.idCatalog; }
      set { this.idCatalog = value; }
    }
    public short CatalogStatus
    {
      get { return this.catalogStatus; }
      set { this.catalogStatus = value; }
    }
    #endregion

    #region ISGUFISectionData Implementation
    /// <summary>
    /// Each reader call takes no offset and consumes the next value, so the statement order below
    /// is the record layout. Inserting, dropping or swapping a line shifts every later field onto
    /// the wrong bytes.
    /// </summary>
    public override void Read(ICustomStreamReader reader, SGUFIVersion version)
    {
      // base.Read runs first, so any bytes it consumes come before the header fields.
      base.Read(reader, version);
      // If this returns false, Read ends with all thirty-one fields at their defaults: 0 for the
      // numbers and CatalogStatus, null for strings and byte arrays, false for UserCreated, and
      // default(DateTime) for the two dates.
      if (!this.CanReadMoreFields(new SGUFIVersion(1, 0))) return;

      this.PID = reader.ReadInteger();
      this.CatalogName = reader.ReadString();
      // Both dates come from ReadDateTime in sequence, creation before expiration. No check ties
      // one to the other, so an expiration earlier than creation is kept as read.
      this.CreationDate = reader.ReadDateTime();
      this.ExpirationDate = reader.ReadDateTime();
      // Nine company strings follow in a fixed order, name through internet, and none is validated
      // or trimmed here.
      this.CompanyName = reader.ReadString();
      this.CompanyAddress = reader.ReadString();
      this.CompanyCity = reader.ReadString();
      this.CompanyZipCode = reader.ReadString();
      this.CompanyCountry = reader.ReadString();
      this.CompanyPhone = reader.ReadString();
      this.CompanyFax = reader.ReadString();
      this.CompanyEmail = reader.ReadString();
      this.CompanyInternet = reader.ReadString();
      // The four images are read with ReadStringAsBytes and stored as the arrays returned. Each
      // getter returns that same array, so changing its contents from outside alters this header.
      this.CompanyLogo = reader.ReadStringAsBytes();
      this.CatalogLogo = reader.ReadStringAsBytes();
      this.FamilyDefaultImage = reader.ReadStringAsBytes();
      this.ProductDefaultImage = reader.ReadStringAsBytes();
      this.Description = reader.ReadString();
      this.UserCreated = reader.ReadBoolean();
      this.Flags = reader.ReadInteger();
      // The three totals and the three child counts are six separate integers read back to back.
      // Nothing here compares the totals with the child counts or with the family and product
      // sections.
      this.TotalFamilies = reader.ReadInteger();
      this.TotalProducts = reader.ReadInteger();
      this.TotalDocuments = reader.ReadInteger();
      this.ChildFamilies = reader.ReadInteger();
      this.ChildProducts = reader.ReadInteger();
      this.ChildDocuments = reader.ReadInteger();
      // The three NextPID values are taken as stored; this class neither increments them nor
      // checks them against PIDs seen elsewhere.
      this.NextPIDFamily = reader.ReadInteger();
      this.NextPIDProduct = reader.ReadInteger();
      this.NextPIDDocument = reader.ReadInteger();
      // IDCatalog is a string read after all the integers, and CatalogStatus, a short, is the last
      // value, so it marks where the 1.0 header read ends in the stream.
      this.IDCatalog = reader.ReadString();
      this.CatalogStatus = reader.ReadShort();
    }

    #endregion
  }

}
