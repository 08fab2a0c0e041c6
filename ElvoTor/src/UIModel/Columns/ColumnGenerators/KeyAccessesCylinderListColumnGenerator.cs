/*
 * Describes the five columns of the key accesses cylinder list: name, marking, key holder name,
 * status and side. AvailableColumns and DefaultColumns each return a newly built collection with
 * the same entries. Headers are read from the inherited LanguageManager by "<identifier>. Header".
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Cylinders;
using ElvoTor.ValueConverters.Keys;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class KeyAccessesCylinderListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty; nothing is shared between calls.
        /// </summary>
        public KeyAccessesCylinderListColumnGenerator()
        {
        
        }

        /// <summary>
        /// Every entry passes visibilitySelectable false. The name is 100 wide and the other four
        /// are 150, for 700 in total.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Status and side carry the converter types KeyStatusToStringConverter and
            // CylinderSideToStringConverter, given as Type values; the other three entries pass
            // none.
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.KeyAccessesCylinderList_Name, Columns.KeyAccessesCylinderList_Name, 
                    100, LanguageManager[$"{Columns.KeyAccessesCylinderList_Name}. Header"], visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_Marking, Columns.KeyAccessesCylinderList_Marking, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_Marking}. Header"], visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_KeyHolderName, Columns.KeyAccessesCylinderList_KeyHolderName, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_KeyHolderName}. Header"], visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_Status, Columns.KeyAccessesCylinderList_Status, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_Status}. Header"], 
                    typeof(KeyStatusToStringConverter), visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_Side, Columns.KeyAccessesCylinderList_Side, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_Side}. Header"], 
                    typeof(CylinderSideToStringConverter), visibilitySelectable: false),
            };
        }

        /// <summary>
        /// Holds the same five entries as AvailableColumns, so the defaults equal the full set; any
        /// change to widths or flags has to be made in both methods.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.KeyAccessesCylinderList_Name, Columns.KeyAccessesCylinderList_Name, 
                    100, LanguageManager[$"{Columns.KeyAccessesCylinderList_Name}. Header"], visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_Marking, Columns.KeyAccessesCylinderList_Marking, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_Marking}. Header"], visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_KeyHolderName, Columns.KeyAccessesCylinderList_KeyHolderName, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_KeyHolderName}. Header"], visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_Status, Columns.KeyAccessesCylinderList_Status, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_Status}. Header"], 
                    typeof(KeyStatusToStringConverter), visibilitySelectable: false),
                new( Columns.KeyAccessesCylinderList_Side, Columns.KeyAccessesCylinderList_Side, 
                    150, LanguageManager[$"{Columns.KeyAccessesCylinderList_Side}. Header"], 
                    typeof(CylinderSideToStringConverter), visibilitySelectable: false)
            };
        }
    }



}
