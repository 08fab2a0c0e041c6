/*
 * Turns a requested change of one key's access on a cylinder side, given as from and to AccessType
 * values, into adding or deleting a cylinder job with an intermediate target value. The side is
 * resolved first. The from value is then sorted into one of two groups: values whose single or
 * second part is ON or Plus, and values that are None or whose part is OFF or Minus. Within each
 * group, the to value selects the job action and its target, and the first part of a paired value
 * is carried over unchanged. Nothing is returned and no exception is caught, so failures from the
 * job helpers or the casts of key reach the caller.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesTransitionForCopyCylinderAuthorizations : LockchartAccessesTransitionBase
    {
        public LockchartAccessesTransitionForCopyCylinderAuthorizations()
        {
        }

        /// <summary>
        /// For single values, key must be a KeyGroup when keyType is KeyGroup and an ElectronicKey
        /// when it is ElectronicKey. For every paired value, key is cast to ElectronicKey whatever
        /// keyType says, so a KeyGroup there throws InvalidCastException. accessTypes is the
        /// current value pair that AccessTypes.Get derives each target from.
        /// </summary>
        public void Transition(object key, AccessesKeyType keyType, Accesses accesses, Cylinder cylinder, AccessTypes accessTypes, AccessType fromAccess, AccessType toAccess, LockchartAccessSide side)
        {
            // A cylinder addressed on both sides uses side A when CheckCylinderProgrammed accepts
            // it and side B otherwise, so jobs are only ever made for one side.
            if (side == LockchartAccessSide.Both)
            {
                if (CheckCylinderProgrammed(cylinder, LockchartAccessSide.A, true))
                    side = LockchartAccessSide.A;
                else
                    side = LockchartAccessSide.B;
            }

            // Combinations not listed do nothing. This covers a from value in neither group, such
            // as a LOT value, and a to value from the same family as the from value, for example
            // from ON to ON_ON.
            switch (fromAccess)
            {
                case AccessType.ON:
                case AccessType.Plus:
                case AccessType.OFF_ON:
                case AccessType.OFF_Plus:
                case AccessType.ON_ON:
                case AccessType.ON_Plus:
                case AccessType.Minus_ON:
                case AccessType.Minus_Plus:
                case AccessType.Plus_ON:
                case AccessType.Plus_Plus:
                    // In this group, a target ending in OFF adds a job whose target ends in Minus,
                    // and a target ending in Minus deletes the job and targets ON in that place.
                    // Example: ON_ON to ON_OFF adds a job with ON_Minus; ON_Plus to ON_Minus
                    // deletes the job with ON_ON.
                    switch (toAccess)
                    {
                        case AccessType.OFF:
                            // Single values dispatch on keyType; any keyType other than KeyGroup
                            // or ElectronicKey makes this case a no-op. The job is added with an
                            // Add…Permission reason.
                            if (keyType == AccessesKeyType.KeyGroup)
                                AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Minus), JobReason.AddKeyGroupPermission, (KeyGroup)key);
                            if (keyType == AccessesKeyType.ElectronicKey)
                                AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Minus), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        // Paired values apply only to electronic keys, so the reason is always the
                        // electronic-key one.
                        case AccessType.ON_OFF:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.ON_Minus), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.OFF_OFF:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_Minus), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Plus_OFF:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_Minus), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Minus_OFF:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_Minus), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        // Moving to Minus deletes the job and targets ON, passing a
                        // Remove…Permission reason that matches the key type.
                        case AccessType.Minus:
                            if (keyType == AccessesKeyType.KeyGroup)
                                DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.ON), JobReason.RemoveKeyGroupPermission, (KeyGroup)key);
                            if (keyType == AccessesKeyType.ElectronicKey)
                                DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.ON), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.ON_Minus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.ON_ON), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.OFF_Minus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_ON), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Plus_Minus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_ON), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Minus_Minus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_ON), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                    }
                    break;
                case AccessType.None:
                case AccessType.OFF:
                case AccessType.Minus:
                case AccessType.OFF_OFF:
                case AccessType.OFF_Minus:
                case AccessType.ON_OFF:
                case AccessType.ON_Minus:
                case AccessType.Minus_OFF:
                case AccessType.Minus_Minus:
                case AccessType.Plus_OFF:
                case AccessType.Plus_Minus:
                    // This group mirrors the one above: a target ending in ON adds a job whose
                    // target ends in Plus, and a target ending in Plus deletes the job and targets
                    // OFF in that place. Example: OFF to ON adds a job with Plus; Minus_OFF to
                    // Minus_Plus deletes the job with Minus_OFF.
                    switch (toAccess)
                    {
                        // Here AddCylinderJob receives a Remove…Permission reason, chosen by
                        // keyType as in the OFF case above; other key types do nothing.
                        case AccessType.ON:
                            if (keyType == AccessesKeyType.KeyGroup)
                                AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Plus), JobReason.RemoveKeyGroupPermission, (KeyGroup)key);
                            if (keyType == AccessesKeyType.ElectronicKey)
                                AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Plus), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.ON_ON:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.ON_Plus), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.OFF_ON:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_Plus), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Plus_ON:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_Plus), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Minus_ON:
                            AddCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_Plus), JobReason.RemoveElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        // Moving to Plus deletes the job and targets OFF, passing an
                        // Add…Permission reason for the matching key type.
                        case AccessType.Plus:
                            if (keyType == AccessesKeyType.KeyGroup)
                                DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.OFF), JobReason.AddKeyGroupPermission, (KeyGroup)key);
                            if (keyType == AccessesKeyType.ElectronicKey)
                                DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.OFF), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.ON_Plus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.ON_OFF), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.OFF_Plus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_OFF), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Plus_Plus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_OFF), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                        case AccessType.Minus_Plus:
                            DeleteCylinderJob(cylinder, side, accesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_OFF), JobReason.AddElectronicKeyPermission, (ElectronicKey)key);
                            break;
                    }
                    break;
            }
        }
    }
}
