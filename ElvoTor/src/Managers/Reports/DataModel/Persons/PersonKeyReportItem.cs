/*
 * Holds one key row of a person report as four strings: KeyName, KeyMarking, KeyAltMarking and
 * KeyType. The constructor fills nothing in, so the caller sets each property. Until then each
 * property returns an empty string, and every setter stores a value only when it differs from the
 * current one.
 */
namespace ElvoTor.Managers.Reports.DataModel.Persons
{
    public class PersonKeyReportItem
    {
        private string keyName = "";
        private string keyMarking = "";
        private string keyAltMarking = "";
        private string keyType = "";

        public PersonKeyReportItem()
        {

        }

        public string KeyName
        {
            get
            {
                return keyName;
            }

            set
            {
                if (keyName == value) return;

                keyName = value;
            }
        }

        public string KeyMarking
        {
            get
            {
                return keyMarking;
            }

            set
            {
                if (keyMarking == value) return;

                keyMarking = value;
            }
        }

        public string KeyAltMarking
        {
            get
            {
                return keyAltMarking;
            }

            set
            {
                if (keyAltMarking == value) return;

                keyAltMarking = value;
            }
        }

        public string KeyType
        {
            get
            {
                return keyType;
            }

            set
            {
                // Key type is kept as text here, whereas the cylinder row keeps its type as a
                // CylinderType value.
                if (keyType == value) return;

                keyType = value;
            }
        }
    }
}
