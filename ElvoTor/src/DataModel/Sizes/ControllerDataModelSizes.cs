namespace ElvoTor.DataModel.Sizes
{
    /// <summary>
    /// Maximum field lengths for a controller. Every value is fixed at construction and exposed
    /// read-only, so each new instance gives the same numbers.
    /// </summary>
    public class ControllerDataModelSizes
    {
        private readonly int _Name = 50; /// Max Length of name. App is not enforcing this
        private readonly int _Marking = 25; /// Max Length of marking. App is not enforcing this
        /// <summary>
        /// 15 fits the longest dotted IPv4 text, four groups of three digits plus three dots: 4 * 3
        /// + 3 = 15.
        /// </summary>
        private readonly int _IPAddress = 15; /// Length of IP address. Should be a fixed size
        /// <summary>
        /// 5 fits the largest TCP/UDP port, 65535.
        /// </summary>
        private readonly int _Port = 5; /// Length of port number. Should be a fixed size

        public ControllerDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }

        public int Marking
        {
            get { return _Marking; }
        }

        public int IPAddress
        {
            get { return _IPAddress; }
        }

        public int Port
        {
            get { return _Port; }
        }
    }

    /// <summary>
    /// Lengths used when importing or exporting, where a support code is handled as two halves.
    /// </summary>
    public class ImportExportDataModelSizes
    {
        /// <summary>
        /// A full support code is therefore 2 * 4 = 8 characters, not counting any separator.
        /// </summary>
        private readonly int _SupportCodeHalf = 4; /// Length of each half of support code, i.e eeee and mmmm

        public ImportExportDataModelSizes()
        {
        }

        public int SupportCodeHalf
        {
            get { return _SupportCodeHalf; }
        }
    }

    /// <summary>
    /// Maximum field lengths for remote devices.
    /// </summary>
    public class RemotePDsDataModelSizes
    {
        private readonly int _Name = 50; /// Max Length of name. App is not enforcing this
        private readonly int _Marking = 25; /// Max Length of marking. App is not enforcing this
        /// <summary>
        /// 12 fits a MAC address as 6 bytes of 2 hex digits each with no separators: 6 * 2 = 12.
        /// </summary>
        private readonly int _MACAddress = 12; /// Length of MAC address
        /// <summary>
        /// 36 fits a GUID in its dashed text form, 32 hex digits plus 4 dashes.
        /// </summary>
        private readonly int _IDExternal = 36; /// Length of 32 hex characters + 4 dash characters = 36 F2F is GUID of 32 characters(16 byte binary), Digital Access is a string version of a GUID of 36 characters
        private readonly int _Hostname = 20; /// Length of Hostname. Should always be fixed length
        /// <summary>
        /// Same 15 as the controller IP address, the longest dotted IPv4 text.
        /// </summary>
        private readonly int _IPAddress = 15; /// Length of IP address. Should be a fixed size

        public RemotePDsDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }

        public int Marking
        {
            get { return _Marking; }
        }

        public int MACAddress
        {
            get { return _MACAddress; }
        }

        public int IDExternal
        {
            get { return _IDExternal; }
        }

        public int Hostname
        {
            get { return _Hostname; }
        }

        public int IPAddress
        {
            get { return _IPAddress; }
        }
    }

    public class ScheduleTemplatesDataModelSizes
    {
        private readonly int _Name = 50;

        public ScheduleTemplatesDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }
    }

    /// <summary>
    /// Maximum lengths for company detail fields; Email allows 100, the longest here.
    /// </summary>
    public class CompanyDataDataModelSizes
    {
        private readonly int _Name = 50;
        private readonly int _Address = 50;
        private readonly int _ZipCode = 25;
        private readonly int _City = 50;
        private readonly int _Province = 50;
        private readonly int _Country = 50;
        private readonly int _Phone = 25;
        private readonly int _Email = 100;

        public CompanyDataDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }

        public int Address
        {
            get { return _Address; }
        }

        public int ZipCode
        {
            get { return _ZipCode; }
        }

        public int City
        {
            get { return _City; }
        }

        public int Province
        {
            get { return _Province; }
        }

        public int Country
        {
            get { return _Country; }
        }

        public int Phone
        {
            get { return _Phone; }
        }

        public int Email
        {
            get { return _Email; }
        }
    }

    public class HandOutInTextTemplatesDataModelSizes
    {
        private readonly int _Name = 50;

        public HandOutInTextTemplatesDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }
    }

    /// <summary>
    /// Cylinder and key groups share the same limits: 50 for name and 36 for a dashed GUID text as
    /// external ID.
    /// </summary>
    public class CylinderGroupsDataModelSizes
    {
        private readonly int _Name = 50; /// Max Length of name. App is not enforcing this
        private readonly int _IDExternal = 36; /// Length of 32 hex characters + 4 dash characters = 36 F2F is GUID of 32 characters(16 byte binary), Digital Access is a string version of a GUID of 36 characters

        public CylinderGroupsDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }

        public int IDExternal
        {
            get { return _IDExternal; }
        }
    }

    public class KeyGroupsDataModelSizes
    {
        private readonly int _Name = 50; /// Max Length of name. App is not enforcing this
        private readonly int _IDExternal = 36; /// Length of 32 hex characters + 4 dash characters = 36 F2F is GUID of 32 characters(16 byte binary), Digital Access is a string version of a GUID of 36 characters

        public KeyGroupsDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }

        public int IDExternal
        {
            get { return _IDExternal; }
        }
    }

    /// <summary>
    /// Maximum field lengths for electronic keys; the external ID uses the same 36 as groups and
    /// remote devices.
    /// </summary>
    public class ElectronicKeysDataModelSizes
    {
        private readonly int _Name = 50; /// Max Length of name. App is not enforcing this
        private readonly int _Marking = 25; /// Max Length of marking. App is not enforcing this
        private readonly int _AltMarking = 25; /// Length of alternative marking on CLIQ Expert cylinders
        private readonly int _ArticleNumber = 50; /// Length of CLIQ A/C article number
        private readonly int _IDExternal = 36; /// Length of 32 hex characters + 4 dash characters = 36 F2F is GUID of 32 characters(16 byte binary), Digital Access is a string version of a GUID of 36 characters

        public ElectronicKeysDataModelSizes()
        {
        }

        public int Name
        {
            get { return _Name; }
        }

        public int Marking
        {
            get { return _Marking; }
        }

        public int AltMarking
        {
            get { return _AltMarking; }
        }

        public int ArticleNumber
        {
            get { return _ArticleNumber; }
        }

        public int IDExternal
        {
            get { return _IDExternal; }
        }
    }
}
