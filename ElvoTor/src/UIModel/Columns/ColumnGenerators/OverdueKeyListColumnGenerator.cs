/*
 * Defines the seven columns of the overdue key list: key name, mark, holder name, hand-out and
 * hand-in times, and the holder's email and phone, all 200 wide. Each entry pairs a column id with
 * a property-name string, a width and a localized header fetched from LanguageManager.
 * AvailableColumns and DefaultColumns list the same seven entries, and each call builds a new
 * collection.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.UIModel.Columns.ColumnGenerators;

public class OverdueKeyListColumnGenerator : ColumnGeneratorBase
{
    public OverdueKeyListColumnGenerator()
    {

    }

    public ObservableCollection<ColumnsInformation> AvailableColumns()
    {
        // The two date-time columns pass DateTimeToStringConverter as a Type in the fifth
        // argument; every other entry passes no converter.
        var availableColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.OverdueKeyList_KeyName, "KeyName", 200, LanguageManager["MD_Managers_KeyList_KeyInformation_Name"]),
            new(Columns.OverdueKeyList_KeyMark, "KeyMark", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_Mark"]),
            new(Columns.OverdueKeyList_KeyHolderName, "KeyHolderName", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_KeyHolderFullName"]),
            new(Columns.OverdueKeyList_HandOutDateTime, "HandOutDateTime", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_HandOutDateTime"], typeof(DateTimeToStringConverter)),
            new(Columns.OverdueKeyList_HandInDateTime, "HandInDateTime", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_HandInDateTime"], typeof(DateTimeToStringConverter)),
            new(Columns.OverdueKeyList_KeyHolderEmail, "KeyHolderEmail", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"]),
            new(Columns.OverdueKeyList_KeyHolderPhone, "KeyHolderPhone", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"])
        };

        return availableColumns;
    }

    /// <summary>
    /// Duplicates AvailableColumns entry for entry, so every available column is in the default
    /// set. Keep the two lists in step when editing either one.
    /// </summary>
    public ObservableCollection<ColumnsInformation> DefaultColumns()
    {
        var defaultColumns = new ObservableCollection<ColumnsInformation>
        {
            new(Columns.OverdueKeyList_KeyName, "KeyName", 200, LanguageManager["MD_Managers_KeyList_KeyInformation_Name"]),
            new(Columns.OverdueKeyList_KeyMark, "KeyMark", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_Mark"]),
            new(Columns.OverdueKeyList_KeyHolderName, "KeyHolderName", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_KeyHolderFullName"]),
            new(Columns.OverdueKeyList_HandOutDateTime, "HandOutDateTime", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_HandOutDateTime"], typeof(DateTimeToStringConverter)),
            new(Columns.OverdueKeyList_HandInDateTime, "HandInDateTime", 200, LanguageManager["MD_Views_KeyListInformation_KeyGrid_HandInDateTime"], typeof(DateTimeToStringConverter)),
            new(Columns.OverdueKeyList_KeyHolderEmail, "KeyHolderEmail", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Email"]),
            new(Columns.OverdueKeyList_KeyHolderPhone, "KeyHolderPhone", 200, LanguageManager["MD_Managers_PersonList_PersonGrid_Phone"])
        };

        return defaultColumns;
    }

}
