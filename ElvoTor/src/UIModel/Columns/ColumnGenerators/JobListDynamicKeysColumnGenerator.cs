/*
 * Builds the column definitions for the job list's key view. Both methods construct a new
 * ObservableCollection of the same five entries. All five entries pass the same four flags (true,
 * false, true, true). Only the Status entry supplies a converter, and headers come from the
 * inherited LanguageManager at call time.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Jobs;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Keeps no state, so repeated calls differ only if LanguageManager returns different header
    /// text.
    /// </summary>
    public class JobListDynamicKeysColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Nothing beyond the base constructor runs, so no initialization order matters before
        /// calling either method.
        /// </summary>
        public JobListDynamicKeysColumnGenerator() : base()
        {
        }

        /// <summary>
        /// The TaskQty entry uses the header key lng_tasks, so its header text is not looked up by
        /// a key built from the column name.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Status passes JobStatusToStringConverter as a Type rather than a converter instance.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.JobKeyList_Checked,        "Checked",      150, LanguageManager["lng_checked"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobKeyList_KeyMarking,     "KeyMarking",   200, LanguageManager["lng_keyMarking"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobKeyList_KeyName,        "KeyName",      200, LanguageManager["lng_keyName"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobKeyList_TaskQty,        "TaskQty",      150, LanguageManager["lng_tasks"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobCylinderList_Status,    "Status",       200, LanguageManager["lng_status"], typeof(JobStatusToStringConverter), null, true, false, true, true)
            };
        }

        /// <summary>
        /// Builds the same five entries again instead of copying AvailableColumns, so an edit made
        /// in only one method makes the two lists diverge.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Each call creates a new collection, so callers may change the result freely.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.JobKeyList_Checked,        "Checked",      150, LanguageManager["lng_checked"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobKeyList_KeyMarking,     "KeyMarking",   200, LanguageManager["lng_keyMarking"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobKeyList_KeyName,        "KeyName",      200, LanguageManager["lng_keyName"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobKeyList_TaskQty,        "TaskQty",      150, LanguageManager["lng_tasks"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.JobCylinderList_Status,    "Status",       200, LanguageManager["lng_status"], typeof(JobStatusToStringConverter), null, true, false, true, true)
            };
        }
    }
}
