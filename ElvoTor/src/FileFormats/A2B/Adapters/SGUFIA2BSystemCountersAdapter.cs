/*
 * Creates the SystemCounters record for the system being imported, so that new IDs continue after
 * the imported data. Most counters are derived from the imported maximum IDs or from the counts in
 * AdapterContext. The record is then stored through ISystemCountersTransceiver. These values are
 * read when Save runs, so the context counts must already be final by then.
 */
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Transceivers.Interfaces;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BSystemCountersAdapter : SGUFIA2BAdapterBase
    {

        #region Constructor

        public SGUFIA2BSystemCountersAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        #endregion Constructor

        #region Public methods

        public void Save()
        {
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 0);

            ElvoTor.DataModel.SystemCounters systemCounters = new ElvoTor.DataModel.SystemCounters();

            systemCounters.IDSystem = AdapterContext.IDSystem;
            // Each Next value from Lookups.IDs is one past the imported maximum, so a MaxIDKeyLine
            // of 40 gives 41.
            systemCounters.NextIDKeyLine = AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine + 1;
            systemCounters.NextIDMechanicalKey = AdapterContext.ImportedData.Lookups.IDs.MaxIDMechanicalKey + 1;
            systemCounters.NextIDCylinderGroup = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinderGroup + 1;
            systemCounters.NextIDCylinder = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder + 1;
            systemCounters.NextIDElectronicKey = AdapterContext.ImportedData.Lookups.IDs.MaxIDElectronicKey + 1;
            systemCounters.NextIDCKey = AdapterContext.ImportedData.Lookups.IDs.MaxIDCKey + 1;
            // The hand-out count is incremented twice, so 3 imported hand-outs give 5.
            systemCounters.NextIDHandOut = AdapterContext.ImportedData.HandOuts.Count + 1 + 1;
            systemCounters.NextIDHandIn = 1;
            // A CreatedJobs value of 4 gives 5.
            systemCounters.NextIDJob = 1 + AdapterContext.CreatedJobs;
            // Cylinders and cylinder groups share one index range, so 10 cylinders plus 2 groups
            // give 13.
            systemCounters.NextCylinderAccessesIndex = AdapterContext.ImportedCylinders + AdapterContext.ImportedCylinderGroups + 1;
            systemCounters.NextIDUser = 2;
            // The person count is also incremented twice, so 7 imported persons give 9.
            systemCounters.NextIDPerson = 1 + AdapterContext.ImportedPersons + 1;
            // Unlike the other counts, the template count adds only one, so 3 templates give 4.
            systemCounters.NextIDScheduleTemplate = AdapterContext.ImportedScheduleTemplates + 1;
            systemCounters.NextIDRemotePD = 1;
            systemCounters.NextIDCylinderFirmwareUpgradeSession = 1;

            ServiceLocator.Current.GetService<ISystemCountersTransceiver>().CreateSystemCounters(systemCounters);

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, 1, 1);
        }

        #endregion Public methods
    }
}
