/*
 * Describes the columns of the visitor list in the same shape as the employee list generator.
 * AvailableColumns returns 23 entries, and DefaultColumns returns FirstName, LastName, Number and
 * Status. Compared with the employee list, the available set has no ValidDateTime, IsUser or
 * Username columns and adds InDateTime and OutDateTime after CreationDateTime. Each call builds a
 * new ObservableCollection of ColumnsInformation, fetching header text through the LanguageManager
 * indexer. Nothing is stored in this class, so the methods can be called in any order.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.Persons;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// This generator is used for VISITOR List columns generation.
    /// </summary>
    public class VisitorListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Initializes a new instance of the VisitorListColumnGenerator class.
        /// </summary>
        public VisitorListColumnGenerator()
        {
            // do nothing
        }

        /// <summary>
        /// This method defines column generators for VISITOR List. Available Column Items.
        /// </summary>
        /// <returns>Collection of Available columns for VISITOR List.</returns>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The three date columns, CreationDateTime, InDateTime and OutDateTime, all use
            // DateTimeToStringConverter with a numeric argument of 150 and the flags true, false,
            // false, true. That is the same flag pattern as the CheckBoxItem entries Title and
            // Suffix. Status is the only other entry with a converter. FirstName, LastName and
            // Number are the only rows whose third boolean is true, and MiddleName matches them
            // apart from that flag. Every remaining text column passes true, true, false, true.
            ObservableCollection<ColumnsInformation> availableColumns = new ObservableCollection<ColumnsInformation>()
            {
                { new ColumnsInformation(Columns.VisitorList_Title, CheckBoxItem, 50, LanguageManager[Msg.VisitorListView_Title], null, null, true, false, false, true) },
                { new ColumnsInformation(Columns.VisitorList_FirstName, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_FirstName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.VisitorList_MiddleName, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_MiddleName], null, null, false, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_LastName, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_LastName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.VisitorList_Suffix, CheckBoxItem, 50, LanguageManager[Msg.VisitorListView_Suffix], null, null, true, false, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Number, TextBoxItem, 100, LanguageManager[Msg.VisitorListView_Number], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.VisitorList_Status, TextBoxItem, 100, LanguageManager[Msg.VisitorListView_Status], typeof(PersonStatusToStringConverter), null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Phone, TextBoxItem, 100, LanguageManager[Msg.VisitorListView_Phone], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_WorkFax, TextBoxItem, 100, LanguageManager[Msg.VisitorListView_WorkFax], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Email, TextBoxItem, 200, LanguageManager[Msg.VisitorListView_Email], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Organization, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_Organization], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_WorkPlace, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_WorkPlace], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Profession, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_Profession], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Department, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_Department], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_Office, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_Office], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_CreationDateTime, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_CreationDateTime], typeof(DateTimeToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.VisitorList_InDateTime, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_InDateTime], typeof(DateTimeToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.VisitorList_OutDateTime, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_OutDateTime], typeof(DateTimeToStringConverter), null, true, false, false, true) },
                { new ColumnsInformation(Columns.VisitorList_AddressStreet, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_AddressStreet], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_AddressCity, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_AddressCity], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_AddressZipCode, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_AddressZipCode], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_AddressState, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_AddressState], null, null, true, true, false, true) },
                { new ColumnsInformation(Columns.VisitorList_AddressCountry, TextBoxItem, 250, LanguageManager[Msg.VisitorListView_AddressCountry], null, null, true, true, false, true) },
            };

            // The returned collection keeps the declared order, from Title through AddressCountry,
            // and is a new instance for each caller.
            return availableColumns;
        }

        /// <summary>
        /// This method defines column generators for VISITOR List. Default Column Items.
        /// </summary>
        /// <returns>Collection of Default columns for VISITOR List.</returns>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // These four rows are copies of the matching rows in AvailableColumns, with the same
            // numeric arguments, flags and converter, so a change to any of those columns has to
            // be made in both methods. Status is the only default column that passes a converter,
            // PersonStatusToStringConverter, and the other three carry the true third flag that
            // sets them apart in the available list.
            ObservableCollection<ColumnsInformation> defaultColumns = new ObservableCollection<ColumnsInformation>()
            {
                { new ColumnsInformation(Columns.VisitorList_FirstName, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_FirstName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.VisitorList_LastName, TextBoxItem, 150, LanguageManager[Msg.VisitorListView_LastName], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.VisitorList_Number, TextBoxItem, 100, LanguageManager[Msg.VisitorListView_Number], null, null, false, true, true, true) },
                { new ColumnsInformation(Columns.VisitorList_Status, TextBoxItem, 100, LanguageManager[Msg.VisitorListView_Status], typeof(PersonStatusToStringConverter), null, true, true, false, true) }
            };

            // A new collection is returned on every call, so callers can modify it without
            // affecting what later calls return.
            return defaultColumns;
        }
    }
}
