/*
 * Undoes a pending permission withdrawal for a key group on one cylinder, in two layers. On the
 * chosen side, the group's own access entry turns a plain Minus back into ON. Then every
 * electronic key returned for the group has its entry at the same AccessesIndex restored, compound
 * values included, and saved with its own UpdateAccesses call. The cylinder job is deleted and the
 * cylinder status recomputed last.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverRemoveKeyGroupPermission : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            DataModel.Cylinder cylinder = job.Cylinder;
            KeyGroup keyGroup = job.KeyGroup;
            Accesses groupAccess = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
            var access = groupAccess.GetAccess(cylinder.AccessesIndex);

            var newAccessType = access.A;
            if (job.CylinderSide == LockchartAccessSide.B) newAccessType = access.B;
            // Only a plain Minus is restored on the group entry, so compound values such as
            // ON_Minus are left as they are, unlike in the per-key switch below.
            if (newAccessType == AccessType.Minus) newAccessType = AccessType.ON;

            if (job.CylinderSide == LockchartAccessSide.B)
                access.B = newAccessType;
            else
                access.A = newAccessType;


            groupAccess.SetAccess(cylinder.AccessesIndex, access);
            accessesService.UpdateAccesses(groupAccess);


            var keyGroupElectronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup);
            
            // An empty group leaves only the group entry changed. Otherwise each key is loaded,
            // edited and saved on its own.
            foreach (ElectronicKey electronicKey in keyGroupElectronicKeys)
            {
                var     accessKeyGroup = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                var     singleAccessKeyGroup = accessKeyGroup.GetAccess(cylinder.AccessesIndex);
            
                var     newAccessTypeKeyGroup = singleAccessKeyGroup.A;
                // The job's side is applied to the group and to every key alike.
                if (job.CylinderSide == LockchartAccessSide.B) newAccessTypeKeyGroup = singleAccessKeyGroup.B;
                // Every value ending in a pending Minus is restored, as for a single key.
                switch (newAccessTypeKeyGroup)
                {
                    case AccessType.OFF_Minus:  newAccessTypeKeyGroup = AccessType.OFF_ON;  break;
                    case AccessType.ON_Minus:   newAccessTypeKeyGroup = AccessType.ON_ON;   break;
                    case AccessType.Minus_Minus: newAccessTypeKeyGroup = AccessType.Minus_ON; break;
                    case AccessType.Plus_Minus: newAccessTypeKeyGroup = AccessType.Plus_ON;  break;
                    case AccessType.Minus:      newAccessTypeKeyGroup = AccessType.ON;      break;
                }

                if (job.CylinderSide == LockchartAccessSide.B)
                    singleAccessKeyGroup.B = newAccessTypeKeyGroup;
                else
                    singleAccessKeyGroup.A = newAccessTypeKeyGroup;

                accessKeyGroup.SetAccess(cylinder.AccessesIndex, singleAccessKeyGroup);
                accessesService.UpdateAccesses(accessKeyGroup);
            }

            CylinderJobsService.DeleteJob(job);

            // After DeleteJob, so the removed job no longer counts as pending.
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
