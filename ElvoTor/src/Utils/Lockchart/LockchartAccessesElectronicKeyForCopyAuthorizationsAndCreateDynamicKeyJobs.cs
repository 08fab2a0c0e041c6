/*
 * Works out the value to store when an electronic key's access on one cylinder side changes from a
 * source value to a target value. Only some changes also create an authorizations job for a
 * dynamic key and set that key's dynamic-key status to pending. Such a change must cross from a
 * first half of OFF or Minus to one of ON or Plus, or the other way round. In those cases the
 * returned value is a Minus or Plus pair instead of the target itself. Every other change returns
 * the target as it is, with no job created.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Has no state of its own; each call stands alone, apart from the job and status calls it
    /// makes.
    /// </summary>
    public class LockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs : LockchartAccessesTransitionBase
    {
        public LockchartAccessesElectronicKeyForCopyAuthorizationsAndCreateDynamicKeyJobs()
        {
        }

        /// <summary>
        /// Transitions from source control mode to target control mode for electronic key.
        /// </summary>
        public Types.Accesses.AccessType Transition(Types.Accesses.AccessType sourceType, Types.Accesses.AccessType targetType, Cylinder cylinder, ElectronicKey targetKey, Types.Lockchart.LockchartAccessSide side)
        {
            // if both sides
            if (side == Types.Lockchart.LockchartAccessSide.Both)
            {
                // check if A is programmed
                if (CheckCylinderProgrammed(cylinder, Types.Lockchart.LockchartAccessSide.A, true))
                    side = Types.Lockchart.LockchartAccessSide.A;
                else
                    side = Types.Lockchart.LockchartAccessSide.B;
            }

            // The source is sorted by its first half, or by the value itself when it is single.
            // OFF and Minus form one group, and ON and Plus form the other.
            switch (sourceType)
            {
                case Types.Accesses.AccessType.OFF:
                case Types.Accesses.AccessType.Minus:
                case Types.Accesses.AccessType.OFF_OFF:
                case Types.Accesses.AccessType.OFF_ON:
                case Types.Accesses.AccessType.OFF_Minus:
                case Types.Accesses.AccessType.OFF_Plus:
                case Types.Accesses.AccessType.Minus_OFF:
                case Types.Accesses.AccessType.Minus_ON:
                case Types.Accesses.AccessType.Minus_Minus:
                case Types.Accesses.AccessType.Minus_Plus:
                    // Only a target whose first half is ON or Plus counts as a crossing here. Any
                    // other target breaks out and is returned unchanged.
                    switch (targetType)
                    {
                        // The returned value is Minus followed by the target's second half. For
                        // example, a source of OFF_ON and a target of Plus_OFF give Minus_OFF. In
                        // each case the job is created before the status is set, and both use the
                        // resolved side.
                        case Types.Accesses.AccessType.ON_OFF:
                        case Types.Accesses.AccessType.Plus_OFF:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Minus_OFF;
                        case Types.Accesses.AccessType.ON_ON:
                        case Types.Accesses.AccessType.Plus_ON:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Minus_ON;
                        case Types.Accesses.AccessType.ON_Plus:
                        case Types.Accesses.AccessType.Plus_Plus:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Minus_Plus;
                        case Types.Accesses.AccessType.ON_Minus:
                        case Types.Accesses.AccessType.Plus_Minus:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Minus_Minus;
                    }
                    // When no target case matches, control falls through to the final return, so
                    // the target comes back unchanged and no job is created.
                    break;
                // This mirrors the group above: a source in the ON or Plus group, moving to a
                // target whose first half is OFF or Minus.
                case Types.Accesses.AccessType.ON:
                case Types.Accesses.AccessType.Plus:
                case Types.Accesses.AccessType.ON_OFF:
                case Types.Accesses.AccessType.ON_ON:
                case Types.Accesses.AccessType.ON_Minus:
                case Types.Accesses.AccessType.ON_Plus:
                case Types.Accesses.AccessType.Plus_OFF:
                case Types.Accesses.AccessType.Plus_ON:
                case Types.Accesses.AccessType.Plus_Minus:
                case Types.Accesses.AccessType.Plus_Plus:
                    switch (targetType)
                    {
                        // The returned value is Plus followed by the target's second half. For
                        // example, a source of ON_ON and a target of Minus_Plus give Plus_Plus,
                        // and a target of OFF_OFF gives Plus_OFF.
                        case Types.Accesses.AccessType.OFF_OFF:
                        case Types.Accesses.AccessType.Minus_OFF:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Plus_OFF;
                        case Types.Accesses.AccessType.OFF_ON:
                        case Types.Accesses.AccessType.Minus_ON:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Plus_ON;
                        case Types.Accesses.AccessType.OFF_Plus:
                        case Types.Accesses.AccessType.Minus_Plus:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Plus_Plus;
                        case Types.Accesses.AccessType.OFF_Minus:
                        case Types.Accesses.AccessType.Minus_Minus:
                            JobActions.CreateDynamicKeyAccessesJob(targetKey, JobType.Authorizations, JobReason.SetCylinderPermissions, cylinder.ID, side);
                            SetDynamicKeyChangeStatusIfNeeded(targetKey, JobElementStatus.DynamicKeyPending);
                            return Types.Accesses.AccessType.Plus_Minus;
                    }
                    // Sources outside both groups, such as None, skip the switch entirely and get
                    // the target back with no job.
                    break;
            }

            // return
            return targetType;
        }
    }
}
