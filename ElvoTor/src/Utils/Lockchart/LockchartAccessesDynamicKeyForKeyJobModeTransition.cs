/*
 * Toggles one electronic key's access to one cylinder side in the lockchart. Transition is the
 * only public entry point, and the toggle takes one of two routes. In support login mode,
 * TransitionSupport flips the stored pair and saves it right away. Otherwise a chain of guards
 * must pass. Then TransitionAndopAddDynamicKeyChangeIfNeeded works out the opposite value and
 * passes it to the base class's AddDynamicKeyChange with reason SetCylinderPermissions. A Both
 * side is turned into A or B before either route runs.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Login;
using ElvoTor.Utils.Lockchart.Base;
using System;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Works on the accesses record stored for one electronic key, found by the system ID and the
    /// key ID, at the slot given by the cylinder's AccessesIndex.
    /// </summary>
    public class LockchartAccessesDynamicKeyForKeyJobModeTransition : LockchartAccessesTransitionBase
    {
        public LockchartAccessesDynamicKeyForKeyJobModeTransition()
        {
        }

        /// <summary>
        /// In support mode this returns true once the stored value is saved, and none of the
        /// electronic, editing or programmed checks run. In the normal path each guard returns
        /// false and leaves the data untouched. The guards run in this order: electronic side, key
        /// being edited, both programmed, then a non-empty access at the cylinder's slot. A Both
        /// side becomes A when CheckCylinderProgrammed reports A as programmed, and B otherwise.
        /// </summary>
        public bool Transition(Cylinder cylinder, ElectronicKey electronicKey, Types.Lockchart.LockchartAccessSide side, bool silent = false)
        {
            // The try covers the support path and the service calls, so a failure in either shows
            // the same error instead of escaping to the caller.
            try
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

                // check if support mode
                if (ProgramContext.Current.LoginMode == LoginMode.Support)
                {
                    // transition support mode
                    TransitionSupport(cylinder, electronicKey.ID, side);

                    // return
                    return true;
                }

                // if not electronic
                if (!IsCylinderElectronicSide(cylinder, side))
                    return false;

                // if dynamic key changed and changing manually
                if (IsManuallyProgrammingDynamicKey(electronicKey))
                    return false;

                // if cant update
                if (!CheckBothProgrammed(cylinder, side, electronicKey, silent))
                    return false;

                // get accesses from key
                Accesses accesses = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

                // get from cylinder index
                AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
                // An empty pair means the key has no stored access for this cylinder, so nothing
                // is toggled and no change is queued.
                if (accessTypes.IsEmpty())
                    return false;

                // return updated
                return TransitionAndopAddDynamicKeyChangeIfNeeded(accesses, cylinder, electronicKey, side, accessTypes);
            }
            catch (Exception e)
            {
                // Errors are logged and shown even when silent is true, because silent is only
                // passed to CheckBothProgrammed.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LanguageConstants.MESSAGE_ERROR_IN_EXECUTION]);
                // Callers cannot tell a thrown error from a failed guard, since both give false.
                return false;
            }
        }

        // transitions for accesses from support modes expanded controls
        private void TransitionSupport(Cylinder cylinder, int idKey, Types.Lockchart.LockchartAccessSide side)
        {
            // get augmented accesses from key
            Accesses accesses = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, idKey);

            // get accesses from cylinder
            AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);

            // side type
            AccessType accessSideType = AccessType.None;
            // A side that is neither A nor B would leave None here, and the switch below would
            // then write None back.
            if (side == Types.Lockchart.LockchartAccessSide.A)
                accessSideType = accessTypes.A;
            if (side == Types.Lockchart.LockchartAccessSide.B)
                accessSideType = accessTypes.B;

            //
            // turn on turns off lockchart
            //
            switch (accessSideType)
            {
                // Only the first half flips between ON and OFF, and the second half is kept. For
                // example, OFF_ON becomes ON_ON and ON_ON becomes OFF_ON. Any value with Plus or
                // Minus, and any single value, skips the switch, so the unchanged pair is still
                // written back and saved.
                case AccessType.OFF_OFF:
                    accessSideType = AccessType.ON_OFF;
                    break;
                case AccessType.ON_OFF:
                    accessSideType = AccessType.OFF_OFF;
                    break;
                case AccessType.OFF_ON:
                    accessSideType = AccessType.ON_ON;
                    break;
                case AccessType.ON_ON:
                    accessSideType = AccessType.OFF_ON;
                    break;
            }

            // replace value
            if (side == Types.Lockchart.LockchartAccessSide.A)
                accessTypes.A = accessSideType;
            // The pair is written back into the accesses record first, and then the whole record
            // is saved through AccessesService.
            if (side == Types.Lockchart.LockchartAccessSide.B)
                accessTypes.B = accessSideType;

            // replace
            accesses.SetAccess(cylinder.AccessesIndex, accessTypes);

            // update
            AccessesService.UpdateAccesses(accesses);
        }

        // transitions for accesses and securities for dynamic controls to get dynamic key changes
        private bool TransitionAndopAddDynamicKeyChangeIfNeeded(Accesses augmentedAccesses, Cylinder cylinder, ElectronicKey electronicKey, Types.Lockchart.LockchartAccessSide side, AccessTypes accessTypes)
        {
            // side type
            AccessType accessSideType = accessTypes.A;
            // A is the default, so any side other than B reads the A half.
            if (side == Types.Lockchart.LockchartAccessSide.B)
                accessSideType = accessTypes.B;

            // depends type
            switch (accessSideType)
            {
                // In each case the first half flips, ON with OFF and Plus with Minus. The second
                // half flips too when it is ON or OFF, but stays the same when it is Plus or
                // Minus. For example, ON_ON becomes OFF_OFF, while ON_Minus becomes OFF_Minus.
                // Unlike the support toggle, which keeps the second half, nothing is saved here
                // directly; the result is whatever AddDynamicKeyChange returns.
                case AccessType.ON_ON:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_OFF), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.ON_OFF:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_ON), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.ON_Minus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_Minus), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.ON_Plus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.OFF_Plus), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.OFF_ON:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.ON_OFF), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.OFF_OFF:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.ON_ON), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.OFF_Minus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.ON_Minus), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.OFF_Plus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.ON_Plus), JobReason.SetCylinderPermissions, cylinder, side);
                // The Minus and Plus first halves follow the same rule. For example, Minus_ON
                // becomes Plus_OFF, and Plus_Plus becomes Minus_Plus.
                case AccessType.Minus_ON:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_OFF), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Minus_OFF:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_ON), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Minus_Minus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_Minus), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Minus_Plus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Plus_Plus), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Plus_ON:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_OFF), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Plus_OFF:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_ON), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Plus_Minus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_Minus), JobReason.SetCylinderPermissions, cylinder, side);
                case AccessType.Plus_Plus:
                    return AddDynamicKeyChange(electronicKey, augmentedAccesses, AccessTypes.Get(accessTypes, side, AccessType.Minus_Plus), JobReason.SetCylinderPermissions, cylinder, side);
            }

            // Single values such as ON, OFF, Plus, Minus or None have no case here, so they queue
            // nothing and give false.
            return false;
        }

        /// <summary>
        /// Verify if is manually programming the dynamic key.
        /// </summary>
        /// <param name="electronicKey">The key.</param>
        /// <returns>If is manually programming dynamic key.</returns>
        private bool IsManuallyProgrammingDynamicKey(ElectronicKey electronicKey)
        {
            // if not editing key
            if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                return false;

            // if not changing dynamic key
            if (!ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically)
                return false;

            //
            // if tryng to change not dynamic jobs for dynamic key job mode
            //
            if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID != electronicKey.ID)
                return false;

            // show messages
            MessageDialogManager.ShowInformation(LanguageManager[LanguageConstants.MESSAGE_CHANGE_DYNAMIC_KEY_CONTROLS_TO_EDIT_JOBS]);

            // return
            return true;
        }
    }
}
