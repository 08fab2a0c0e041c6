/*
 * Defines the columns for the cylinder audit trail list as seven ColumnsInformation entries. Each
 * entry is built from a column identifier, a width and a header read from the inherited
 * LanguageManager under "<identifier>. Header". AvailableColumns and DefaultColumns hold identical
 * entries, so every available column is also in the default set. A new column must be added to
 * both methods to appear in the default layout.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.DateAndTime;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Adds no fields to ColumnGeneratorBase, from which LanguageManager is inherited.
    /// </summary>
    public class CylinderAuditTrailListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty; nothing is cached between calls.
        /// </summary>
        public CylinderAuditTrailListColumnGenerator()
        {
        
        }

        /// <summary>
        /// Returns a new collection on every call, so header text is whatever LanguageManager
        /// returns at the moment of the call. Widths sum to 100 + 100 + 150 + 200 + 150 + 150 + 150
        /// = 1000.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The order of the entries is the order of the collection. The key holder name is the
            // only entry that leaves visibilitySelectable at the constructor's default. The date
            // is the only entry carrying a converter, DateTimeToStringConverter, which is passed
            // as a Type rather than an instance.
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.CylinderAuditTrailList_ElementType, Columns.CylinderAuditTrailList_ElementType, 
                    100, LanguageManager[$"{Columns.CylinderAuditTrailList_ElementType}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_ElementName, Columns.CylinderAuditTrailList_ElementName, 
                    100, LanguageManager[$"{Columns.CylinderAuditTrailList_ElementName}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_ElementMarking, Columns.CylinderAuditTrailList_ElementMarking, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_ElementMarking}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_KeyHolderName, Columns.CylinderAuditTrailList_KeyHolderName, 
                    200, LanguageManager[$"{Columns.CylinderAuditTrailList_KeyHolderName}. Header"]),
                new( Columns.CylinderAuditTrailList_Date, Columns.CylinderAuditTrailList_Date, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_Date}. Header"], 
                    typeof(DateTimeToStringConverter), visibilitySelectable: false),
                new(Columns.CylinderAuditTrailList_ClearCommand, Columns.CylinderAuditTrailList_ClearCommand, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_ClearCommand}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_CommandResult, Columns.CylinderAuditTrailList_CommandResult, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_CommandResult}. Header"], visibilitySelectable: false),
             
            };
        }

        /// <summary>
        /// Must stay in step with AvailableColumns: it lists the same seven entries with the same
        /// widths and flags, so the default layout currently equals the full set.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Entries are created anew each time, so edits a caller makes to a returned collection
            // or its entries do not reach the next call.
            return new ObservableCollection<ColumnsInformation>()
            {
                   new( Columns.CylinderAuditTrailList_ElementType, Columns.CylinderAuditTrailList_ElementType, 
                    100, LanguageManager[$"{Columns.CylinderAuditTrailList_ElementType}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_ElementName, Columns.CylinderAuditTrailList_ElementName, 
                    100, LanguageManager[$"{Columns.CylinderAuditTrailList_ElementName}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_ElementMarking, Columns.CylinderAuditTrailList_ElementMarking, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_ElementMarking}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_KeyHolderName, Columns.CylinderAuditTrailList_KeyHolderName, 
                    200, LanguageManager[$"{Columns.CylinderAuditTrailList_KeyHolderName}. Header"]),
                new( Columns.CylinderAuditTrailList_Date, Columns.CylinderAuditTrailList_Date, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_Date}. Header"], 
                    typeof(DateTimeToStringConverter), visibilitySelectable: false),
                new(Columns.CylinderAuditTrailList_ClearCommand, Columns.CylinderAuditTrailList_ClearCommand, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_ClearCommand}. Header"], visibilitySelectable: false),
                new( Columns.CylinderAuditTrailList_CommandResult, Columns.CylinderAuditTrailList_CommandResult, 
                    150, LanguageManager[$"{Columns.CylinderAuditTrailList_CommandResult}. Header"], visibilitySelectable: false),
            };
        }
    }
}
