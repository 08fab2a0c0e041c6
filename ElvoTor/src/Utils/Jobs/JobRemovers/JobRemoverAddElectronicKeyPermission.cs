/*
 * Undoes a pending permission grant of one electronic key on one cylinder. The key's access entry
 * at the cylinder's AccessesIndex is read, and the chosen side has its trailing Plus replaced by
 * OFF. The entry is then written back and persisted before the job is deleted.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverAddElectronicKeyPermission : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            DataModel.Cylinder cylinder = job.Cylinder;
            ElectronicKey electronicKey = job.ElectronicKey;
            Accesses permissions        = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            var access                  = permissions.GetAccess(cylinder.AccessesIndex);

            var newAccessType = access.A;
            // Side A is used for any CylinderSide other than B, and the same test chooses the side
            // written below.
            if (job.CylinderSide == LockchartAccessSide.B) newAccessType = access.B;
            // Values outside these five cases, such as ON, pass through unchanged but are still
            // written back.
            switch (newAccessType)
            {
                case AccessType.Plus:        newAccessType = AccessType.OFF;      break;
                case AccessType.ON_Plus:     newAccessType = AccessType.ON_OFF;   break;
                case AccessType.OFF_Plus:    newAccessType = AccessType.OFF_OFF;  break;
                case AccessType.Minus_Plus:  newAccessType = AccessType.Minus_OFF;break;
                case AccessType.Plus_Plus:   newAccessType = AccessType.Plus_OFF; break;
            }

            if (job.CylinderSide == LockchartAccessSide.B)  
                access.B = newAccessType;
            else  
                access.A = newAccessType;

            permissions.SetAccess(cylinder.AccessesIndex, access);
            accessesService.UpdateAccesses(permissions);

            CylinderJobsService.DeleteJob(job);

            // Must follow DeleteJob, or the removed job would still be counted as pending.
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
