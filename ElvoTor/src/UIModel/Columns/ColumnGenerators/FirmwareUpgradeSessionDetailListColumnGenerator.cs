/*
 * Builds the column descriptions for the grid of per-cylinder results in a firmware upgrade
 * session, once as the full available set and once as the default set. Both methods return seven
 * entries with identical arguments in the same order, so the default view already holds every
 * available column. Each call constructs new ColumnsInformation objects and fetches captions from
 * the LanguageManager indexer, using keys spelled exactly like the Columns members they belong to.
 */
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class FirmwareUpgradeSessionDetailListColumnGenerator : Base.ColumnGeneratorBase
    {
        #region Methods
        /// <summary>
        /// Empty body; any construction work is left to the base class.
        /// </summary>
        public FirmwareUpgradeSessionDetailListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// The three cylinder identity columns (name, marking, side) pass true for the second and
        /// third flags, while Command, CommandResult, ActiveFirmware and FirmwareVersion pass false
        /// for both.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // CylinderName is the only entry with false as its first flag; Side is the only "int"
            // column, and the two firmware columns use the shorter "nvarchar(20)" type string.
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_CylinderName, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_CylinderName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_CylinderMarking, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_CylinderMarking"], null, null, true, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_Side, "int", 100, LanguageManager["FirwareUpgradeSessionDetailList_Side"], null, null, true, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_Command, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_Command"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_CommandResult, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_CommandResult"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_ActiveFirmware, "nvarchar(20)", 100, LanguageManager["FirwareUpgradeSessionDetailList_ActiveFirmware"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_FirmwareVersion, "nvarchar(20)", 100, LanguageManager["FirwareUpgradeSessionDetailList_FirmwareVersion"], null, null, true, false, false, true),
            };
        }
        /// <summary>
        /// Returns a new collection equal entry for entry to AvailableColumns; because the two
        /// lists are separate literals, adding or editing a column in one method leaves the other
        /// unchanged unless it is edited too.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_CylinderName, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_CylinderName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_CylinderMarking, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_CylinderMarking"], null, null, true, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_Side, "int", 100, LanguageManager["FirwareUpgradeSessionDetailList_Side"], null, null, true, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_Command, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_Command"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_CommandResult, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionDetailList_CommandResult"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_ActiveFirmware, "nvarchar(20)", 100, LanguageManager["FirwareUpgradeSessionDetailList_ActiveFirmware"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionDetailList_FirmwareVersion, "nvarchar(20)", 100, LanguageManager["FirwareUpgradeSessionDetailList_FirmwareVersion"], null, null, true, false, false, true),
            };
        }
        #endregion
    }
}
