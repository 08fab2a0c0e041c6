/*
 * Writes the starting ID counters for a newly imported ELS system, so that later records get IDs
 * that do not clash with imported ones. Imported entity types start one past the highest imported
 * ID, while types created only locally start at 1, or at 2 where the final-operations adapter has
 * already used ID 1. Update only moves the progress bar and changes no counters.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    public class SGUFIELSSystemCountersAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSSystemCountersAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        public void Save()
        {
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 0);
            SystemCounters systemCounters = new SystemCounters();
            systemCounters.IDSystem = AdapterContext.IDSystem;
            // Each imported entity type continues after its highest imported ID; a highest
            // cylinder ID of 40 gives a next cylinder ID of 41.
            systemCounters.NextIDKeyLine = AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine + 1;
            systemCounters.NextIDMechanicalKey = AdapterContext.ImportedData.Lookups.IDs.MaxIDMechanicalKey + 1;
            systemCounters.NextIDCylinderGroup = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinderGroup + 1;
            systemCounters.NextIDCylinder = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder + 1;
            systemCounters.NextIDElectronicKey = AdapterContext.ImportedData.Lookups.IDs.MaxIDElectronicKey + 1;
            systemCounters.NextIDCKey = AdapterContext.ImportedData.Lookups.IDs.MaxIDCKey + 1;
            // Starts at 2, leaving 1 free for the first hand out of the master CKey created during
            // the final operations.
            systemCounters.NextIDHandOut = 2;
            systemCounters.NextIDHandIn = 1;
            systemCounters.NextIDJob = 1;
            // Comes from the number of imported cylinders, not from a highest ID: 25 imported
            // cylinders give a next accesses index of 26.
            systemCounters.NextCylinderAccessesIndex = AdapterContext.ImportedCylinders + 1;
            // User 1 and person 1 are the master supervisor and dummy employee created by the
            // final operations, so new ones start at 2.
            systemCounters.NextIDUser = 2;
            systemCounters.NextIDPerson = 2;
            systemCounters.NextIDScheduleTemplate = 1;
            systemCounters.NextIDRemotePD = AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD + 1;
            systemCounters.NextIDCylinderFirmwareUpgradeSession = 1;
            
            var systemCountersTransceiver = ServiceLocator.Current.GetService<ISystemCountersTransceiver>();
            systemCountersTransceiver.CreateSystemCounters(systemCounters);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, 1, 1);
        }

        /// <summary>
        /// Only reports progress 0 and then 1 on the UpdateELS task; the counters stored by Save
        /// are left unchanged.
        /// </summary>
        public void Update()
        {
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 0);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, 1, 1);
        }
    }
}
