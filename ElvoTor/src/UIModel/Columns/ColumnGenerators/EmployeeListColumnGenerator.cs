/*
 * Describes the columns of the employee list. AvailableColumns returns every column that can be
 * shown, 24 entries, and DefaultColumns returns a four-entry subset of them: FirstName, LastName,
 * Number and Status. Each method builds a new ObservableCollection of ColumnsInformation on every
 * call, reading header text through the LanguageManager indexer and using the item kinds
 * TextBoxItem and CheckBoxItem that come from ColumnGeneratorBase. The two methods share no state
 * in this class, so they can be called in any order. The only link between them is that the
 * default rows are written as exact copies of the matching available rows.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.General;
using ElvoTor.ValueConverters.Persons;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// This generator is used for EMPLOYEE List columns generation.
    /// </summary>
    public class EmployeeListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Initializes a new instance of the EmployeeListColumnGenerator class.
        /// </summary>
        public EmployeeListColumnGenerator()
        {
            // do nothing
        }

        /// <summary>
        /// This method defines column generators for EMPLOYEE List. Available Column Items.
        /// </summary>
        /// <returns>Collection of Available columns for EMPLOYEE List.</returns>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Title and Suffix are the only entries built with CheckBoxItem and a numeric argument
            // of 50. IsUser also uses 50 but stays a TextBoxItem and relies on
            // BooleanToStringConverter. FirstName, LastName and Number pass false, true, true,
            // true, and MiddleName differs from them only in its third flag. CreationDateTime,
            // ValidDateTime and IsUser pass true, false, false, true, like Title and Suffix, and
            // every other column passes true, true, false, true. Converter types are given only
            // for Status, CreationDateTime, ValidDateTime and IsUser.
            ObservableCollection<ColumnsInformation> availableColumns = new ObservableCollection<ColumnsInformation>()
            {
                { new ColumnsInformation(Columns.EmployeeList_Title, CheckBoxItem, 50, LanguageManager[Msg.EmployeeListView_Title], null, null, true, false, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_FirstName, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_FirstName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.EmployeeList_MiddleName, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_MiddleName], null, null, false, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_LastName, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_LastName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.EmployeeList_Suffix, CheckBoxItem, 50, LanguageManager[Msg.EmployeeListView_Suffix], null, null, true, false, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Number, TextBoxItem, 100, LanguageManager[Msg.EmployeeListView_Number], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.EmployeeList_Status, TextBoxItem, 100, LanguageManager[Msg.EmployeeListView_Status], typeof(PersonStatusToStringConverter), null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Phone, TextBoxItem, 100, LanguageManager[Msg.EmployeeListView_Phone], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_WorkFax, TextBoxItem, 100, LanguageManager[Msg.EmployeeListView_WorkFax], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Email, TextBoxItem, 200, LanguageManager[Msg.EmployeeListView_Email], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Organization, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_Organization], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_WorkPlace, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_WorkPlace], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Profession, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_Profession], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Department, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_Department], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Office, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_Office], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_CreationDateTime, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_CreationDateTime], typeof(DateTimeToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_ValidDateTime, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_ValidDateTime], typeof(EmployeeValidDateTimeToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_IsUser, TextBoxItem, 50, LanguageManager[Msg.EmployeeListView_IsEmployeeUser], typeof(BooleanToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_AddressStreet, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_AddressStreet], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_AddressCity, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_AddressCity], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_AddressZipCode, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_AddressZipCode], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_AddressState, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_AddressState], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_AddressCountry, TextBoxItem, 250, LanguageManager[Msg.EmployeeListView_AddressCountry], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.EmployeeList_Username, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_Username], null, null, true, true, false, true) },
            };

            // The entries come back in the declared order, starting with Title and ending with
            // Username, in a collection that is new for each call.
            return availableColumns;
        }

        /// <summary>
        /// This method defines column generators for EMPLOYEE List. Default Column Items.
        /// </summary>
        /// <returns>Collection of Default columns for EMPLOYEE List.</returns>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Each of the four rows has the same arguments as its row in AvailableColumns, so a
            // column's converter, numeric argument or flags must be changed in both places to keep
            // the two lists consistent. FirstName, LastName and Number are the only columns whose
            // third boolean is true. They appear here together with Status, the only default entry
            // that passes a converter, PersonStatusToStringConverter.
            ObservableCollection<ColumnsInformation> defaultColumns = new ObservableCollection<ColumnsInformation>()
            {
                { new ColumnsInformation(Columns.EmployeeList_FirstName, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_FirstName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.EmployeeList_LastName, TextBoxItem, 150, LanguageManager[Msg.EmployeeListView_LastName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.EmployeeList_Number, TextBoxItem, 100, LanguageManager[Msg.EmployeeListView_Number], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.EmployeeList_Status, TextBoxItem, 100, LanguageManager[Msg.EmployeeListView_Status], typeof(PersonStatusToStringConverter), null, true, true, false, true) },
            };

            // Callers receive a separate collection each time, so editing it does not change what
            // the next call returns.
            return defaultColumns;
        }
    }
}
