/*
 * Describes the columns of the cylinder list as two collections of ColumnsInformation: the full
 * set a user can choose from, and a smaller set that serves as the starting layout. Both methods
 * build a new collection with new entries on every call and read each header text from
 * LanguageManager at that moment. Callers may therefore change what they get back without
 * affecting later results. The four default entries repeat their counterparts in the full set
 * argument for argument, so an edit to one must be made to the other.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.Themes.Utils;
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Holds no state of its own, so its two methods can be called in any order and any number of
    /// times.
    /// </summary>
    public class CylinderListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Returns all twelve cylinder columns in a fixed order. Entries with named arguments set
        /// visible, hideable and sortable directly. The others pass a converter type, an edit
        /// handler type and four positional booleans, whose meaning is fixed by the
        /// ColumnsInformation constructor.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Type is the only column here built with sortable: false. LengthA and LengthB share
            // CylinderLengthCellEditionHandler, and FirmwareVersionA and FirmwareVersionB share
            // FirmwareVersionToStringConverter, so changing either type affects both columns of
            // its pair. Name passes null where the other positional entries pass a handler type.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.CylinderList_Type, "Type", 80, LanguageManager[LocalizationKeys.CylinderList_TypeKey], visible: true, hideable: true, sortable: false),
                new ColumnsInformation(Columns.CylinderList_Name, "Name", 150, LanguageManager[LocalizationKeys.Name_Key ], null, null, false, true, true, true),
                new ColumnsInformation(Columns.CylinderList_SecondName, "SecondName", 150, LanguageManager[LocalizationKeys.CylinderList_SecondNameKey], null, typeof(CylinderSecondNameCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.CylinderList_MarkingKey], null, typeof(CylinderMarkingCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_AltMarking, "AltMarking", 150, LanguageManager[LocalizationKeys.CylinderList_AltMarkingKey], null, typeof(CylinderAltMarkingCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_Status, "Status", 100, LanguageManager[LocalizationKeys.LastStatusKey], typeof(ValueConverters.Cylinders.CylinderStatusToStringConverter), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.CylinderList_Color, "CylinderColor", 150, LanguageManager[LocalizationKeys.CylinderList_CylinderColorKey], null, typeof(CylinderColorCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_LengthA, "CylinderLengthA", 100, LanguageManager[LocalizationKeys.CylinderList_CylinderLengthKey], null, typeof(CylinderLengthCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_LengthB, "CylinderLengthB", 100, LanguageManager[LocalizationKeys.CylinderList_CylinderLength_02Key], null, typeof(CylinderLengthCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_ArticleNumber, "CylinderArticleNumber", 150, LanguageManager[LocalizationKeys.Article_Key], null, typeof(CylinderArticleNumberCellEditionHandler), false, true, false, true),
                                new ColumnsInformation(Columns.CylinderList_FirmwareVersionA, "CylinderFirmwareVersionA", 200, LanguageManager[LocalizationKeys.CylinderList_FirmwareVersionKey], typeof(ValueConverters.Firmwares.FirmwareVersionToStringConverter ), visible: true, hideable: false, sortable: true),
                new ColumnsInformation(Columns.CylinderList_FirmwareVersionB, "CylinderFirmwareVersionB", 200, LanguageManager[LocalizationKeys.CylinderList_FirmwareVersion_02Key], typeof(ValueConverters.Firmwares.FirmwareVersionToStringConverter ), visible: true, hideable: false, sortable: true)
            };
        }

        /// <summary>
        /// Returns Type, Name, Marking and Status, a subset of AvailableColumns.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Each entry copies the matching line in AvailableColumns with the same width slot,
            // header key, converter, handler and flags. A column added here without a matching
            // line there would be a default column that is absent from the full set.
            return new ObservableCollection<ColumnsInformation>
            {
                new ColumnsInformation(Columns.CylinderList_Type, "Type", 80, LanguageManager[LocalizationKeys.CylinderList_TypeKey], visible: true, hideable: true, sortable: false),
                new ColumnsInformation(Columns.CylinderList_Name, "Name", 150, LanguageManager[LocalizationKeys.Name_Key ], null, null, false, true, true, true),
                new ColumnsInformation(Columns.CylinderList_Marking, "Marking", 150, LanguageManager[LocalizationKeys.CylinderList_MarkingKey], null, typeof(CylinderMarkingCellEditionHandler), false, true, false, true),
                new ColumnsInformation(Columns.CylinderList_Status, "Status", 100, LanguageManager[LocalizationKeys.LastStatusKey], typeof(ValueConverters.Cylinders.CylinderStatusToStringConverter), visible: true, hideable: false, sortable: true)
            };
        }
    }
}
