/*
 * Describes the five columns of the electronic key list as ColumnsInformation entries, once as the
 * full set and once as the default set. Both methods return the same five entries with the same
 * arguments. Each call builds a new collection and reads header texts from LanguageManager anew. A
 * column added to one method therefore appears neither in the other nor in any earlier result
 * unless it is added there too.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.Themes.Utils;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class ElectronicKeyListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// All entries use named flags and all are sortable. Only Name and Marking are created with
        /// hideable: true. Status, DeviceType and KeyHolder turn their values into text through
        /// converters from ValueConverters.Keys.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The Name column takes its header from Description_Key rather than from a name key.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.ElectronicKeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.Description_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.Marking_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_Status, "Status", 150, LanguageManager[LocalizationKeys.LastStatusKey], typeof(ValueConverters.Keys.KeyStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_KeyType, "DeviceType", 150, LanguageManager[LocalizationKeys.DeviceType_Key], typeof(ValueConverters.Keys.KeyDeviceTypeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_KeyHolder, "KeyHolder", 150, LanguageManager[LocalizationKeys.KeyHolder_Key], typeof(ValueConverters.Keys.KeyHolderToStringConverter), visible: true, hideable: false, sortable: true)
            };
        }

        /// <summary>
        /// Returns the same list as AvailableColumns, so the default layout already holds every
        /// available column.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.ElectronicKeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.Description_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.Marking_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_Status, "Status", 150, LanguageManager[LocalizationKeys.LastStatusKey], typeof(ValueConverters.Keys.KeyStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_KeyType, "DeviceType", 150, LanguageManager[LocalizationKeys.DeviceType_Key], typeof(ValueConverters.Keys.KeyDeviceTypeToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.ElectronicKeyList_KeyHolder, "KeyHolder", 150, LanguageManager[LocalizationKeys.KeyHolder_Key], typeof(ValueConverters.Keys.KeyHolderToStringConverter), visible: true, hideable: false, sortable: true)
            };
        }
    }
}
