/*
 * Describes the cylinder columns of a lock chart and returns them as ObservableCollections of
 * ColumnsInformation. AvailableColumns returns nine entries. DefaultColumns returns the first two
 * of them plus Marking, built with the same arguments, so Type, Name and Marking form the initial
 * layout and the other six are offered only through the full list. Marking, AltMarking, Color,
 * LengthA and LengthB carry an edit handler type, Status carries a converter type, and Type, Name
 * and SecondName carry neither. Headers are read from the inherited LanguageManager on every call.
 */
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Keeps no state; its results depend only on the Columns identifiers and on the texts
    /// LanguageManager returns at call time.
    /// </summary>
    public class LockchartCylindersColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty; all the work happens in the two factory methods.
        /// </summary>
        public LockchartCylindersColumnGenerator()
        {
        }

        /// <summary>
        /// Builds nine entries in display order. LengthA and LengthB pass the same
        /// CylinderLengthCellEditionHandler type, so one handler type serves both length columns
        /// while their column identifiers and resource keys differ.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Type is the only entry here whose last flag is false, and it uses true, false, true,
            // false. Status uses true, false, false, true. Every other entry uses false, true,
            // false, true, whether or not it has a handler.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation
                    (Columns.CylinderList_Type,
                    "IDS_COMMON_TYPE",
                    60,
                    LanguageManager["IDS_CYLINDER_WIZARD_TYPE_SR"],
                    null,
                    null,
                    true,
                    false,
                    true,
                    false),

                new ColumnsInformation
                    (Columns.CylinderList_Name,
                    "IDS_COMMON_NAME",
                    150,
                    LanguageManager["IDS_COMMON_NAME_SR2"],
                    null,
                    null,
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_SecondName,
                    "IDS_SECONDNAME",
                    150,
                    LanguageManager["IDS_COMMON_SECONDNAME_SR"],
                    null,
                    null,
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_Marking,
                    "IDS_COMMON_MARKING",
                    150,
                    LanguageManager["IDS_CYLINDER_WIZARD_MARKING_SR"],
                    null,
                    typeof(CylinderMarkingCellEditionHandler),
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_AltMarking,
                    "IDS_COMMON_ALT_MARKING",
                    150,
                    LanguageManager["IDS_CYLINDER_WIZARD_ALT_MARKING_SR"],
                    null,
                    typeof(CylinderAltMarkingCellEditionHandler),
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_Status,
                    "IDS_COMMON_STATUS",
                    100,
                    LanguageManager["IDS_COMMON_STATUS_SR"],
                    typeof(ValueConverters.Cylinders.CylinderStatusToStringConverter),
                    null,
                    true,
                    false,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_Color,
                    "IDS_COMMON_COLOR",
                    150,
                    LanguageManager["IDS_COMMON_COLOR_SR"],
                    null,
                    typeof(CylinderColorCellEditionHandler),
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_LengthA,
                    "IDS_LENGTH",
                    100,
                    LanguageManager["IDS_LENGTH_SR"],
                    null,
                    typeof(CylinderLengthCellEditionHandler),
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_LengthB,
                    "IDS_LENGTH2",
                    100,
                    LanguageManager["IDS_LENGTH2_SR"],
                    null,
                    typeof(CylinderLengthCellEditionHandler),
                    false,
                    true,
                    false,
                    true)
            };
        }

        /// <summary>
        /// Holds three of the nine available entries, in the same relative order: Type, Name,
        /// Marking. Their arguments must match those in AvailableColumns, or the same column
        /// identifier would be described in two ways depending on which list a caller reads.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Creates new instances on each call, so changes to this collection do not reach the
            // available list.
            return new ObservableCollection<ColumnsInformation>
          {
                new ColumnsInformation
                    (Columns.CylinderList_Type,
                    "IDS_COMMON_TYPE",
                    60,
                    LanguageManager["IDS_CYLINDER_WIZARD_TYPE_SR"],
                    null,
                    null,
                    true,
                    false,
                    true,
                    false),

                new ColumnsInformation
                    (Columns.CylinderList_Name,
                    "IDS_COMMON_NAME",
                    150,
                    LanguageManager["IDS_COMMON_NAME_SR2"],
                    null,
                    null,
                    false,
                    true,
                    false,
                    true),

                new ColumnsInformation
                    (Columns.CylinderList_Marking,
                    "IDS_COMMON_MARKING",
                    150,
                     LanguageManager["IDS_CYLINDER_WIZARD_MARKING_SR"],
                    null,
                    typeof(CylinderMarkingCellEditionHandler),
                    false,
                    true,
                    false,
                    true)
            };
        }
    }
}
