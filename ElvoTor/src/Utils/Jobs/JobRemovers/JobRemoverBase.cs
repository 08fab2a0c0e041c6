/*
 * Shared base of the job removers. It resolves the job, key, cylinder and message services from
 * the ServiceLocator on first use and caches them per instance. Subclasses call its two status
 * resets after deleting a job. ResetCylinderJobStatusIfNeeded recomputes a cylinder's
 * JobElementStatus from its remaining pending and planned jobs. ResetDynamicKeyJobStatusIfNeeded
 * sets a key's status once it has no jobs left. Both query the job services, so they must run
 * after the job has been deleted to see the new state.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Jobs.JobRemovers
{
    public class JobRemoverBase
    {
        private IDynamicKeyJobsService  _DynamicKeyJobsService;
        private ICylinderJobsService    _CylinderJobsService;
        private ILOTJobsService         _LotJobsService;

        private IElectronicKeysService  _ElectronicKeysService;
        private ICylindersService       _CylindersService;
        private IMessageManager         _MessageManager;

        /// <summary>
        /// Each service property resolves its interface on the first read and returns the cached
        /// instance afterwards; a null result is resolved again on the next read.
        /// </summary>
        protected IDynamicKeyJobsService DynamicKeyJobsService
        {
            get
            {
                if (_DynamicKeyJobsService == null)
                    _DynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

                return _DynamicKeyJobsService;
            }
        }

        protected ICylinderJobsService CylinderJobsService
        {
            get
            {
                if (_CylinderJobsService == null)
                    _CylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();

                return _CylinderJobsService;
            }
        }

        protected ILOTJobsService LOTJobsService
        {
            get
            {
                if (_LotJobsService == null)
                    _LotJobsService = ServiceLocator.Current.GetService<ILOTJobsService>();

                return _LotJobsService;
            }
        }

        protected IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_ElectronicKeysService == null)
                    _ElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

                return _ElectronicKeysService;
            }

        }

        protected ICylindersService CylindersService
        {
            get
            {
                if (_CylindersService == null)
                    _CylindersService = ServiceLocator.Current.GetService<ICylindersService>();

                return _CylindersService;
            }
        }

        protected IMessageManager MessageManager
        {
            get
            {
                if (_MessageManager == null)
                    _MessageManager = ServiceLocator.Current.GetService<IMessageManager>();

                return _MessageManager;
            }
        }

        /// <summary>
        /// Changes nothing, saves nothing and sends no message while the key still has pending
        /// dynamic key jobs or LOT replacement jobs.
        /// </summary>
        protected void ResetDynamicKeyJobStatusIfNeeded(ElectronicKey dynamicKey)
        {
            bool areThereJobForDynamicKey   = DynamicKeyJobsService.AreTherePendingJobsForDynamicKey(dynamicKey.IDSystem, dynamicKey.ID, null);
            bool areThereJobsForReplacement = LOTJobsService.AreThereJobsForReplacementKey(dynamicKey.IDSystem, dynamicKey.ID);
            
            if (!areThereJobForDynamicKey)
            {
                if (!areThereJobsForReplacement)
                {
                    // With no key being edited, or another key being edited, the status becomes
                    // None; if this key is the one being edited it becomes CurrentKey instead.
                    if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                    {
                        dynamicKey.JobElementStatus     = JobElementStatus.None;
                    }
                    else if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID != dynamicKey.ID)
                    {
                        dynamicKey.JobElementStatus     = JobElementStatus.None;
                    }
                    else
                    {
                        dynamicKey.JobElementStatus     = JobElementStatus.CurrentKey;
                    }

                    // Both saves happen before the status change message is sent.
                    ElectronicKeysService.UpdateElectronicKey(dynamicKey);
                    ElectronicKeysService.UpdateEntity(dynamicKey);
                    MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(dynamicKey));
                }
            }
        }

        /// <summary>
        /// Planned counts both planned cylinder jobs and LOT jobs for the cylinder. Worked cases:
        /// no pending and no planned gives None, pending with or without planned gives
        /// CylinderPending, and planned only gives CylinderPlanned. Unlike the key reset, every
        /// case saves the cylinder, even when the status is unchanged.
        /// </summary>
        protected void ResetCylinderJobStatusIfNeeded(Cylinder cylinder)
        {
            bool areThereJobForCylinder = CylinderJobsService.AreTherePendingJobsForCylinder(cylinder.IDSystem, cylinder.ID, null);
            bool areTherePlannedJobs    = CylinderJobsService.AreTherePlannedJobsForCylinder(cylinder.IDSystem, cylinder.ID, null) || LOTJobsService.AreThereJobsForCylinder(cylinder.IDSystem, cylinder.ID);

            if (!areThereJobForCylinder && !areTherePlannedJobs)
            {
                cylinder.JobElementStatus = JobElementStatus.None;
                CylindersService.UpdateCylinder(cylinder);
            }
            else
            {
                if (areThereJobForCylinder && areTherePlannedJobs)
                {
                    cylinder.JobElementStatus = JobElementStatus.CylinderPending;
                    CylindersService.UpdateCylinder(cylinder);
                }
                else if (!areThereJobForCylinder && areTherePlannedJobs)
                {
                    cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                    CylindersService.UpdateCylinder(cylinder);
                }
                else if (areThereJobForCylinder && !areTherePlannedJobs)
                {
                    cylinder.JobElementStatus = JobElementStatus.CylinderPending;
                    CylindersService.UpdateCylinder(cylinder);
                }
            }
        }
    }
}
