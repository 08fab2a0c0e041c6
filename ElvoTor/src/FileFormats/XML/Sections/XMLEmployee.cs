/*
 * Describes one employee record for XML serialization: ID and UpdatedInVersion become attributes
 * of an employee element, and the other fields become child elements. XmlSerializer reads each
 * companion property ending in Specified to decide whether its partner is written, so null or
 * empty strings and a non-positive version are left out of the output. The Specified properties
 * are get-only, so they are not written as elements themselves.
 */
using System;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.XML.Sections
{
	[XmlType(TypeName = "employee")]
	public class XMLEmployee
	{
		#region Construct
		/// <summary>
		/// ID, FirstName and Surname start as empty strings and have no Specified partner, so a new
		/// record writes id="" and empty firstName and surname elements rather than omitting them.
		/// Title also starts empty, but TitleSpecified drops it.
		/// </summary>
		public XMLEmployee()
		{
			ID = "";
			FirstName = "";
			Surname = "";
			Title = "";
		}
		#endregion

		#region Property
		[XmlAttribute("id")] public string ID { get; set; }
		[XmlAttribute("updatedInVersion")] public long UpdatedInVersion { get; set; }
		[XmlElement("identifier")] public string Identifier { get; set; }
		[XmlElement("title")] public string Title { get; set; }
		[XmlElement("firstName")] public string FirstName { get; set; }
		[XmlElement("surname")] public string Surname { get; set; }
		[XmlElement("email")] public string Email { get; set; }
		[XmlElement("phone")] public string Phone { get; set; }
		[XmlElement("mobilePhone")] public string MobilePhone { get; set; }
		[XmlElement("company")] public string Company { get; set; }
		[XmlElement("department")] public string Department { get; set; }
		[XmlElement("companyAddress")] public string CompanyAddress { get; set; }
		[XmlElement("location")] public string Location { get; set; }
		[XmlElement("street")] public string Street { get; set; }
		[XmlElement("zipCode")] public string ZipCode { get; set; }
		[XmlElement("city")] public string City { get; set; }
		[XmlElement("state")] public string State { get; set; }
		[XmlElement("country")] public string Country { get; set; }
		[XmlElement("language")] public string Language { get; set; }
		[XmlElement("region")] public string Region { get; set; }
		[XmlElement("job")] public string Job { get; set; }
		[XmlElement("notes")] public string Notes { get; set; }
		#endregion

		/// <summary>
		/// A version of 0 (the default for a new record) or any negative value leaves the
		/// updatedInVersion attribute out, while 5 writes updatedInVersion="5".
		/// </summary>
		public bool UpdatedInVersionSpecified
		{
			get { return (UpdatedInVersion > 0); }
		}


		/// <summary>
		/// IsNullOrEmpty treats null and "" alike, so an unset Identifier and one cleared to an
		/// empty string both omit the identifier element. The Specified properties below follow the
		/// same rule.
		/// </summary>
		public bool IdentifierSpecified
		{
			get { return !String.IsNullOrEmpty(Identifier); }
		}

		public bool TitleSpecified
		{
			get { return !String.IsNullOrEmpty(Title); }
		}

		public bool EmailSpecified
		{
			get { return !String.IsNullOrEmpty(Email); }
		}

		public bool PhoneSpecified
		{
			get { return !String.IsNullOrEmpty(Phone); }
		}

		public bool MobilePhoneSpecified
		{
			get { return !String.IsNullOrEmpty(MobilePhone); }
		}

		public bool CompanySpecified
		{
			get { return !String.IsNullOrEmpty(Company); }
		}

		public bool DepartmentSpecified
		{
			get { return !String.IsNullOrEmpty(Department); }
		}

		public bool CompanyAddressSpecified
		{
			get { return !String.IsNullOrEmpty(CompanyAddress); }
		}

		public bool LocationSpecified
		{
			get { return !String.IsNullOrEmpty(Location); }
		}

		public bool StreetSpecified
		{
			get { return !String.IsNullOrEmpty(Street); }
		}

		public bool ZipCodeSpecified
		{
			get { return !String.IsNullOrEmpty(ZipCode); }
		}

		public bool CitySpecified
		{
			get { return !String.IsNullOrEmpty(City); }
		}

		public bool StateSpecified
		{
			get { return !String.IsNullOrEmpty(State); }
		}

		public bool CountrySpecified
		{
			get { return !String.IsNullOrEmpty(Country); }
		}

		public bool LanguageSpecified
		{
			get { return !String.IsNullOrEmpty(Language); }
		}

		public bool RegionSpecified
		{
			get { return !String.IsNullOrEmpty(Region); }
		}

		public bool JobSpecified
		{
			get { return !String.IsNullOrEmpty(Job); }
		}

		public bool NotesSpecified
		{
			get { return !String.IsNullOrEmpty(Notes); }
		}
	}
}
