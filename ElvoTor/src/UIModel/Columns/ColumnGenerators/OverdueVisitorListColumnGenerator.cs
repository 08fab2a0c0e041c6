/*
 * Builds the six columns of the overdue visitor list: number, full name, email, phone, and the
 * visitor's in and out times. Widths fall from 200 for the name to 150 for the phone and time
 * columns. Headers come from LanguageManager by key. Both methods hold no state and return a fresh
 * collection with identical entries.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.UIModel.Columns.ColumnGenerators;

public class OverdueVisitorListColumnGenerator : ColumnGeneratorBase
{
    public OverdueVisitorListColumnGenerator()
    {

    }

    public ObservableCollection<ColumnsInformation> AvailableColumns()
    {
        // Number, name, email and phone reuse the header keys of the person list, so their
        // captions match there. The two time columns use keys of their own and pass
        // DateTimeToStringConverter as a Type.
        var availableColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.OverdueVisitorList_Number, "Number", 100, LanguageManager["MD_UI_Column_Name_Number"]),
            new(Columns.OverdueVisitorList_FullName, "FullName", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_FullName"]),
            new(Columns.OverdueVisitorList_Email, "Email", 180, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"]),
            new(Columns.OverdueVisitorList_Phone, "Phone", 150, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"]),
            new(Columns.OverdueVisitorList_InDateTime, "InDateTime", 150, LanguageManager["MD_Views_OverdueVisitorListInformation_Grid_InDateTime"], typeof(DateTimeToStringConverter)),
            new(Columns.OverdueVisitorList_OutDateTime, "OutDateTime", 150, LanguageManager["MD_Views_OverdueVisitorListInformation_Grid_OutDateTime"], typeof(DateTimeToStringConverter))
        };

        return availableColumns;
    }

    /// <summary>
    /// The default set equals the available set; an edit to one list has to be repeated in the
    /// other, or the defaults drift from what can be chosen.
    /// </summary>
    public ObservableCollection<ColumnsInformation> DefaultColumns()
    {
        var defaultColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.OverdueVisitorList_Number, "Number", 100, LanguageManager["MD_UI_Column_Name_Number"]),
            new(Columns.OverdueVisitorList_FullName, "FullName", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_FullName"]),
            new(Columns.OverdueVisitorList_Email, "Email", 180, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"]),
            new(Columns.OverdueVisitorList_Phone, "Phone", 150, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"]),
            new(Columns.OverdueVisitorList_InDateTime, "InDateTime", 150, LanguageManager["MD_Views_OverdueVisitorListInformation_Grid_InDateTime"], typeof(DateTimeToStringConverter)),
            new(Columns.OverdueVisitorList_OutDateTime, "OutDateTime", 150, LanguageManager["MD_Views_OverdueVisitorListInformation_Grid_OutDateTime"], typeof(DateTimeToStringConverter))
        };

        return defaultColumns;
    }

}
