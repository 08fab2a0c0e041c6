/*
 * Holds one cylinder row of a person report. The names, markings, side and status are strings,
 * while the cylinder's type is kept as a CylinderType value rather than as text. The constructor
 * sets nothing, so the caller fills in each property after creating the row. The string properties
 * start as empty strings, and CylinderType starts at that type's default value.
 */
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Managers.Reports.DataModel.Persons
{
    public class PersonCylinderReportItem
    {
        private string cylinderName = "";
        private string cylinderSecondName = "";
        private string cylinderMarking = "";
        private string cylinderAltMarking = "";
        /// <summary>
        /// This is the only field with no initializer and no access modifier. Class members in C#
        /// are private by default, and it starts as default(CylinderType).
        /// </summary>
        CylinderType cylinderType;
        private string cylinderSide = "";
        private string cylinderStatus = "";

        /// <summary>
        /// Creates an empty row. Callers set the properties one by one, in any order.
        /// </summary>
        public PersonCylinderReportItem()
        {

        }

        public string CylinderName
        {
            get
            {
                return cylinderName;
            }

            set
            {
                if (cylinderName == value) return;

                cylinderName = value;
            }
        }

        public string CylinderSecondName
        {
            get
            {
                return cylinderSecondName;
            }

            set
            {
                if (cylinderSecondName == value) return;

                cylinderSecondName = value;
            }
        }

        public string CylinderMarking
        {
            get
            {
                return cylinderMarking;
            }

            set
            {
                if (cylinderMarking == value) return;

                cylinderMarking = value;
            }
        }

        public string CylinderAltMarking
        {
            get
            {
                return cylinderAltMarking;
            }

            set
            {
                if (cylinderAltMarking == value) return;

                cylinderAltMarking = value;
            }
        }

        public CylinderType CylinderType
        {
            get
            {
                return cylinderType;
            }

            set
            {
                // Compares with CylinderType's == operator, so a value equal to the current one is
                // not stored again.
                if (cylinderType == value) return;

                cylinderType = value;
            }
        }

        public string CylinderSide
        {
            get
            {
                return cylinderSide;
            }

            set
            {
                // Side and status arrive already as text from the caller; this row does no
                // conversion of its own.
                if (cylinderSide == value) return;

                cylinderSide = value;
            }
        }

        public string CylinderStatus
        {
            get
            {
                return cylinderStatus;
            }

            set
            {
                if (cylinderStatus == value) return;

                cylinderStatus = value;
            }
        }
    }
}
