/*
 * Handles a LOT job for a cylinder and an electronic key. It deletes a matching remove-permission
 * job and its key tasks, and resets the cylinder's job status once no pending or planned work
 * remains. It then strips the LOT part from the key's access on the job's side, saves the access
 * record and raises an access-change event. ProcessJob gets all of its services from
 * ServiceLocator on each call. GetAccessWithoutLOT supplies the new per-side access value, and any
 * exception is logged and rethrown.
 */
using System;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    public class JobProcessorLOTJob:JobProcessorBase
    {
        public JobProcessorLOTJob()
        {
        }
        
        public bool ProcessJob(Job job)
        {
            try
            {
                ICKeyTasksService cKeyTasksService =
                    ServiceLocator.Current.GetService<ICKeyTasksService>();
                ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderJobsService cylinderJobsService =
                    ServiceLocator.Current.GetService<ICylinderJobsService>();
                ILOTJobsService lotJobsService =
                    ServiceLocator.Current.GetService<ILOTJobsService>();


                // Finds an Authorizations job with reason RemoveElectronicKeyPermission for the
                // same system, aux element, element and side; its key tasks are deleted before the
                // job itself.
                Job removeKeyJob = cylinderJobsService.GetCylinderJob(job.IDSystem, job.IDAuxElement,
                    JobType.Authorizations, JobReason.RemoveElectronicKeyPermission, job.IDElement, job.CylinderSide);
                if (removeKeyJob != null)
                {
                    ServiceLocator.Current.GetService<ICKeyTasksService>().DeleteCKeyTasksByJob(removeKeyJob);
                    cylinderJobsService.DeleteJob(removeKeyJob);
                }

                Cylinder cylinder = job.Cylinder;
                // True when any pending job exists for the cylinder, whatever the variable name
                // says.
                bool canceledPendingJobExists = cylinderJobsService.AreTherePendingJobsForCylinder(
                    cylinder.IDSystem, cylinder.ID,
                    null);
     
                // Planned work counts from either the cylinder job service or the LOT job service.
                bool plannedJobExists = cylinderJobsService.AreTherePlannedJobsForCylinder(
                                            cylinder.IDSystem, cylinder.ID, null) ||
                                        lotJobsService.AreThereJobsForCylinder(cylinder.IDSystem, cylinder.ID);

                // Status drops to None only when neither pending nor planned jobs remain, so other
                // outstanding work keeps the cylinder flagged.
                if (!canceledPendingJobExists && plannedJobExists == false)
                {
                    cylinder.JobElementStatus = JobElementStatus.None;
                    cylindersService.UpdateCylinder(cylinder);
                }

                LockchartAccessSide side = job.CylinderSide;
                ElectronicKey ckey = job.ElectronicKey;
                // The key's access record holds one AccessTypes slot per cylinder, addressed by
                // the cylinder's AccessesIndex cast to byte.
                Accesses access = AccessesService.GetAccessesByID(job.IDSystem, AccessesKeyType.ElectronicKey, ckey.ID);
                AccessTypes previous = access.GetAccess((byte) cylinder.AccessesIndex);
                // This empty value is always replaced by the mapping below.
                AccessTypes currentAccess = AccessTypes.GetEmpty();

                currentAccess = GetAccessWithoutLOT(previous, side);

                access.SetAccess((byte) cylinder.AccessesIndex, currentAccess);

                AccessesService.UpdateAccesses(access);

                // The event uses local time and names the currently authenticated key as the
                // source of the change.
                EventActions.GenerateCylinderAccessChangeEvent(job.Cylinder, job.CylinderSide,
                    DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey,
                    EventAccessChangedElementType.ElectronicKey, job.ElectronicKey.ID,
                    EventAccessChangeType.RemoveAccessProgrammedLOT);
                // Success is the only non-throwing outcome; there is no false path.
                return true;
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                throw e;
            }
        }

        /// <summary>
        /// Reads side A's value unless the side is B, then rebuilds the pair with only that side
        /// changed through AccessTypes.Get.
        /// </summary>
        private AccessTypes GetAccessWithoutLOT(AccessTypes previous, LockchartAccessSide side)
        {
            AccessType previousType = previous.A;
            if (side == LockchartAccessSide.B)
            {
                previousType = previous.B;
            }

            switch (previousType)
            {
                case AccessType.LOT:
                    // Plain LOT and OFF_LOT both become OFF, so side B holding OFF_LOT ends as
                    // OFF.
                    return AccessTypes.Get(previous, side, AccessType.OFF);
                case AccessType.LOTMinus:
                    // Every LOTMinus variant maps to itself, so that side keeps its value
                    // unchanged.
                    return AccessTypes.Get(previous, side, AccessType.LOTMinus);
                case AccessType.ON_LOT:
                    // A combined value with LOT loses only the LOT part: ON_LOT becomes ON,
                    // Minus_LOT becomes Minus, Plus_LOT becomes Plus.
                    return AccessTypes.Get(previous, side, AccessType.ON);
                case AccessType.ON_LOTMinus:
                    return AccessTypes.Get(previous, side, AccessType.ON_LOTMinus);
                case AccessType.OFF_LOT:
                    return AccessTypes.Get(previous, side, AccessType.OFF);
                case AccessType.OFF_LOTMinus:
                    return AccessTypes.Get(previous, side, AccessType.OFF_LOTMinus);
                case AccessType.Minus_LOT:
                    return AccessTypes.Get(previous, side, AccessType.Minus);
                case AccessType.Minus_LOTMinus:
                    return AccessTypes.Get(previous, side, AccessType.Minus_LOTMinus);
                case AccessType.Plus_LOT:
                    return AccessTypes.Get(previous, side, AccessType.Plus);
                case AccessType.Plus_LOTMinus:
                    return AccessTypes.Get(previous, side, AccessType.Plus_LOTMinus);
                case AccessType.OFF:
                    return AccessTypes.Get(previous, side, AccessType.OFF);
                // Any other value, such as ON or Plus, returns the original previous object
                // without building a new one.
                default:
                    return previous;
            }
        }
    }
}
