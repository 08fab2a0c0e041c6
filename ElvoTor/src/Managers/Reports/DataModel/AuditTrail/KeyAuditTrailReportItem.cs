/*
 * Holds plain string rows for audit trail reports, one class for keys and one for cylinders, each
 * a set of already formatted text fields that a report fills and reads. Every field starts as an
 * empty string, so an unset column shows as blank rather than null. Each setter stores the new
 * value only when it differs from the current one and raises no notification. The cylinder row has
 * no alternate marking column.
 */
namespace ElvoTor.Managers.Reports.DataModel.AuditTrail
{
    /// <summary>
    /// Key audit trail report item
    /// </summary>
    public class KeyAuditTrailReportItem
    {
        /// <summary>
        /// Empty string defaults keep every column non-null until a caller assigns one, but a
        /// setter can still store null.
        /// </summary>
        string elementType = "";
        string elementName = "";
        string elementMarking = "";
        string elementAltMarking = "";
        string date = "";

        string clearCommand = "";
        string commandResult = "";
        string keyHolderCompleteName = "";

        public KeyAuditTrailReportItem()
        {
        }

        /// <summary>
        /// Setting the same value again returns early and leaves the field untouched; a different
        /// value, including null, replaces it.
        /// </summary>
        public string ElementType { get => elementType; set { if (elementType == value) { return; } elementType = value; } }
        public string ElementName { get => elementName; set { if (elementName == value) { return; } elementName = value; } }
        public string ElementMarking { get => elementMarking; set { if (elementMarking == value) { return; } elementMarking = value; } }
        public string ElementAltMarking { get => elementAltMarking; set { if (elementAltMarking == value) { return; } elementAltMarking = value; } }
        public string Date { get => date; set { if (date == value) { return; } date = value; } }

        public string ClearCommand { get => clearCommand; set { if (clearCommand == value) { return; } clearCommand = value; } }
        public string CommandResult { get => commandResult; set { if (commandResult == value) { return; } commandResult = value; } }
        public string KeyHolderCompleteName { get => keyHolderCompleteName; set { if (keyHolderCompleteName == value) { return; } keyHolderCompleteName = value; } }
    }

    /// <summary>
    /// Audit trail row for a cylinder, with the same property behaviour as the key row but without
    /// an alternate marking column.
    /// </summary>
    public class CylinderAuditTrailReportItem
    {
        string elementType = "";
        string elementName = "";
        string elementMarking = "";
        string keyHolderCompleteName = "";
        string date = "";

        string clearCommand = "";
        string commandResult = "";

        public CylinderAuditTrailReportItem()
        {
        }

        public string ElementType { get => elementType; set { if (elementType == value) { return; } elementType = value; } }
        public string ElementName { get => elementName; set { if (elementName == value) { return; } elementName = value; } }
        public string ElementMarking { get => elementMarking; set { if (elementMarking == value) { return; } elementMarking = value; } }
        public string KeyHolderCompleteName { get => keyHolderCompleteName; set { if (keyHolderCompleteName == value) { return; } keyHolderCompleteName = value; } }
        public string Date { get => date; set { if (date == value) { return; } date = value; } }

        public string ClearCommand { get => clearCommand; set { if (clearCommand == value) { return; } clearCommand = value; } }
        public string CommandResult { get => commandResult; set { if (commandResult == value) { return; } commandResult = value; } }
    }
}
