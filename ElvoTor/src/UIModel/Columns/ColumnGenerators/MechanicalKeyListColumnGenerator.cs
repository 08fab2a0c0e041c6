/*
 * Describes the four columns of the mechanical key list as ColumnsInformation entries, once as the
 * full set and once as the default set, with identical arguments in both. Each call builds a new
 * collection and reads header texts from LanguageManager anew. A change to one list must be
 * repeated in the other to keep them equal.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.Themes.Utils;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class MechanicalKeyListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Every column is sortable, and only Name and Marking are created with hideable: true.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Headers differ from the electronic key list: Marking is titled through
            // Authorization_Key, and Status through Status_Key rather than LastStatusKey. Name, as
            // in that list, uses Description_Key.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.MechanicalKeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.Description_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.MechanicalKeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.Authorization_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.MechanicalKeyList_Status, "Status", 150, LanguageManager[LocalizationKeys.Status_Key], typeof(ValueConverters.Keys.KeyStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.MechanicalKeyList_KeyHolder, "KeyHolder", 150, LanguageManager[LocalizationKeys.KeyHolder_Key], typeof(ValueConverters.Keys.KeyHolderToStringConverter), visible: true, hideable: false, sortable: true)
            };
        }

        /// <summary>
        /// Returns the same four columns as AvailableColumns, so no available column is left out of
        /// the default layout.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.MechanicalKeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.Description_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.MechanicalKeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.Authorization_Key], visible: true, hideable: true, sortable: true),
                new ColumnsInformation(Columns.MechanicalKeyList_Status, "Status", 150, LanguageManager[LocalizationKeys.Status_Key], typeof(ValueConverters.Keys.KeyStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.MechanicalKeyList_KeyHolder, "KeyHolder", 150, LanguageManager[LocalizationKeys.KeyHolder_Key], typeof(ValueConverters.Keys.KeyHolderToStringConverter), visible: true, hideable: false, sortable: true)
            };
        }
    }
}
