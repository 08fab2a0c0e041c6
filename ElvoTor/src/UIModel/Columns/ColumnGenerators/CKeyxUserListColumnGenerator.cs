/*
 * Builds the column descriptions for a list of CKeysxUser entries and returns a new
 * ObservableCollection on each call. AvailableColumns and DefaultColumns return the same five
 * entries with the same arguments, so the default layout already shows every column this generator
 * offers. Each entry pairs a column identifier with a resource key, an integer, a header text
 * looked up through the inherited LanguageManager, an optional converter type, an optional edit
 * handler type and four flags. Nothing is cached, so the header texts are whatever the language
 * gives at the moment a method is called.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Holds no state of its own; the members it uses are Columns identifiers and the
    /// LanguageManager indexer, which is not declared here and so comes from ColumnGeneratorBase.
    /// </summary>
    public class CKeyxUserListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Nothing to set up, since both methods build their results from scratch on each call.
        /// </summary>
        public CKeyxUserListColumnGenerator()
        {
        }

        /// <summary>
        /// Returns a new collection on each call, so a caller may add, remove or reorder entries
        /// without affecting later calls or the result of DefaultColumns. Name and Mark look up
        /// their header text under the same key they pass. Type, HandInDateTime and SystemNumber
        /// pass one key and look up another, so changing one of those keys does not change the
        /// other.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Name and Mark pass null for both converter and handler and set all four flags true;
            // Type, HandInDateTime and SystemNumber pass a converter type and use the flags true,
            // false, false, true.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation
                    (Columns.CKeysxUser_Name,
                    "IDS_COMMON_NAME",
                    150,
                    LanguageManager["IDS_COMMON_NAME"],
                    null,
                    null,
                    true,
                    true,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_Mark,
                    "IDS_COMMON_MARKING",
                    150,
                    LanguageManager["IDS_COMMON_MARKING"],
                    null,
                    null,
                    true,
                    true,
                    true,
                    true),
                
                new ColumnsInformation
                    (Columns.CKeysxUser_Type,
                    "IDS_COMMON_TYPE",
                    100,
                    LanguageManager["IDS_BATTERYPOPUP_TYPE"],
                    typeof(ValueConverters.CKeys.CKeyTypeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_HandInDateTime,
                    "IDS_HANDIN_DATE",
                    100,
                    LanguageManager["IDS_HANDIN_DATE_SR"],
                    typeof(ValueConverters.DateAndTime.KeyHandInDateTimeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_SystemNumber,
                    "IDS_COMMON_SYSTEMNR",
                    100,
                    LanguageManager["IDS_COMMON_SYSTEMNR_SR"],
                    typeof(ValueConverters.Systems.SystemIDToNumberConverter),
                    null,
                    true,
                    false,
                    false,
                    true)
            };
        }

        /// <summary>
        /// Repeats AvailableColumns entry for entry. A change to a column here has to be repeated
        /// there, or the two lists will describe the same column identifier in two ways.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Creates its own instances, so the default entries are never the same objects as
            // those in the available list.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation
                    (Columns.CKeysxUser_Name,
                    "IDS_COMMON_NAME",
                    150,
                    LanguageManager["IDS_COMMON_NAME"],
                    null,
                    null,
                    true,
                    true,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_Mark,
                    "IDS_COMMON_MARKING",
                    150,
                    LanguageManager["IDS_COMMON_MARKING"],
                    null,
                    null,
                    true,
                    true,
                    true,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_Type,
                    "IDS_COMMON_TYPE",
                    100,
                    LanguageManager["IDS_BATTERYPOPUP_TYPE"],
                    typeof(ValueConverters.CKeys.CKeyTypeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_HandInDateTime,
                    "IDS_HANDIN_DATE",
                    100,
                    LanguageManager["IDS_HANDIN_DATE_SR"],
                    typeof(ValueConverters.DateAndTime.KeyHandInDateTimeToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CKeysxUser_SystemNumber,
                    "IDS_COMMON_SYSTEMNR",
                    100,
                    LanguageManager["IDS_COMMON_SYSTEMNR_SR"],
                    typeof(ValueConverters.Systems.SystemIDToNumberConverter),
                    null,
                    true,
                    false,
                    false,
                    true)
          };
        }
    }
}
