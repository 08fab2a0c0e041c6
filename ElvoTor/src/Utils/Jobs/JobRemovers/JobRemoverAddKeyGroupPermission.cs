/*
 * Undoes a pending permission grant given to a key group on one cylinder, in two layers. First,
 * the group's own access entry on the chosen side loses a plain Plus. Then every electronic key
 * returned for the group has its entry at the same AccessesIndex reverted the same way, compound
 * values included. Each key's accesses are persisted with a separate UpdateAccesses call. The job
 * is deleted and the cylinder status recomputed last.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverAddKeyGroupPermission : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            DataModel.Cylinder      cylinder    = job.Cylinder;
            KeyGroup                keyGroup    = job.KeyGroup;
            Accesses                groupAccess = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
            var access                          = groupAccess.GetAccess(cylinder.AccessesIndex);

            var newAccessType = access.A;
            if (job.CylinderSide == LockchartAccessSide.B) newAccessType = access.B;
            // On the group entry only a plain Plus is reverted, so compound values such as ON_Plus
            // stay as they are, unlike in the per-key switch below.
            if (newAccessType == AccessType.Plus)          newAccessType = AccessType.OFF;

            if (job.CylinderSide == LockchartAccessSide.B)  
                access.B = newAccessType;
            else  
                access.A = newAccessType;

            groupAccess.SetAccess(cylinder.AccessesIndex, access);
            accessesService.UpdateAccesses(groupAccess);

            var keyGroupElectronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup);
            
            // With an empty group only the group entry changes. Otherwise each key's accesses are
            // loaded, edited and saved on their own, one UpdateAccesses call per key.
            foreach (ElectronicKey electronicKey in keyGroupElectronicKeys)
            {
                var accessKeyGroup      = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                var singleAccessKeyGroup= accessKeyGroup.GetAccess(cylinder.AccessesIndex);
            
                var newAccessTypeKeyGroup = singleAccessKeyGroup.A;
                // Uses the job's side, so the same side is reverted for the group and for every
                // key.
                if (job.CylinderSide == LockchartAccessSide.B) newAccessTypeKeyGroup = singleAccessKeyGroup.B;
                // Every value ending in a pending Plus is reverted, as for a single key.
                switch (newAccessTypeKeyGroup)
                {
                    case AccessType.OFF_Plus: newAccessTypeKeyGroup = AccessType.OFF_OFF; break;
                    case AccessType.ON_Plus: newAccessTypeKeyGroup = AccessType.ON_OFF; break;
                    case AccessType.Minus_Plus: newAccessTypeKeyGroup = AccessType.Minus_OFF; break;
                    case AccessType.Plus_Plus: newAccessTypeKeyGroup = AccessType.Plus_OFF; break;
                    case AccessType.Plus: newAccessTypeKeyGroup = AccessType.OFF; break;
                }

                if (job.CylinderSide == LockchartAccessSide.B)  
                    singleAccessKeyGroup.B = newAccessTypeKeyGroup;
                else  
                    singleAccessKeyGroup.A = newAccessTypeKeyGroup;
            
                accessKeyGroup.SetAccess(cylinder.AccessesIndex, singleAccessKeyGroup);
                accessesService.UpdateAccesses(accessKeyGroup);
            }
            
            CylinderJobsService.DeleteJob(job);

            // Runs after DeleteJob so the removed job no longer counts as pending.
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
