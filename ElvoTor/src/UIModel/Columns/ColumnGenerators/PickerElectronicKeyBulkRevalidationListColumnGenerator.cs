using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Column set for the electronic key picker of the bulk revalidation: the key columns of the
    /// key list that tell the keys apart and their revalidation date. Picker lists use the whole
    /// available list as their default.
    /// </summary>
    public class PickerElectronicKeyBulkRevalidationListColumnGenerator : ColumnGeneratorBase
    {
        public PickerElectronicKeyBulkRevalidationListColumnGenerator() : base()
        {
        }

        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.KeyList_Name, "Name", 150, LanguageManager[LocalizationKeys.KeyList_NamKey], null, null, false, true, true, true),
                new ColumnsInformation(Columns.KeyList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.KeyList_MarkingKey], null, null, false, true, true, true),
                new ColumnsInformation(Columns.KeyList_AltMarking, "AltMarking", 150, LanguageManager[LocalizationKeys.KeyList_AltMarkingKey], null, null, false, true, false, true),
                new ColumnsInformation(Columns.KeyList_RevalidationTo, "RevalidationTo", 150, LanguageManager[LocalizationKeys.KeyList_RevalidationDateKey], typeof(ValueConverters.DateAndTime.DateTimeToStringConverter), visible: true, hideable: false, sortable: true),
            };
        }
    }
}
