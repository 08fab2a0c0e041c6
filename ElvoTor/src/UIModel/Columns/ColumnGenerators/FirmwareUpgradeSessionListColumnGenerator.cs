/*
 * Supplies the three column descriptions for the firmware upgrade session list, identically for
 * the available and default sets. The DateTime column is the only one that names a converter type,
 * DateTimeToStringConverter, in the fifth argument; the name and marking columns pass null there.
 */
using ElvoTor.ValueConverters.DateAndTime;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class FirmwareUpgradeSessionListColumnGenerator : Base.ColumnGeneratorBase
    {
        #region Methods
        /// <summary>
        /// Sets no state of its own and relies on the base constructor.
        /// </summary>
        public FirmwareUpgradeSessionListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// Each call returns a fresh three-entry collection, so edits made by the caller do not
        /// reach later calls.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.FirwareUpgradeSessionList_CKeyName, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionList_CKeyName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionList_CKeyMarking, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionList_CKeyMarking"], null, null, true, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionList_DateTime, "datetime", 200, LanguageManager["FirwareUpgradeSessionList_DateTime"], typeof(DateTimeToStringConverter), null, true, false, false, true),

            };
        }

        /// <summary>
        /// Must be kept in step with AvailableColumns by hand, since the entries are duplicated
        /// rather than shared.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.FirwareUpgradeSessionList_CKeyName, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionList_CKeyName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionList_CKeyMarking, "nvarchar(50)", 150, LanguageManager["FirwareUpgradeSessionList_CKeyMarking"], null, null, true, true, true, true),
                new ColumnsInformation(Columns.FirwareUpgradeSessionList_DateTime, "datetime", 200, LanguageManager["FirwareUpgradeSessionList_DateTime"], typeof(DateTimeToStringConverter), null, true, false, false, true),
            };
        }
        #endregion
    }
}
