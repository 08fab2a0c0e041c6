/*
 * Provides the person columns for the accesses picker: first name, last name, department and
 * organization, returned identically as the available and default sets. Keys and captions come
 * from the PersonList members of Columns and the PersonList keys of LanguageManager rather than
 * picker-specific ones.
 */
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class PickerAccessesPersonListColumnGenerator : Base.ColumnGeneratorBase
    {
        #region Methods
        public PickerAccessesPersonListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// The first three entries pass false, true, true for the first three flags; Organization
        /// reverses that to true, true, false. A new collection is built on every call.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.PersonList_FirstName, "nvarchar(50)", 200, LanguageManager["PersonList_FirstName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.PersonList_LastName, "nvarchar(50)", 200, LanguageManager["PersonList_LastName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.PersonList_Department, "nvarchar(150)", 250, LanguageManager["PersonList_Department"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.PersonList_Organization, "nvarchar(150)", 250, LanguageManager["PersonList_Organization"], null, null, true, true, false, true),
            };
        }

        /// <summary>
        /// Duplicates AvailableColumns entry for entry, so both methods have to be edited together.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.PersonList_FirstName, "nvarchar(50)", 200, LanguageManager["PersonList_FirstName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.PersonList_LastName, "nvarchar(50)", 200, LanguageManager["PersonList_LastName"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.PersonList_Department, "nvarchar(150)", 250, LanguageManager["PersonList_Department"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.PersonList_Organization, "nvarchar(150)", 250, LanguageManager["PersonList_Organization"], null, null, true, true, false, true),
            };
        }
        #endregion
    }
}
