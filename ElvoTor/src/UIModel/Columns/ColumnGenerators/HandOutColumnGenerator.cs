using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Column set for the keys of a hand-out. Both lists hold the same three columns, so the
    /// default view shows every available column.
    /// </summary>
    public class HandOutColumnGenerator : ColumnGeneratorBase
    {
        public HandOutColumnGenerator() : base()
        {
        }

        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.HandOut_Type, "Type", 100, LanguageManager["HandOut_Type"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.HandOut_Name, "Name", 150, LanguageManager["HandOut_Name"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.HandOut_Marking, "Marking", 150, LanguageManager["HandOut_Marking"], null, null, true, false, true, true),
            };
        }

        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return AvailableColumns();
        }
    }
}
