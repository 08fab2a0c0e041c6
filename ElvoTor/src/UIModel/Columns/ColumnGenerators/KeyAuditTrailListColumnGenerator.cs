/*
 * Builds the column definitions for the key audit trail list. The two methods each return a newly
 * built ObservableCollection of eight ColumnsInformation entries. The entries and their order are
 * the same in both lists. Every entry shares the first, second and fourth flags (true, false,
 * true). KeyHolderName alone sets the third flag to true, and Date alone supplies a converter.
 * Headers are fetched from the inherited LanguageManager on each call, so both lists reflect the
 * lookup results at the moment they are built.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    // ==================================================
    // CLASS KeyAuditTrailListColumnGenerator
    // ==================================================
    public class KeyAuditTrailListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Only chains to ColumnGeneratorBase; the class declares no fields, so nothing has to be
        /// set before AvailableColumns or DefaultColumns is used.
        /// </summary>
        public KeyAuditTrailListColumnGenerator() : base()
        {

        }

        /// <summary>
        /// The element name, marking and alternative marking entries use the same header keys as
        /// the cylinder group list (lng_name, lng_marking, lng_altMarking), so their header text
        /// comes from the same LanguageManager keys as those columns.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The initializer ends with a trailing comma after the last entry, which C# collection
            // initializers accept; the list still has exactly eight entries.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementType,              "ElementType",          100, LanguageManager["lng_elementType"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementName,              "ElementName",          100, LanguageManager["lng_name"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementMarking,           "ElementMarking",       150, LanguageManager["lng_marking"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementAltMarking,        "ElementAltMarking",    150, LanguageManager["lng_altMarking"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_KeyHolderName,            "KeyHolderName",        200, LanguageManager["lng_keyholder"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_Date,                     "Date",                 150, LanguageManager["lng_date"], typeof(DateTimeToStringConverter), null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ClearCommand,             "ClearCommand",         150, LanguageManager["lng_command"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_CommandResult,            "CommandResult",        150, LanguageManager["lng_result"], null, null, true, false, false, true),
            };
        }

        /// <summary>
        /// Repeats the AvailableColumns entries literally. A change to a header key, converter,
        /// number or flag must be made in both methods, or the default set will no longer match the
        /// available set.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Date is the only entry given a converter, passed as the Type
            // DateTimeToStringConverter, and KeyHolderName is the only entry whose third boolean
            // is true.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementType,              "ElementType",          100, LanguageManager["lng_elementType"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementName,              "ElementName",          100, LanguageManager["lng_name"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementMarking,           "ElementMarking",       150, LanguageManager["lng_marking"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ElementAltMarking,        "ElementAltMarking",    150, LanguageManager["lng_altMarking"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_KeyHolderName,            "KeyHolderName",        200, LanguageManager["lng_keyholder"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_Date,                     "Date",                 150, LanguageManager["lng_date"], typeof(DateTimeToStringConverter), null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_ClearCommand,             "ClearCommand",         150, LanguageManager["lng_command"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.KeyAuditTrailList_CommandResult,            "CommandResult",        150, LanguageManager["lng_result"], null, null, true, false, false, true),
            };
        }
    }
}
