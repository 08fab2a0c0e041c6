/*
 * Undoes a pending permission change for one electronic key. On the chosen side of the key's
 * access entry at the cylinder's AccessesIndex, a leading Minus is replaced by ON and a leading
 * Plus by OFF, while the second part is kept. The entry is persisted. The job is then removed
 * through the dynamic key job service, and the key's status, not the cylinder's, is recomputed.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverCylinderPermission : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            ElectronicKey electronicKey = job.ElectronicKey;
            Cylinder cylinder = job.Cylinder;
            Accesses permissions = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            var access = permissions.GetAccess(cylinder.AccessesIndex);

            var newAccessType = access.A;
            if (job.CylinderSide == LockchartAccessSide.B) newAccessType = access.B;
            // Example: Plus_Minus becomes OFF_Minus. Single values such as Minus, and values
            // already starting with ON or OFF, pass through unchanged.
            switch (newAccessType)
            {
                case AccessType.Minus_ON: newAccessType = AccessType.ON_ON; break;
                case AccessType.Minus_OFF: newAccessType = AccessType.ON_OFF; break;
                case AccessType.Minus_Minus: newAccessType = AccessType.ON_Minus; break;
                case AccessType.Minus_Plus: newAccessType = AccessType.ON_Plus; break;

                case AccessType.Plus_ON: newAccessType = AccessType.OFF_ON; break;
                case AccessType.Plus_OFF: newAccessType = AccessType.OFF_OFF; break;
                case AccessType.Plus_Minus: newAccessType = AccessType.OFF_Minus; break;
                case AccessType.Plus_Plus: newAccessType = AccessType.OFF_Plus; break;
            }

            if (job.CylinderSide == LockchartAccessSide.B)
                access.B = newAccessType;
            else
                access.A = newAccessType;


            permissions.SetAccess(cylinder.AccessesIndex, access);
            accessesService.UpdateAccesses(permissions);

            DynamicKeyJobsService.DeleteJob(job);

            // After DeleteJob, so the removed job no longer holds the key's status.
            ResetDynamicKeyJobStatusIfNeeded(electronicKey);
        }
    }
}
