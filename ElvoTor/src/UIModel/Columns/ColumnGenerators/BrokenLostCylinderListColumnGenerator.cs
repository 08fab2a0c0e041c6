/*
 * Builds the column definitions for the broken or lost cylinder list. Each call to either public
 * method creates a new ObservableCollection of five ColumnsInformation entries. Each entry pairs a
 * Columns identifier with a name string, a number, a localized header, a converter type or null,
 * and four flags. AvailableColumns and DefaultColumns produce the same entries in the same order,
 * so the two sets match. Header text is read from LanguageManager on every call, so each call gets
 * whatever text that indexer returns at that moment.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Holds no fields of its own, so the two methods depend only on their inline literals and on
    /// the inherited LanguageManager.
    /// </summary>
    public class BrokenLostCylinderListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Only chains to the base constructor. The LanguageManager indexer used below must come
        /// from the class hierarchy, because this class declares no member by that name.
        /// </summary>
        public BrokenLostCylinderListColumnGenerator() : base()
        {

        }

        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // A new collection is created on each call, so a caller can add, remove or reorder
            // entries without changing what the next call returns.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.BrokenLostCylinderList_Checked,             "Checked",                  150, LanguageManager["lng_checked"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_CylinderName,        "CylinderName",             200, LanguageManager["lng_cylinderName"], null, null, true, true, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_CylinderSecondName,  "CylinderSecondName",       200, LanguageManager["lng_cylinderSecondName"], null, null, true, true, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_CylinderMarking,     "CylinderMarking",          200, LanguageManager["lng_cylinderMarking"], null, null, true, true, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_Side,                "Side",                     100, LanguageManager["lng_side"], typeof(LockchartAccessSideToStringConverter), null, true, false, true, true)
            };
        }

        /// <summary>
        /// These entries are written out a second time rather than shared with AvailableColumns, so
        /// any change to a header key, converter or flag must be repeated here. The name, second
        /// name and marking entries differ from Checked and Side only in the second boolean, which
        /// is true for them and false for the other two.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Side is the only entry given a converter, passed as the Type
            // LockchartAccessSideToStringConverter rather than an instance; every other entry
            // passes null there.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.BrokenLostCylinderList_Checked,             "Checked",                  150, LanguageManager["lng_checked"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_CylinderName,        "CylinderName",             200, LanguageManager["lng_cylinderName"], null, null, true, true, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_CylinderSecondName,  "CylinderSecondName",       200, LanguageManager["lng_cylinderSecondName"], null, null, true, true, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_CylinderMarking,     "CylinderMarking",          200, LanguageManager["lng_cylinderMarking"], null, null, true, true, true, true),
               new ColumnsInformation(Columns.BrokenLostCylinderList_Side,                "Side",                     100, LanguageManager["lng_side"], typeof(LockchartAccessSideToStringConverter), null, true, false, true, true)
            };
        }
    }
}
