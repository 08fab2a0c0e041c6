using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Login;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Keys;

namespace ElvoTor.Utils.Lockchart.Base
{
    /// <summary>
    /// Shared base for the lockchart access transitions: services of the current system, the
    /// checks made before an access is changed, and the writing of the changed access together
    /// with the job that carries it to the cylinder or to the dynamic key.
    /// </summary>
    public class LockchartAccessesTransitionBase
    {
        public LockchartAccessesTransitionBase()
        {
        }

        #region Services

        protected int IDSystem => ProgramContext.Current.System.CurrentSystem.ID;

        protected IAccessesService AccessesService => ServiceLocator.Current.GetService<IAccessesService>();
        protected ICylindersService CylindersService => ServiceLocator.Current.GetService<ICylindersService>();
        protected ICylinderGroupsService CylinderGroupsService => ServiceLocator.Current.GetService<ICylinderGroupsService>();
        protected ICylinderJobsService CylinderJobsService => ServiceLocator.Current.GetService<ICylinderJobsService>();
        protected IDynamicKeyJobsService DynamicKeyJobsService => ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
        protected IElectronicKeysService ElectronicKeysService => ServiceLocator.Current.GetService<IElectronicKeysService>();
        protected IJobActions JobActions => ServiceLocator.Current.GetService<IJobActions>();
        protected ILogManager LogManager => ServiceLocator.Current.GetService<ILogManager>();
        protected IMessageDialogManager MessageDialogManager => ServiceLocator.Current.GetService<IMessageDialogManager>();
        protected ILanguageManager LanguageManager => ServiceLocator.Current.GetService<ILanguageManager>();
        protected IMessageManager MessageManager => ServiceLocator.Current.GetService<IMessageManager>();

        #endregion

        #region Checks

        /// <summary>
        /// A side counts as programmed in functional mode and with positive group and UID. Both
        /// needs both sides programmed.
        /// </summary>
        protected bool CheckCylinderProgrammed(Cylinder cylinder, LockchartAccessSide side, bool silent)
        {
            bool programmed = true;
            if (side == LockchartAccessSide.A || side == LockchartAccessSide.Both)
            {
                programmed &= cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional && cylinder.CLIQGroupA > 0 && cylinder.CLIQUIDA > 0;
            }
            if (side == LockchartAccessSide.B || side == LockchartAccessSide.Both)
            {
                programmed &= cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional && cylinder.CLIQGroupB > 0 && cylinder.CLIQUIDB > 0;
            }

            if (!programmed && !silent)
            {
                MessageDialogManager.ShowInformation(LanguageManager["Transitions_ElementNotProgrammed"]);
            }
            return programmed;
        }

        protected bool CheckKeyGroupProgrammed(KeyGroup keyGroup, bool silent)
        {
            bool programmed = keyGroup.CLIQGroup > 0;
            if (!programmed && !silent)
            {
                MessageDialogManager.ShowInformation(LanguageManager["Transitions_ElementNotProgrammed"]);
            }
            return programmed;
        }

        /// <summary>
        /// Both the cylinder side and the key must be programmed before their access can change.
        /// </summary>
        protected bool CheckBothProgrammed(Cylinder cylinder, LockchartAccessSide side, ElectronicKey electronicKey, bool silent)
        {
            if (!CheckCylinderProgrammed(cylinder, side, silent))
            {
                return false;
            }

            if (!new ElectronicKeyUtils().IsProgrammed(electronicKey))
            {
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Transitions_ElementNotProgrammed"]);
                }
                return false;
            }
            return true;
        }

        protected bool IsCylinderElectronicSide(Cylinder cylinder, LockchartAccessSide side)
        {
            return new CylinderUtils().IsElectronic(cylinder, side);
        }

        /// <summary>
        /// Support logins and Master C-Keys may always change. Otherwise a CKeyOFF on that side
        /// denies the change.
        /// </summary>
        protected bool CheckCKeyCanAccessCylinder(CKey cKey, Cylinder cylinder, LockchartAccessSide side, bool silent)
        {
            if (ProgramContext.Current.LoginMode == LoginMode.Support || cKey == null || cKey.Type == CKeyType.Master)
            {
                return true;
            }

            if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == Types.Accesses.AccessType.CKeyOFF)
            {
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Transitions_CKeyCannotAccessCylinder"]);
                }
                return false;
            }
            return true;
        }

        #endregion

        #region Changes

        /// <summary>
        /// Writes the new access of one cylinder without any job.
        /// </summary>
        protected void ChangeAccess(Cylinder cylinder, Accesses accesses, AccessTypes access)
        {
            accesses.SetAccess(cylinder.AccessesIndex, access);
            AccessesService.UpdateAccesses(accesses);
        }

        protected bool AddCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, ElectronicKey electronicKey)
        {
            return AddCylinderJob(cylinder, side, accesses, access, reason, electronicKey.ID);
        }

        protected bool AddCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, KeyGroup keyGroup)
        {
            return AddCylinderJob(cylinder, side, accesses, access, reason, keyGroup.ID);
        }

        protected bool DeleteCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, ElectronicKey electronicKey)
        {
            return DeleteCylinderJob(cylinder, side, accesses, access, reason, electronicKey.ID);
        }

        protected bool DeleteCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, KeyGroup keyGroup)
        {
            return DeleteCylinderJob(cylinder, side, accesses, access, reason, keyGroup.ID);
        }

        /// <summary>
        /// Writes the pending access and plans the authorizations job that brings it to the
        /// cylinder side.
        /// </summary>
        private bool AddCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, int idAuxElement)
        {
            ChangeAccess(cylinder, accesses, access);
            JobActions.CreateCylinderJob(cylinder, JobType.Authorizations, reason, idAuxElement, side);
            UpdateCylinderJobElementStatus(cylinder);
            return true;
        }

        /// <summary>
        /// Writes the access back to its stable value and removes the job that would have carried
        /// the change.
        /// </summary>
        private bool DeleteCylinderJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, int idAuxElement)
        {
            Job job = CylinderJobsService.GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Authorizations, reason, idAuxElement, side);
            if (job != null)
            {
                CylinderJobsService.DeleteJob(job);
            }

            ChangeAccess(cylinder, accesses, access);
            UpdateCylinderJobElementStatus(cylinder);
            return true;
        }

        /// <summary>
        /// Writes the access and creates the replacement key job; returns the new job ID.
        /// </summary>
        protected int AddLOTJob(Cylinder cylinder, LockchartAccessSide side, Accesses accesses, AccessTypes access, JobReason reason, ElectronicKey electronicKey, int idReplacementKey)
        {
            ChangeAccess(cylinder, accesses, access);
            return JobActions.CreateLOTJob(electronicKey, JobType.Authorizations, reason, cylinder.ID, side, idReplacementKey);
        }

        /// <summary>
        /// Writes the dynamic key's access. A change for a cell that already has a job undoes
        /// that job; any other change creates one.
        /// </summary>
        protected bool AddDynamicKeyChange(ElectronicKey electronicKey, Accesses accesses, AccessTypes access, JobReason reason, Cylinder cylinder, LockchartAccessSide side)
        {
            ChangeAccess(cylinder, accesses, access);

            Job job = DynamicKeyJobsService.GetDynamicKeyJob(electronicKey.IDSystem, electronicKey.ID, JobType.Authorizations, reason, cylinder.ID, side);
            if (job != null)
            {
                DynamicKeyJobsService.DeleteJob(job);
                if (!DynamicKeyJobsService.AreTherePendingJobsForDynamicKey(electronicKey.IDSystem, electronicKey.ID, null))
                {
                    SetDynamicKeyChangeStatusIfNeeded(electronicKey, JobElementStatus.None);
                }
            }
            else
            {
                JobActions.CreateDynamicKeyAccessesJob(electronicKey, JobType.Authorizations, reason, cylinder.ID, side);
                SetDynamicKeyChangeStatusIfNeeded(electronicKey, JobElementStatus.DynamicKeyPending);
            }
            return true;
        }

        /// <summary>
        /// Saves and announces the key's job status only when it changes.
        /// </summary>
        protected void SetDynamicKeyChangeStatusIfNeeded(ElectronicKey electronicKey, JobElementStatus status)
        {
            if (electronicKey.JobElementStatus == status)
            {
                return;
            }

            electronicKey.JobElementStatus = status;
            ElectronicKeysService.UpdateElectronicKey(electronicKey);
            ElectronicKeysService.UpdateEntity(electronicKey);
            MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(electronicKey));
        }

        /// <summary>
        /// Pending wins over planned; with no job left the cylinder goes back to None.
        /// </summary>
        private void UpdateCylinderJobElementStatus(Cylinder cylinder)
        {
            JobElementStatus status = JobElementStatus.None;
            if (CylinderJobsService.AreTherePendingJobsForCylinder(cylinder.IDSystem, cylinder.ID, null))
            {
                status = JobElementStatus.CylinderPending;
            }
            else if (CylinderJobsService.AreTherePlannedJobsForCylinder(cylinder.IDSystem, cylinder.ID, null))
            {
                status = JobElementStatus.CylinderPlanned;
            }

            if (cylinder.JobElementStatus != status)
            {
                cylinder.JobElementStatus = status;
                CylindersService.UpdateCylinder(cylinder);
            }
        }

        #endregion
    }
}
