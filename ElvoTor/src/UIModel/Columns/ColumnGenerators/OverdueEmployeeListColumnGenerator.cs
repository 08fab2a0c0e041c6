/*
 * Supplies the grid columns for the overdue employee list: number, full name, email and phone.
 * Each entry gets a column id, a property-name string, a width and a header text looked up from
 * LanguageManager by resource key. Neither method keeps state, and each call builds a new
 * collection that the caller can edit without affecting later calls.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;

namespace ElvoTor.UIModel.Columns.ColumnGenerators;

public class OverdueEmployeeListColumnGenerator : ColumnGeneratorBase
{
    public OverdueEmployeeListColumnGenerator()
    {

    }

    public ObservableCollection<ColumnsInformation> AvailableColumns()
    {
        var availableColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.OverdueEmployeeList_Number, "Number", 100, LanguageManager["MD_UI_Column_Name_Number"]),
            new(Columns.OverdueEmployeeList_FullName, "FullName", 300, LanguageManager["MD_Managers_PersonList_PersonGrid_FullName"]),
            new(Columns.OverdueEmployeeList_Email, "Email", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"]),
            new(Columns.OverdueEmployeeList_Phone, "Phone", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"])
        };

        return availableColumns;
    }

    /// <summary>
    /// Returns the same four entries as AvailableColumns, so every available column is also in the
    /// default set. The two lists are written out separately, so a change to one has to be copied
    /// to the other to keep them equal.
    /// </summary>
    public ObservableCollection<ColumnsInformation> DefaultColumns()
    {
        var defaultColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.OverdueEmployeeList_Number, "Number", 100, LanguageManager["MD_UI_Column_Name_Number"]),
            new(Columns.OverdueEmployeeList_FullName, "FullName", 300, LanguageManager["MD_Managers_PersonList_PersonGrid_FullName"]),
            new(Columns.OverdueEmployeeList_Email, "Email", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"]),
            new(Columns.OverdueEmployeeList_Phone, "Phone", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"])
        };

        return defaultColumns;
    }

}
