/*
 * Builds the column descriptions for the cylinder key group list. AvailableColumns and
 * DefaultColumns each return a newly built ObservableCollection of six ColumnsInformation entries,
 * and the two sets match in order and in every argument. Both methods use TextBoxItem and the
 * LanguageManager indexer, which this class does not declare and so gets from ColumnGeneratorBase.
 * Neither method reads or writes fields of this class, so they can be called in any order and any
 * number of times.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Cylinders;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// This generator is used for Cylinder Key Group List columns generation.
    /// </summary>
    public class CylinderKeyGroupListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Initializes a new instance of the CylinderKeyGroupListColumnGenerator class.
        /// </summary>
        public CylinderKeyGroupListColumnGenerator()
        {
            // do nothing
        }

        /// <summary>
        /// This method defines column generators for Cylinder Key Group List. Available Column Items.
        /// </summary>
        /// <returns>Collection of Available columns for Cylinder Key Group List.</returns>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Every call creates a new collection and new entries, so a caller may add, remove or
            // reorder items without affecting later calls. Header text is fetched through
            // LanguageManager here, once per entry per call, and is not stored by the generator.
            // Status and Side are the only entries that pass a converter type,
            // CylinderStatusToStringConverter and CylinderSideToStringConverter, while the rest
            // pass null in that slot. The third boolean argument is true only for Name and
            // Marking.
            ObservableCollection<ColumnsInformation> availableColumns = new ObservableCollection<ColumnsInformation>()
            {
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Name, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Name], null, null, true, false, true, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Marking, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Marking], null, null, true, false, true, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Status, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Status], typeof(CylinderStatusToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Side, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Side], typeof(CylinderSideToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Type, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Type], null, null, true, false, false, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_AltMarking, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_AltMarking], null, null, true, false, false, true) },
            };

            // The returned collection holds the six entries in the order declared above: Name,
            // Marking, Status, Side, Type, AltMarking.
            return availableColumns;
        }

        /// <summary>
        /// This method defines column generators for Cylinder Key Group List. Default Column Items.
        /// </summary>
        /// <returns>Collection of Default columns for Cylinder Key Group List.</returns>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // This list repeats the available list entry for entry, with the same converters, the
            // same numeric argument of 150 and the same boolean pattern, so every available column
            // is also a default one. A change to a row in one method has to be copied to the
            // other, or the two sets will diverge.
            ObservableCollection<ColumnsInformation> defaultColumns = new ObservableCollection<ColumnsInformation>()
            {
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Name, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Name], null, null, true, false, true, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Marking, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Marking], null, null, true, false, true, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Status, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Status], typeof(CylinderStatusToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Side, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Side], typeof(CylinderSideToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_Type, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_Type], null, null, true, false, false, true) },
                { new ColumnsInformation(Columns.CylinderKeyGroupList_AltMarking, TextBoxItem, 150, LanguageManager[Msg.CylinderKeyGroupListComponent_AltMarking], null, null, true, false, false, true) },
            };

            // As with AvailableColumns, the caller receives its own fresh collection on each call.
            return defaultColumns;
        }
    }
}
