/*
 * Describes the columns of the key list: nineteen ColumnsInformation entries available to choose
 * from, and five that form the default layout. Each call builds a new collection with new entries
 * and reads header texts from LanguageManager at that moment. The Type column passes
 * ColumnsMinWidth.KeyTypeMinWidth instead of a literal in the slot where the other columns pass
 * numbers like 150, so both methods follow that one value. The default entries repeat their
 * counterparts in AvailableColumns argument for argument, so both places must change together.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.Themes.Utils;
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Holds no state, so the two methods are independent and can be called in any order.
    /// </summary>
    public class KeyListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Returns the columns in this fixed order. Entries with named arguments set visible,
        /// hideable and sortable directly. The rest pass a converter type, an edit handler type and
        /// four positional booleans, which the ColumnsInformation constructor interprets.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Name and Marking pass true as the third positional flag, while AltMarking, the three
            // KeyHolder name columns and ArticleNumber pass false. The KeyHolder name columns and
            // ArticleNumber also pass true as the first flag, where the others pass false. Only
            // Marking and AltMarking carry edit handlers, and Type is the only column with
            // sortable: false. Dates use DateTimeToStringConverter, except LastDSTUpdate, which
            // uses DateTimeNoSecondsToStringConverter, and HandInDateTime, which passes no
            // converter.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.KeyList_Type, "Type", ColumnsMinWidth.KeyTypeMinWidth, LanguageManager[LocalizationKeys.KeyList_TypeKey], visible: true, hideable: true, sortable: false),
                new ColumnsInformation(Columns.KeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.KeyList_NamKey ], null, null, false, true, true, true),
                new ColumnsInformation(Columns.KeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.KeyList_MarkingKey], null, typeof(KeyMarkingCellEditionHandler), false, true, true, true),
                new ColumnsInformation(Columns.KeyList_AltMarking, "AltMarking", 150, LanguageManager[LocalizationKeys.KeyList_AltMarkingKey], null, typeof(KeyAltMarkingCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.KeyList_KeyHolderFirstName, "KeyHolderFirstName", 200, LanguageManager[LocalizationKeys.KeyList_KeyHolderFirstNameKey], null, null, true, true, false, true),
                new ColumnsInformation(Columns.KeyList_KeyHolderLastName, "KeyHolderLastName", 200, LanguageManager[LocalizationKeys.KeyList_KeyHolderLastNameKey], null, null, true, true, false, true),
                new ColumnsInformation(Columns.KeyList_KeyHolderFullName, "KeyHolderFullName", 200, LanguageManager[LocalizationKeys.KeyList_KeyHolderFullNameKey], null, null, true, true, false, true),
                new ColumnsInformation(Columns.KeyList_Status, "Status", 100, LanguageManager[LocalizationKeys.LastStatusKey], typeof(ValueConverters.Keys.KeyStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_HandOutDateTime, "HandOutDateTime", 150, LanguageManager[LocalizationKeys.KeyList_HandOutDateTimeKey], typeof(ValueConverters.DateAndTime.DateTimeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_HandInDateTime, "HandInDateTime", 150, LanguageManager[LocalizationKeys.KeyList_HandInDateTimeKey], visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_DeviceType, "KeyDeviceType", 200, LanguageManager[LocalizationKeys.DeviceType_Key], typeof(ValueConverters.Keys.KeyDeviceTypeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_LastDSTUpdate, "LastDSTUpdate", 200, LanguageManager[LocalizationKeys.KeyList_LastDstUpdateKey], typeof(ValueConverters.DateAndTime.DateTimeNoSecondsToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_ArticleNumber, "KeyArticleNumber", 150, LanguageManager[LocalizationKeys.Article_Key], null, null, true, true, false, true),
                new ColumnsInformation(Columns.KeyList_ValidityMode, "ValidityMode", 150, LanguageManager[LocalizationKeys.KeyList_ValidityModeKey], typeof(ValueConverters.Keys.KeyValidityTypeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_ValidityFrom, "ValidityFrom", 150, LanguageManager[LocalizationKeys.KeyList_ValidityFromKey], typeof(ValueConverters.DateAndTime.DateTimeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_ValidityTo, "ValidityTo", 150, LanguageManager[LocalizationKeys.KeyList_ValidityToKey], typeof(ValueConverters.DateAndTime.DateTimeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_LastRemoteUpdate, "LastRemoteUpdate", 150, LanguageManager[LocalizationKeys.KeyList_LastRemoteUpdateKey], typeof(ValueConverters.DateAndTime.DateTimeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_RevalidationTo, "RevalidationTo", 150, LanguageManager[LocalizationKeys.KeyList_RevalidationDateKey], typeof(ValueConverters.DateAndTime.DateTimeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_FirmwareVersion, "KeyFirmwareVersion",  200, LanguageManager[LocalizationKeys.KeyList_FirmwareVersionKey],typeof(ValueConverters.Firmwares.FirmwareVersionToStringConverter), visible: true, hideable: false, sortable: true)
            };
        }

        /// <summary>
        /// Returns Type, Name, Marking, Status and DeviceType, a subset of AvailableColumns.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Each entry copies its line in AvailableColumns, including
            // ColumnsMinWidth.KeyTypeMinWidth for Type and the "KeyDeviceType" string for the
            // device type column. The trailing comma after the last entry is allowed in C#
            // collection initializers and adds no element.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.KeyList_Type, "Type", ColumnsMinWidth.KeyTypeMinWidth, LanguageManager[LocalizationKeys.KeyList_TypeKey], visible: true, hideable: true, sortable: false),
                new ColumnsInformation(Columns.KeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.KeyList_NamKey ], null, null, false, true, true, true),
                new ColumnsInformation(Columns.KeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.KeyList_MarkingKey], null, typeof(KeyMarkingCellEditionHandler), false, true, true, true),
                new ColumnsInformation(Columns.KeyList_Status, "Status", 100, LanguageManager[LocalizationKeys.LastStatusKey], typeof(ValueConverters.Keys.KeyStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.KeyList_DeviceType, "KeyDeviceType", 200, LanguageManager[LocalizationKeys.DeviceType_Key], typeof(ValueConverters.Keys.KeyDeviceTypeToStringConverter), visible: true, hideable: false, sortable: true),
            };
        }
    }
}
