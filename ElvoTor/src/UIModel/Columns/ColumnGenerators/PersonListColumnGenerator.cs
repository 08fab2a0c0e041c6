/*
 * Describes the person-list grid. AvailableColumns returns all 28 columns that can be chosen, and
 * DefaultColumns returns four of them: first name, last name, number and status. Each entry
 * carries a column id, a property-name string, a width, a header from LanguageManager and, for
 * status, the dates, the user flag and the type, a converter passed as a Type. Both methods keep
 * no state and build a new collection per call, so callers can reorder or remove items without
 * side effects.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.General;
using ElvoTor.ValueConverters.Persons;

namespace ElvoTor.UIModel.Columns.ColumnGenerators;

public class PersonListColumnGenerator : ColumnGeneratorBase
{
    /// <summary>
    /// The constructor does no work; headers are read from LanguageManager on each call to the two
    /// methods, not cached here.
    /// </summary>
    public PersonListColumnGenerator()
    {

    }

    /// <summary>
    /// The long-form entries differ only in their flags. The first flag is false for first, middle
    /// and last name and for number, and true for the rest. The third flag is true only for first
    /// name, last name and number. The second and fourth flags are true throughout.
    /// </summary>
    public ObservableCollection<ColumnsInformation> AvailableColumns()
    {
        // Entries come in two styles. The short form sets only IsVisible to false by name. The
        // long form passes null for the converter and the next argument, followed by four
        // positional flags. The short-form entries (title, suffix, creation and valid dates, user
        // flag, visitor times, type and key marking) are the ones marked not visible. The
        // PersonType entry passes "Type" as its property-name string.
        var availableColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.PersonList_Title, "Title", 50, LanguageManager["MD_UI_Column_Name_PersonTitle"], IsVisible: false),
            new(Columns.PersonList_FirstName, "FirstName", 150, LanguageManager["MD_UI_Column_Name_FirstName"], null, null, false, true, true, true),
            new(Columns.PersonList_MiddleName, "MiddleName", 150, LanguageManager["MD_UI_Column_Name_MiddleName"], null, null, false, true, false, true),
            new(Columns.PersonList_LastName, "LastName", 150, LanguageManager["MD_UI_Column_Name_LastName"], null, null, false, true, true, true),
            new(Columns.PersonList_Suffix, "Suffix", 50, LanguageManager["MD_UI_Column_Name_PersonSuffix"], IsVisible: false),
            new(Columns.PersonList_Number, "Number", 100, LanguageManager["MD_UI_Column_Name_Number"], null, null, false, true, true, true),
            new(Columns.PersonList_Status, "Status", 100, LanguageManager["MD_UI_Column_Name_Status"], typeof(PersonStatusToStringConverter), null, true, true, false, true),
            new(Columns.PersonList_Phone, "Phone", 100, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"], null, null, true, true, false, true),
            new(Columns.PersonList_WorkFax, "WorkFax", 100, LanguageManager["MD_Managers_PersonList_PersonGrid_WorkFax"], null, null, true, true, false, true),
            new(Columns.PersonList_Email, "Email", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"], null, null, true, true, false, true),
            new(Columns.PersonList_Organization, "Organization", 250, LanguageManager["MD_Managers_PersonList_PersonGrid_Organization"], null, null, true, true, false, true),
            new(Columns.PersonList_WorkPlace, "WorkPlace", 250, LanguageManager["MD_Managers_PersonList_PersonGrid_WorkPlace"], null, null, true, true, false, true),
            new(Columns.PersonList_Profession, "Profession", 250, LanguageManager["MD_Managers_PersonList_PersonGrid_Profession"], null, null, true, true, false, true),
            new(Columns.PersonList_Department, "Department", 250, LanguageManager["MD_Managers_PersonList_PersonGrid_Department"], null, null, true, true, false, true),
            new(Columns.PersonList_Office, "Office", 250, LanguageManager["MD_Managers_PersonList_PersonGrid_Office"], null, null, true, true, false, true),
            new(Columns.PersonList_CreationDateTime, "CreationDateTime", 150, LanguageManager["MD_Managers_PersonList_PersonGrid_CreationDate"], typeof(DateTimeToStringConverter), IsVisible: false),
            new(Columns.PersonList_EmployeeValidDateTime, "EmployeeValidDateTime", 150, LanguageManager["MD_Managers_PersonList_EmployeeGrid_EmployeeValidDate"], typeof(EmployeeValidDateTimeToStringConverter), IsVisible: false),
            new(Columns.PersonList_IsUser, "IsUser", 50, LanguageManager["MD_UI_Column_Name_IsUser"], typeof(BooleanToStringConverter), IsVisible: false),
            new(Columns.PersonList_AddressStreet, "AddressStreet", 250, LanguageManager["MD_UI_Column_Name_Address"], null, null, true, true, false, true),
            new(Columns.PersonList_AddressCity, "AddressCity", 250, LanguageManager["Md_Managers_PersonList_PersonGrid_AddressCity"], null, null, true, true, false, true),
            new(Columns.PersonList_AddressZipCode, "AddressZipCode", 250, LanguageManager["Md_Managers_PersonList_PersonGrid_AddressZipCode"], null, null, true, true, false, true),
            new(Columns.PersonList_AddressState, "AddressState", 250, LanguageManager["Md_Managers_PersonList_PersonGrid_AddressState"], null, null, true, true, false, true),
            new(Columns.PersonList_AddressCountry, "AddressCountry", 250, LanguageManager["Md_Managers_PersonList_PersonGrid_AddressCountry"], null, null, true, true, false, true),
            new(Columns.PersonList_Username, "Username", 150, LanguageManager["MD_UI_Column_Name_Username"], null, null, true, true, false, true),
            new(Columns.PersonList_VisitorInDateTime, "VisitorInDateTime", 150, LanguageManager["MD_Views_OverdueVisitorListInformation_Grid_InDateTime"], typeof(DateTimeToStringConverter), IsVisible: false),
            new(Columns.PersonList_VisitorOutDateTime, "VisitorOutDateTime", 150, LanguageManager["MD_Views_OverdueVisitorListInformation_Grid_OutDateTime"], typeof(DateTimeToStringConverter), IsVisible: false),
            new(Columns.PersonList_PersonType, "Type", 100, LanguageManager["MD_UI_Column_Name_PersonType"], typeof(PersonTypeToStringConverter), IsVisible: false),
            new(Columns.PersonList_KeyMarking, "KeyMarking", 150, LanguageManager["MD_UI_Column_Name_KeyMarking"], IsVisible: false),
        };

        return availableColumns;
    }

    /// <summary>
    /// Repeats four entries from AvailableColumns with the same ids, widths, headers, converter and
    /// flags. Middle name, which shares the first flag's value with them, is left out. Any change
    /// to one of these four in AvailableColumns must be mirrored here.
    /// </summary>
    public ObservableCollection<ColumnsInformation> DefaultColumns()
    {
        var defaultColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.PersonList_FirstName, "FirstName", 150, LanguageManager["MD_UI_Column_Name_FirstName"], null, null, false, true, true, true),
            new(Columns.PersonList_LastName, "LastName", 150, LanguageManager["MD_UI_Column_Name_LastName"], null, null, false, true, true, true),
            new(Columns.PersonList_Number, "Number", 100, LanguageManager["MD_UI_Column_Name_Number"], null, null, false, true, true, true),
            new(Columns.PersonList_Status, "Status", 100, LanguageManager["MD_UI_Column_Name_Status"], typeof(PersonStatusToStringConverter), null, true, true, false, true),
        };

        return defaultColumns;
    }

}
