/*
 * Defines the ten columns of the job cylinder list, running from the checked flag through cylinder
 * names and markings, side, status, and CKey marking and name, to the task quantity. Both methods
 * construct a fresh ObservableCollection of ColumnsInformation entries whose headers come from the
 * inherited LanguageManager under "<identifier>. Header". The two lists are currently identical.
 * Side and status carry converter types imported from the Lockchart and Jobs converter namespaces,
 * while every other column passes no converter argument.
 */
using System.Collections.ObjectModel;
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Jobs;
using ElvoTor.ValueConverters.Lockchart;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Adds nothing to ColumnGeneratorBase beyond the two list builders.
    /// </summary>
    public class JobListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Empty; the lists need no setup beyond the inherited LanguageManager.
        /// </summary>
        public JobListColumnGenerator()
        {
        
        }

        /// <summary>
        /// The checked and task quantity columns are 150 wide, side is 100 and the other seven are
        /// 200, giving 150 + 7 × 200 + 100 + 150 = 1800.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // No entry here passes visibilitySelectable, so all ten take the constructor's default
            // for it, unlike the other generators where several columns set it to false.
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.JobCylinderList_Checked, Columns.JobCylinderList_Checked, 
                    150, LanguageManager[$"{Columns.JobCylinderList_Checked}. Header"]),
                new( Columns.JobCylinderList_CylinderName, Columns.JobCylinderList_CylinderName, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderName}. Header"]),
                new( Columns.JobCylinderList_CylinderSecondName, Columns.JobCylinderList_CylinderSecondName, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderSecondName}. Header"]),
                new( Columns.JobCylinderList_CylinderMarking, Columns.JobCylinderList_CylinderMarking,
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderMarking}. Header"]),
                new( Columns.JobCylinderList_CylinderAltMarking, Columns.JobCylinderList_CylinderAltMarking, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderAltMarking}. Header"]),
                new( Columns.JobCylinderList_Side, Columns.JobCylinderList_Side, 
                    100, LanguageManager[$"{Columns.JobCylinderList_Side}. Header"], 
                    typeof(LockchartAccessSideToStringConverter)),
                new( Columns.JobCylinderList_Status, Columns.JobCylinderList_Status, 
                    200, LanguageManager[$"{Columns.JobCylinderList_Status}. Header"], 
                    typeof(JobStatusToStringConverter)),
                new( Columns.JobCylinderList_CKeyMarking, Columns.JobCylinderList_CKeyMarking, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CKeyMarking}. Header"]),
                new( Columns.JobCylinderList_CKeyName, Columns.JobCylinderList_CKeyName, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CKeyName}. Header"]),
                new( Columns.JobCylinderList_TaskQty, Columns.JobCylinderList_TaskQty, 
                    150, LanguageManager[$"{Columns.JobCylinderList_TaskQty}. Header"]),
                
            };
        }

        /// <summary>
        /// Duplicates AvailableColumns entry for entry. Keep the two in the same order, with the
        /// same widths and converter types, unless the default layout is meant to differ.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // A new collection is built per call, so callers may reorder or remove entries in the
            // result without changing what the next call returns.
            return new ObservableCollection<ColumnsInformation>()
            {
                new( Columns.JobCylinderList_Checked, Columns.JobCylinderList_Checked, 
                    150, LanguageManager[$"{Columns.JobCylinderList_Checked}. Header"]),
                new( Columns.JobCylinderList_CylinderName, Columns.JobCylinderList_CylinderName, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderName}. Header"]),
                new( Columns.JobCylinderList_CylinderSecondName, Columns.JobCylinderList_CylinderSecondName, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderSecondName}. Header"]),
                new( Columns.JobCylinderList_CylinderMarking, Columns.JobCylinderList_CylinderMarking,
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderMarking}. Header"]),
                new( Columns.JobCylinderList_CylinderAltMarking, Columns.JobCylinderList_CylinderAltMarking, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CylinderAltMarking}. Header"]),
                new( Columns.JobCylinderList_Side, Columns.JobCylinderList_Side, 
                    100, LanguageManager[$"{Columns.JobCylinderList_Side}. Header"], 
                    typeof(LockchartAccessSideToStringConverter)),
                new( Columns.JobCylinderList_Status, Columns.JobCylinderList_Status, 
                    200, LanguageManager[$"{Columns.JobCylinderList_Status}. Header"], 
                    typeof(JobStatusToStringConverter)),
                new( Columns.JobCylinderList_CKeyMarking, Columns.JobCylinderList_CKeyMarking, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CKeyMarking}. Header"]),
                new( Columns.JobCylinderList_CKeyName, Columns.JobCylinderList_CKeyName, 
                    200, LanguageManager[$"{Columns.JobCylinderList_CKeyName}. Header"]),
                new( Columns.JobCylinderList_TaskQty, Columns.JobCylinderList_TaskQty, 
                    150, LanguageManager[$"{Columns.JobCylinderList_TaskQty}. Header"])
            };
        }
    }
}
