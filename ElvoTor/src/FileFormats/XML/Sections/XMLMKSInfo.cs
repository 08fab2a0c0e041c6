/*
 * Carries system-level settings as XML child elements, with a nested aaCompany section that is
 * omitted when null. The four booleans and securityDatabase are always written, while timeZoneName
 * and brandingCode depend on their Specified properties.
 */
using System;
using System.Xml.Serialization;
using ElvoTor.FileFormats.XML.Types;

namespace ElvoTor.FileFormats.XML.Sections
{
	public class XMLMKSInfo
	{
		#region Construct
		public XMLMKSInfo()
		{
			DisplayName = "";
			MKSName = "";
			SecurityDatabase = "";
		}
		#endregion

		#region Property
		[XmlElement("displayName")] public string DisplayName { get; set; }
		[XmlElement("timeZoneName")] public string TimeZoneName { get; set; }
		[XmlElement("mksName")] public string MKSName { get; set; }
		[XmlElement("aaCompany")] public XMLAACompany AACompany { get; set; }
		[XmlElement("cylinderGroupsEnabled")] public bool CylinderGroupsEnabled { get; set; }
		[XmlElement("remoteEnabled")] public bool RemoteEnabled { get; set; }
		[XmlElement("aesEnabled")] public bool AESEnabled { get; set; }
		[XmlElement("auditTrailApprovalRequired")] public bool AuditTrailApprovalRequired { get; set; }
		[XmlElement("securityDatabase")] public string SecurityDatabase { get; set; }
		[XmlElement("brandingCode")] public int BrandingCode { get; set; }
		#endregion

		public bool TimeZoneNameSpecified
		{
			get { return !String.IsNullOrEmpty(TimeZoneName); }
		}

		/// <summary>
		/// A branding code of 0 or below is left out.
		/// </summary>
		public bool BrandingCodeSpecified
		{
			get { return BrandingCode > 0; }
		}

		/// <summary>
		/// Returning false means auditTrailApprovalRequired is never written, whatever the property
		/// holds.
		/// </summary>
		public bool AuditTrailApprovalRequiredSpecified
		{
			get { return false; }
		}
	}
}
