/*
 * Holds a person photo keyed by MKS and an internal ID; with XmlSerializer the root element is
 * named "Data". Setters return early on equal values and raise no change notification.
 */
using System.Xml.Serialization;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Gibt eine Person an
    /// </summary>
    [XmlRoot("Data")]
    public class PersonPhoto
    {
        private string _MKS = string.Empty;
        private int _ID;
        /// <summary>
        /// Starts as an empty array, not null; the setter's check compares array references, not
        /// bytes.
        /// </summary>
        private byte[] _Photo = new byte[] { };

        public PersonPhoto()
        {
        }

        public string MKS
        {
            get
            {
                return _MKS;
            }
            set
            {
                if (_MKS == value) return;

                _MKS = value;
            }
        }

        /// <summary>
        /// Interne Identifikationsnummer
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set
            {
                if (_ID == value) return;

                _ID = value;
            }
        }

        /// <summary>
        /// Verweis auf ein Bild als byte[]
        /// </summary>
        public byte[] Photo
        {
            get { return _Photo; }
            set
            {
                if (_Photo == value) return;

                _Photo = value;
            }
        }
    }
}
