/*
 * Builds the column definitions for the lockchart CKeys list: five entries covering name, mark,
 * type, user assignment and status. Unlike the other generators, this one passes width, header and
 * flags as named arguments. AvailableColumns and DefaultColumns return identical, freshly created
 * collections with headers from the inherited LanguageManager.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.CKeys;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class LockchartCKeysColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty; each list is built on demand.
        /// </summary>
        public LockchartCKeysColumnGenerator()
        {
        
        }

        /// <summary>
        /// Only the first two entries set visibilitySelectable true. Name starts with visible false
        /// and mark with visible true, while type and user assignment are visible but not
        /// visibility-selectable. Widths total 150 + 150 + 100 + 100 + 100 = 600.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The status entry passes string.Empty as its second argument where every other entry
            // repeats its identifier. It also omits visible, so that flag takes the constructor's
            // default.
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.CKeys_Name, Columns.CKeys_Name, 
                    width: 150,
                    header: LanguageManager[$"{Columns.CKeys_Name}. Header"], visible: false, selectable: true, visibilitySelectable: true),
                new( Columns.CKeys_Mark, Columns.CKeys_Mark, 
                    width: 150,
                    header: LanguageManager[$"{Columns.CKeys_Mark}. Header"], visible: true, selectable: true, visibilitySelectable: true),
                new( Columns.CKeys_Type, Columns.CKeys_Type, 
                    width: 100,
                    header: LanguageManager[$"{Columns.CKeys_Type}. Header"], valueConverter: typeof(CKeyTypeToStringConverter), visible: true, visibilitySelectable: false),
                new( Columns.CKeys_UserAssigned, Columns.CKeys_UserAssigned, 
                    width: 100,
                    header: LanguageManager[$"{Columns.CKeys_UserAssigned}. Header"], valueConverter: typeof(UserAssignedToStringConverter), visible: true, visibilitySelectable: false),
                new( Columns.CKeys_Status, string.Empty,
                    width: 100,
                    header: LanguageManager[$"{Columns.CKeys_Status}. Header"], valueConverter: typeof(CKeyStatusToStringConverter), visibilitySelectable: false)
            };
        }

        /// <summary>
        /// Mirrors AvailableColumns entry for entry, including the name column created with visible
        /// false, so the default layout starts with that column not visible.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.CKeys_Name, Columns.CKeys_Name, 
                    width: 150,
                    header: LanguageManager[$"{Columns.CKeys_Name}. Header"], visible: false, selectable: true, visibilitySelectable: true),
                new( Columns.CKeys_Mark, Columns.CKeys_Mark, 
                    width: 150,
                    header: LanguageManager[$"{Columns.CKeys_Mark}. Header"], visible: true, selectable: true, visibilitySelectable: true),
                new( Columns.CKeys_Type, Columns.CKeys_Type, 
                    width: 100,
                    header: LanguageManager[$"{Columns.CKeys_Type}. Header"], valueConverter: typeof(CKeyTypeToStringConverter), visible: true, visibilitySelectable: false),
                new( Columns.CKeys_UserAssigned, Columns.CKeys_UserAssigned, 
                    width: 100,
                    header: LanguageManager[$"{Columns.CKeys_UserAssigned}. Header"], valueConverter: typeof(UserAssignedToStringConverter), visible: true, visibilitySelectable: false),
                new( Columns.CKeys_Status, string.Empty,
                    width: 100,
                    header: LanguageManager[$"{Columns.CKeys_Status}. Header"], valueConverter: typeof(CKeyStatusToStringConverter), visibilitySelectable: false)
            };
        }
    }
}
