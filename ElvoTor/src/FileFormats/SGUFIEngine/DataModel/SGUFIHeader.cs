/*
 * Carries the values taken from a file header: the signature text, a timestamp, a format version,
 * a file type and a company value. It only stores these values and performs no validation itself.
 * The static SGUFIFileSignature property is the one member that does not hold per-file data.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Utils;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFIHeader
    {
        #region Fields

        private string _FileSignature;
        private DateTime _DateTime;
        private SGUFIVersion _Version;
        private SGUFIFileType _FileType;
        private Types.SGUFICompany _Company;

        #endregion Fields

        #region Constructors

        public SGUFIHeader()
        {
            // DateTime.MinValue and the None enum values mark a header that has not been filled in
            // yet. Version gets a fresh object, so it is never null after construction.
            FileSignature = "";
            // The property has the same name as System.DateTime. C# still binds DateTime.MinValue
            // here to the type's static member, not to the property.
            DateTime = DateTime.MinValue;
            Version = new SGUFIVersion();
            FileType = SGUFIFileType.None;
            Company = Types.SGUFICompany.None;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The expected signature comes from the program's resources on every get, so a file's
        /// FileSignature is compared against it rather than against a literal.
        /// </summary>
        public static string SGUFIFileSignature
        {
            get
            {
                return Properties.Resources.SGUFI_FILE_SIGNATURE;
            }
        }

        public string FileSignature
        {
            get
            {
                return _FileSignature;
            }
            set
            {
                _FileSignature = value;
            }
        }

        public DateTime DateTime
        {
            get
            {
                return _DateTime;
            }
            set
            {
                _DateTime = value;
            }
        }

        public SGUFIVersion Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }

        public SGUFIFileType FileType
        {
            get
            {
                return _FileType;
            }
            set
            {
                _FileType = value;
            }
        }

        public Types.SGUFICompany Company
        {
            get
            {
                return _Company;
            }
            set
            {
                _Company = value;
            }
        }
        #endregion Properties
    }
}
