/*
 * Undoes a pending LOT change for one electronic key on one cylinder. On the chosen side of the
 * key's access entry at the cylinder's AccessesIndex, LOT becomes ON and LOTMinus becomes Minus,
 * whether alone or as the second part of a compound value. The entry is persisted and the job is
 * removed through the LOT job service. Both the carrier key and the cylinder then have their
 * status recomputed.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverLOTJob : JobRemoverBase
    {
        public void RemoveJob(ElvoTor.DataModel.Job job)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            DataModel.Cylinder cylinder = job.Cylinder;
            ElectronicKey electronicKey = job.ElectronicKey;
            Accesses permissions        = accessesService.GetAccessesByID(cylinder.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
            var access                  = permissions.GetAccess(cylinder.AccessesIndex);

            var newAccessType = access.A;
            if (job.CylinderSide == LockchartAccessSide.B) newAccessType = access.B;
            // Example: Plus_LOTMinus becomes Plus_Minus. Values without a LOT part pass through
            // unchanged but are still written back.
            switch (newAccessType)
            {
                case AccessType.LOT:            newAccessType = AccessType.ON;      break;
                case AccessType.LOTMinus:       newAccessType = AccessType.Minus;   break;

                case AccessType.ON_LOT:         newAccessType = AccessType.ON_ON;       break;
                case AccessType.ON_LOTMinus:    newAccessType = AccessType.ON_Minus;    break;

                case AccessType.OFF_LOT:        newAccessType = AccessType.OFF_ON;      break;
                case AccessType.OFF_LOTMinus:   newAccessType = AccessType.OFF_Minus;   break;

                case AccessType.Minus_LOT:      newAccessType = AccessType.Minus_ON;    break;
                case AccessType.Minus_LOTMinus: newAccessType = AccessType.Minus_Minus; break;

                case AccessType.Plus_LOT:       newAccessType = AccessType.Plus_ON;     break;
                case AccessType.Plus_LOTMinus:  newAccessType = AccessType.Plus_Minus;  break;
            }

            if (job.CylinderSide == LockchartAccessSide.B)
                access.B = newAccessType;
            else
                access.A = newAccessType;


            permissions.SetAccess(cylinder.AccessesIndex, access);
            accessesService.UpdateAccesses(permissions);

            LOTJobsService.DeleteJob(job);

            // The key reset targets job.CarrierKey, not the ElectronicKey whose accesses changed
            // above. Both resets follow DeleteJob so the removed job is no longer counted.
            ResetDynamicKeyJobStatusIfNeeded(job.CarrierKey);
            ResetCylinderJobStatusIfNeeded(cylinder);
        }
    }
}
