/*
 * Turns one cylinder list entry into the strings a lockchart report binds to, and builds them once
 * in the constructor. Text fields are copied from the adapter as they are. Type and status are
 * turned into short text by value converters called with explicit parameter strings. The adapter
 * itself is kept in Cylinder so the report can still reach it. The copied strings are a snapshot,
 * so later changes on the adapter do not reach them.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.ValueConverters.Cylinders;

namespace ElvoTor.Managers.Reports.DataModel.Lockchart
{
    public class LockchartCylinderReportItem
    {
        /// <summary>
        /// Holds the source adapter. Its setter compares by reference, not by value.
        /// </summary>
        private CylinderListItemAdapter cylinder;
        /// <summary>
        /// These empty-string defaults last only until the constructor runs. Whatever the adapter
        /// returns, null included, then replaces them.
        /// </summary>
        private string name = "";
        private string marking = "";
        private string secondName = "";
        private string altMarking = "";
        private string color = "";
        private string type = "";
        private string status = "";
        private string lengthA = "";
        private string lengthB = "";

        /// <summary>
        /// Expects a non-null item; the first read, item.Name, throws if it is null.
        /// </summary>
        public LockchartCylinderReportItem(CylinderListItemAdapter item)
        {
            Name = item.Name;
            Marking = item.Marking;
            SecondName = item.SecondName;
            AltMarking = item.AltMarking;
            Color = item.Color;
            // Joins two results from the same converter and value, the first with parameter "DFS"
            // and the second with "SFD", so the text is the first result followed by the second. A
            // null from either call counts as empty in the string concatenation.
            Type =
                (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(item.Type, null, "DFS", null) +
                (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(item.Type, null, "SFD", null);
            // Status uses a single converter call with the "DFS" parameter. A non-null result that
            // is not a string would make the cast throw.
            Status = (string)new CylinderStatusToStringConverter().Convert(item.Status, null, "DFS", null);
            LengthA = item.LengthA;
            LengthB = item.LengthB;
            Cylinder = item;
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // The equality check skips storing a value that is unchanged. No change
                // notification is raised either way, so the check only avoids a redundant store;
                // every setter below follows the same pattern.
                if (name == value) return;

                name = value;
            }
        }

        public string Marking
        {
            get
            {
                return marking;
            }

            set
            {
                if (marking == value) return;

                marking = value;
            }
        }

        public string SecondName
        {
            get
            {
                return secondName;
            }

            set
            {
                if (secondName == value) return;

                secondName = value;
            }
        }

        public string Color
        {
            get
            {
                return color;
            }

            set
            {
                if (color == value) return;

                color = value;
            }
        }

        public string AltMarking
        {
            get
            {
                return altMarking;
            }

            set
            {
                if (altMarking == value) return;

                altMarking = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }

            set
            {
                if (type == value) return;

                type = value;
            }
        }

        public string Status
        {
            get
            {
                return status;
            }

            set
            {
                if (status == value) return;

                status = value;
            }
        }

        public string LengthA
        {
            get
            {
                return lengthA;
            }

            set
            {
                if (lengthA == value) return;

                lengthA = value;
            }
        }

        public string LengthB
        {
            get
            {
                return lengthB;
            }

            set
            {
                if (lengthB == value) return;

                lengthB = value;
            }
        }

        public CylinderListItemAdapter Cylinder
        {
            get
            {
                return cylinder;
            }

            set
            {
                // Casting both sides to object forces a reference comparison. A distinct adapter
                // that compares equal is still stored, even if the adapter type overloads ==.
                if ((object)cylinder == (object)value) return;

                cylinder = value;
            }
        }
    }
}
