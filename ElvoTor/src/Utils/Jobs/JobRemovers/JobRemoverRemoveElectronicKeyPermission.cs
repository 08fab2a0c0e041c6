/*
 * Undoes a pending permission withdrawal for one electronic key on one cylinder. On the chosen
 * side of the key's access entry at the cylinder's AccessesIndex, a trailing Minus is replaced by
 * ON. The entry is persisted, then the cylinder job is deleted and the cylinder status recomputed.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverRemoveElectronicKeyPermission : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            DataModel.Cylinder cylinder = job.Cylinder;
            ElectronicKey electronicKey = job.ElectronicKey;
            Accesses permissions = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            var access = permissions.GetAccess(cylinder.AccessesIndex);

            var newAccessType = access.A;
            if (job.CylinderSide == LockchartAccessSide.B) newAccessType = access.B;
            // Example: OFF_Minus becomes OFF_ON and a plain Minus becomes ON. Any other value,
            // such as Minus_ON, is written back unchanged.
            switch (newAccessType)
            {
                case AccessType.Minus: newAccessType = AccessType.ON; break;
                case AccessType.ON_Minus: newAccessType = AccessType.ON_ON; break;
                case AccessType.OFF_Minus: newAccessType = AccessType.OFF_ON; break;
                case AccessType.Minus_Minus: newAccessType = AccessType.Minus_ON; break;
                case AccessType.Plus_Minus: newAccessType = AccessType.Plus_ON; break;
            }

            if (job.CylinderSide == LockchartAccessSide.B)
                access.B = newAccessType;
            else
                access.A = newAccessType;

            permissions.SetAccess(cylinder.AccessesIndex, access);
            accessesService.UpdateAccesses(permissions);

            CylinderJobsService.DeleteJob(job);

            // After DeleteJob, so the removed job is no longer counted as pending.
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
