/*
 * Describes the columns of a keys-in-possession list and returns them as new ObservableCollections
 * of ColumnsInformation. AvailableColumns and DefaultColumns build the same four entries in the
 * same order, so the default layout offers the full set. Header texts come from the inherited
 * LanguageManager at call time. The HandInDateTime and Type entries carry a converter type, and no
 * entry carries an edit handler type.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// No fields; the only shared dependency is the inherited LanguageManager indexer.
    /// </summary>
    public class KeysInPossessionListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty because both methods build their results on demand.
        /// </summary>
        public KeysInPossessionListColumnGenerator()
        {
        }

        /// <summary>
        /// The order of the initializer is the order of the returned collection: Name, Marking,
        /// HandInDateTime, Type. Name passes IDS_COMMON_NAME but reads its header under
        /// IDS_KEYS_NAME_SR2, and Marking reads under a cylinder wizard key, so the passed key and
        /// the header key are independent of each other.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Name and Marking use the flags true, false, true, true with no converter; the two
            // converted columns use true, false, false, true.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation
                    (Columns.KeysInPossessionList_Name,
                    "IDS_COMMON_NAME",
                    100,
                    LanguageManager["IDS_KEYS_NAME_SR2"],
                    null,
                    null,
                    true,
                    false,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.KeysInPossessionList_Marking,
                    "IDS_COMMON_MARKING",
                    150,
                    LanguageManager["IDS_CYLINDER_WIZARD_MARKING_SR"],
                    null,
                    null,
                    true,
                    false,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.KeysInPossessionList_HandInDateTime,
                    "IDS_HANDIN_DATE",
                    150,
                    LanguageManager["IDS_HANDIN_DATE_SR"],
                    typeof(ValueConverters.DateAndTime.KeyHandInDateTimeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.KeysInPossessionList_Type,
                    "IDS_KEYS_TYPE",
                    150,
                    LanguageManager["IDS_KEYS_TYPE_SR"],
                    typeof(ValueConverters.KeysInPossession.KeysInPossessionTypeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true)
            };
        }

        /// <summary>
        /// Must be kept in step with AvailableColumns by hand, since each method builds its entries
        /// separately rather than sharing them.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Returns objects distinct from those of AvailableColumns, so editing the entries of
            // one collection leaves the other untouched.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation
                    (Columns.KeysInPossessionList_Name,
                    "IDS_COMMON_NAME",
                    100,
                    LanguageManager["IDS_KEYS_NAME_SR2"],
                    null,
                    null,
                    true,
                    false,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.KeysInPossessionList_Marking,
                    "IDS_COMMON_MARKING",
                    150,
                    LanguageManager["IDS_CYLINDER_WIZARD_MARKING_SR"],
                    null,
                    null,
                    true,
                    false,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.KeysInPossessionList_HandInDateTime,
                    "IDS_HANDIN_DATE",
                    150,
                    LanguageManager["IDS_HANDIN_DATE_SR"],
                    typeof(ValueConverters.DateAndTime.KeyHandInDateTimeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.KeysInPossessionList_Type,
                    "IDS_KEYS_TYPE",
                    150,
                    LanguageManager["IDS_KEYS_TYPE_SR"],
                    typeof(ValueConverters.KeysInPossession.KeysInPossessionTypeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true)
            };
        }
    }
}
