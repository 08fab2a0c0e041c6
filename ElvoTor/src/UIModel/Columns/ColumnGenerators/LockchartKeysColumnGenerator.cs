/*
 * Describes the key columns of a lock chart and returns them as ObservableCollections of
 * ColumnsInformation. AvailableColumns returns a fixed list of twelve entries. DefaultColumns
 * assembles three entries step by step and picks the third from the current system held by
 * ProgramContext. Both methods read header texts through the inherited LanguageManager at call
 * time. The marking columns carry edit handler types, and the status, date and device type columns
 * carry converter types. Because DefaultColumns reads program state, its result can differ between
 * two calls if the current system or its number changes in between.
 */
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;
using ElvoTor.Context;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// No fields; the class depends on the inherited LanguageManager and, in DefaultColumns only,
    /// on ProgramContext.Current.
    /// </summary>
    public class LockchartKeysColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty, as both lists are built on demand.
        /// </summary>
        public LockchartKeysColumnGenerator()
        {
        }

        /// <summary>
        /// Returns a new collection of twelve entries in display order on every call, so a caller
        /// can change it freely.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // KeyList_Type and KeyList_UnType differ only in column identifier. They share the
            // resource key, the integer, the header key, the absence of a converter and handler,
            // and the flags true, false, false, false, so both show the same header text.
            // HandOutDateTime and HandInDateTime use the same DateTimeToStringConverter type. The
            // three key holder name columns use the flags true, true, false, true and no
            // converter.
            return new ObservableCollection<ColumnsInformation>
                {
                    new ColumnsInformation
                        (Columns.KeyList_Type,
                        "IDS_KEYS_TYPE",
                        70,
                        LanguageManager["IDS_KEYS_TYPE_SR"],
                        null,
                        null,
                        true,
                        false,
                        false,
                        false),

                    new ColumnsInformation
                        (Columns.KeyList_UnType,
                        "IDS_KEYS_TYPE",
                        70,
                        LanguageManager["IDS_KEYS_TYPE_SR"],
                        null,
                        null,
                        true,
                        false,
                        false,
                        false),

                    new ColumnsInformation
                        (Columns.KeyList_Name,
                        "IDS_COMMON_NAME",
                        150,
                        LanguageManager["IDS_KEYS_NAME_SR2"],
                        null,
                        null,
                        false,
                        true,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_Marking,
                        "IDS_COMMON_MARKING",
                        150,
                        LanguageManager["IDS_CYLINDER_WIZARD_MARKING_SR"],
                        null,
                        typeof(KeyMarkingCellEditionHandler),
                        false,
                        true,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_AltMarking,
                        "IDS_COMMON_ALT_MARKING",
                        150,
                        LanguageManager["IDS_CYLINDER_WIZARD_ALT_MARKING_SR"],
                        null,
                        typeof(KeyAltMarkingCellEditionHandler),
                        false,
                        true,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_KeyHolderFirstName,
                        "IDS_COMMON_KEYHOLDERFIRSTNAME",
                        200,
                        LanguageManager["IDS_COMMON_KEYHOLDERFIRSTNAME_SR"],
                        null,
                        null,
                        true,
                        true,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_KeyHolderLastName,
                        "IDS_COMMON_KEYHOLDERLASTNAME",
                        200,
                        LanguageManager["IDS_COMMON_KEYHOLDERLASTNAME_SR"],
                        null,
                        null,
                        true,
                        true,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_KeyHolderFullName,
                        "IDS_COMMON_KEYHOLDERFULLNAME",
                        200,
                        LanguageManager["IDS_COMMON_KEYHOLDERFULLNAME_SR"],
                        null,
                        null,
                        true,
                        true,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_Status,
                        "IDS_COMMON_STATUS",
                        100,
                        LanguageManager["IDS_COMMON_STATUS_SR"],
                        typeof(ValueConverters.Keys.KeyStatusToStringConverter),
                        null,
                        true,
                        false,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_HandOutDateTime,
                        "IDS_HANDOUT_DATE",
                        150,
                        LanguageManager["IDS_HANDIN_DATE_SR"],
                        typeof(ValueConverters.DateAndTime.DateTimeToStringConverter),
                        null,
                        true,
                        false,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_HandInDateTime,
                        "IDS_HANDIN_DATE",
                        150,
                        LanguageManager["IDS_HANDIN_DATE_SR"],
                        typeof(ValueConverters.DateAndTime.DateTimeToStringConverter),
                        null,
                        true,
                        false,
                        false,
                        true),

                    new ColumnsInformation
                        (Columns.KeyList_DeviceType,
                        "IDS_KEYSINPOSSESSIONEDITWIZARD_KEY_DEVICE_TYPE",
                        200,
                        LanguageManager["IDS_KEYSINPOSSESSIONEDITWIZARD_KEY_DEVICE_TYPE_SR"],
                        typeof(ValueConverters.Keys.KeyDeviceTypeToStringConverter),
                        null,
                        true,
                        false,
                        false,
                        true)
                };
        }

        /// <summary>
        /// Always returns exactly three entries: Type, Name, and one marking column chosen by the
        /// system number. The entries are built here rather than taken from AvailableColumns, so
        /// their arguments must be kept equal to the matching entries there by hand.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Uses Add calls instead of an initializer because the third entry depends on a check
            // made at run time.
            ObservableCollection<ColumnsInformation> returnValue = new ObservableCollection<ColumnsInformation>();

            // The first entry, with the same arguments as KeyList_Type in AvailableColumns.
            returnValue.Add(
                new ColumnsInformation
                (Columns.KeyList_Type,
                "IDS_KEYS_TYPE",
                70,
                LanguageManager["IDS_KEYS_TYPE_SR"],
                null,
                null,
                true,
                false,
                false,
                false));

            // The second entry, matching KeyList_Name in AvailableColumns.
            returnValue.Add(
                    new ColumnsInformation
                        (Columns.KeyList_Name,
                        "IDS_COMMON_NAME",
                        150,
                        LanguageManager["IDS_KEYS_NAME_SR2"],
                        null,
                        null,
                        false,
                        true,
                        false,
                        true));

            // int.TryParse decides the branch. A number string such as "1234" or "-5" parses and
            // selects AltMarking. A null value, an empty string, text such as "A12", or a value
            // beyond the Int32 range such as "99999999999" fails to parse and selects Marking.
            if (int.TryParse(ProgramContext.Current.System.CurrentSystem.SystemNumber, out int systemID))
            {
                // For a numeric system number, the third column is the alternative marking, edited
                // through KeyAltMarkingCellEditionHandler.
                returnValue.Add(
                new ColumnsInformation
                (Columns.KeyList_AltMarking,
                "IDS_COMMON_ALT_MARKING",
                150,
                LanguageManager["IDS_CYLINDER_WIZARD_ALT_MARKING_SR"],
                null,
                typeof(KeyAltMarkingCellEditionHandler),
                false,
                true,
                false,
                true));
            }
            else
            {
                // For a non-numeric or missing system number, the third column is the plain
                // marking, edited through KeyMarkingCellEditionHandler. Because of this branch,
                // the default list holds exactly one of the two marking columns.
                returnValue.Add(
                    new ColumnsInformation
                        (Columns.KeyList_Marking,
                        "IDS_COMMON_MARKING",
                        150,
                        LanguageManager["IDS_CYLINDER_WIZARD_MARKING_SR"],
                        null,
                        typeof(KeyMarkingCellEditionHandler),
                        false,
                        true,
                        false,
                        true));
            }

            // Returns the collection holding Type, Name and the chosen marking column, in that
            // order.
            return returnValue;
        }
    }
}
