/*
 * Decides and records how one electronic key's access to one cylinder side changes when a key
 * group permission is added or removed, or when that change is undone. Transition first narrows a
 * Both side to one side, then runs a chain of guards: reserved group, electronic side, programmed
 * state, authenticated CKey access and functional key mode. Any failed guard returns false. It
 * then loads the key's accesses and this cylinder's A/B pair and hands them to TransitionCore.
 * TransitionCore either rewrites the access through ChangeAccess or, when undoing, removes a
 * cylinder job through DeleteCylinderJob. Any exception is logged, shown as an error dialog and
 * turned into false.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Utils.Lockchart.Base;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Accesses;



namespace ElvoTor.Utils.Lockchart;


/// <summary>
/// New electronic key to cylinder edit mode because of key group transition
/// controller class.
/// </summary>
public class LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition
    : LockchartAccessesTransitionBase
{
    /// <summary>
    /// Default class constructor.
    /// </summary>
    public LockchartAccessesElectronicKeyForCylinderEditModeBecauseOfKeyGroupTransition() : base()
    {
    }

    /// <summary>
    /// Transition access type setup for new electronic key to cylinder edit mode
    /// because of key group changes.
    /// </summary>
    /// <param name="cylinder">Cylinder entity.</param>
    /// <param name="side">BRISANIA cylinder dynamic side.</param>
    /// <param name="electronicKey">Electronic BRISANIA key entity.</param>
    /// <param name="jobReason">Visibility job reason.</param>
    /// <param name="undoing">Identifies lockchart was undone or not.</param>
    public bool Transition(
        Cylinder cylinder,
        LockchartAccessSide side,
        ElectronicKey electronicKey,
        JobReason jobReason,
        bool undoing)
    {
        // True means an access was rewritten or DeleteCylinderJob returned true; false covers
        // every refusal, every unmatched state and every error.
        try
        {
            // Both is narrowed first because every later check, and the choice of A or B type in
            // TransitionCore, works on a single side.
            if (side == LockchartAccessSide.Both)
            {
                // Side A is chosen when CheckCylinderProgrammed called with true accepts it.
                // Otherwise B is chosen without a check here; the call with false below still
                // tests whichever side was chosen.
                if (CheckCylinderProgrammed(cylinder, LockchartAccessSide.A, true))
                {
                    side = LockchartAccessSide.A;
                } else
                {
                    side = LockchartAccessSide.B;
                }
            }

            // The test reads CLIQGroupA whatever side was chosen, and any group number from 65530
            // upward ends the transition.
            if (cylinder.CLIQGroupA >= 65530)
            {
                return false; // reserved cylinder group - not allowed to write
            }

            if (!IsCylinderElectronicSide(cylinder, side))
            {
                return false; // not electronic side for writing
            }

            // Unlike the Both resolution above, this call passes false, so a side picked there is
            // checked again under this setting.
            if (!CheckCylinderProgrammed(cylinder, side, false))
            {
                return false; // cylinder/side not programmed - not allowed to write
            }

            // The CKey authenticated in ProgramContext.Current must pass the access check for this
            // cylinder and side. The trailing true is forwarded as given.
            if (!CheckCKeyCanAccessCylinder(
                ProgramContext.Current.Authentication.AuthenticatedCKey,
                cylinder,
                side, true))
            {
                return false; // CKey cannot access cylinder - not allowed to write
            }

            // A key in any programming mode other than Functional is left untouched.
            if (CLIQAPIProgrammingMode.Functional !=
                electronicKey.ProgrammedMode)
            {
                return false; // not in functional mode - not allowed to write
            }

            // Accesses are fetched per system and per electronic key, then indexed by the
            // cylinder's AccessesIndex to get the A and B types for this one cylinder.
            Accesses accesses = AccessesService.GetAccessesByID(
                IDSystem,
                AccessesKeyType.ElectronicKey,
                electronicKey.ID);
            AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);

            // The core receives the already resolved side, so it never sees Both.
            return TransitionCore(
                accesses,
                cylinder,
                electronicKey,
                side,
                accessTypes,
                jobReason,
                undoing);
        }
        catch (Exception ex)
        {
            // Errors from the guards, the lookup or the core are not rethrown. The user sees the
            // cylinder-read error text and the caller gets false.
            LogManager.LogException(ex);
            MessageDialogManager.ShowError(LanguageManager["cms_job_create_erroronreadcylinder"]);
            return false;
        }
    }

    /// <summary>
    /// Transition core function.
    /// </summary>
    /// <param name="accesses">Access entity.</param>
    /// <param name="cylinder">Cylinder entity.</param>
    /// <param name="electronicKey">Electronic BRISANIA key entity.</param>
    /// <param name="side">BRISANIA cylinder dynamic side.</param>
    /// <param name="accessTypes">Access types.</param>
    /// <param name="jobReason">Visibility job reason.</param>
    /// <param name="undoing">Identifies lockchart was undone or not.</param>
    private bool TransitionCore(
        Accesses accesses,
        Cylinder cylinder,
        ElectronicKey electronicKey,
        LockchartAccessSide side,
        AccessTypes accessTypes,
        JobReason jobReason,
        bool undoing)
    {
        // Any side other than B reads the A type.
        AccessType ceType = accessTypes.A;
        if (side == LockchartAccessSide.B)
        {
            ceType = accessTypes.B;
        }

        if (JobReason.AddKeyGroupPermission == jobReason)
        {
            // When adding, states whose second part is OFF change only when not undoing and the
            // key is neither Broken nor Lost. States ending in Plus change only when undoing. Any
            // other type, such as ON_ON, leaves the switch and returns false.
            switch (ceType)
            {
                // Bare OFF is written back as OFF, so it passes the same guards and returns true
                // without a different type.
                case AccessType.OFF:
                    // A Broken or Lost key gets no new access from a group addition.
                    if (KeyStatus.Broken == electronicKey.Status ||
                        KeyStatus.Lost == electronicKey.Status)
                    {
                        return false;
                    }

                    // An undo never adds access for the OFF-ending states.
                    if (undoing)
                    {
                        return false;
                    }

                    ChangeAccess(
                        cylinder,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.OFF));

                    return true;
                // ON_OFF becomes ON_ON: only the second part switches to ON.
                case AccessType.ON_OFF:
                    if (KeyStatus.Broken == electronicKey.Status ||
                        KeyStatus.Lost == electronicKey.Status)
                    {
                        return false;
                    }

                    if (undoing)
                    {
                        return false;
                    }

                    ChangeAccess(
                        cylinder,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.ON_ON));

                    return true;
                // OFF_OFF becomes OFF_ON.
                case AccessType.OFF_OFF:
                    if (KeyStatus.Broken == electronicKey.Status ||
                        KeyStatus.Lost == electronicKey.Status)
                    {
                        return false;
                    }

                    if (undoing)
                    {
                        return false;
                    }

                    ChangeAccess(
                        cylinder,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.OFF_ON));

                    return true;
                // Plus_OFF becomes Plus_ON, and below, Minus_OFF becomes Minus_ON; the first part
                // is kept each time.
                case AccessType.Plus_OFF:
                    if (KeyStatus.Broken == electronicKey.Status ||
                        KeyStatus.Lost == electronicKey.Status)
                    {
                        return false;
                    }

                    if (undoing)
                    {
                        return false;
                    }

                    ChangeAccess(
                        cylinder,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.Plus_ON));

                    return true;
                case AccessType.Minus_OFF:
                    if (KeyStatus.Broken == electronicKey.Status ||
                        KeyStatus.Lost == electronicKey.Status)
                    {
                        return false;
                    }

                    if (undoing)
                    {
                        return false;
                    }

                    ChangeAccess(
                        cylinder,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.Minus_ON));

                    return true;
                // On undo, a state carrying Plus is cleared by deleting the cylinder job with
                // reason AddElectronicKeyPermission. The result of DeleteCylinderJob is returned
                // as is.
                case AccessType.Plus:
                    if (!undoing)
                    {
                        return false;
                    }

                    return DeleteCylinderJob(
                        cylinder,
                        side,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.Plus),
                        JobReason.AddElectronicKeyPermission,
                        electronicKey);
                // Each state ending in Plus uses the same deletion; only the type passed to
                // AccessTypes.Get differs.
                case AccessType.ON_Plus:
                    if (!undoing)
                    {
                        return false;
                    }

                    return DeleteCylinderJob(
                        cylinder,
                        side,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.ON_Plus),
                        JobReason.AddElectronicKeyPermission,
                        electronicKey);
                case AccessType.OFF_Plus:
                    if (!undoing)
                    {
                        return false;
                    }

                    return DeleteCylinderJob(
                        cylinder,
                        side,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.OFF_Plus),
                        JobReason.AddElectronicKeyPermission,
                        electronicKey);
                case AccessType.Minus_Plus:
                    if (!undoing)
                    {
                        return false;
                    }

                    return DeleteCylinderJob(
                        cylinder,
                        side,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.Minus_Plus),
                        JobReason.AddElectronicKeyPermission,
                        electronicKey);
                case AccessType.Plus_Plus:
                    if (!undoing)
                    {
                        return false;
                    }

                    return DeleteCylinderJob(
                        cylinder,
                        side,
                        accesses,
                        AccessTypes.Get(accessTypes, side, AccessType.Plus_Plus),
                        JobReason.AddElectronicKeyPermission,
                        electronicKey);
            }
        }
        else if (JobReason.RemoveKeyGroupPermission == jobReason)
        {
            // Removing mirrors the add branch. States whose second part is ON get OFF when not
            // undoing. States ending in Minus are cleared by job deletion when undoing. Every case
            // that breaks out returns false.
            switch (ceType)
            {
                // Bare ON is written back as ON and returns true; undoing breaks to false.
                case AccessType.ON:
                    if (!undoing)
                    {
                        ChangeAccess(
                            cylinder,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.ON));

                        return true;
                    }

                    break;
                // ON_ON becomes ON_OFF and OFF_ON becomes OFF_OFF when not undoing.
                case AccessType.ON_ON:
                    if (!undoing)
                    {
                        ChangeAccess(
                            cylinder,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.ON_OFF));

                        return true;
                    }

                    break;
                case AccessType.OFF_ON:
                    if (!undoing)
                    {
                        ChangeAccess(
                            cylinder,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.OFF_OFF));

                        return true;
                    }

                    break;
                // Plus_ON and Minus_ON keep their first part and get OFF as second.
                case AccessType.Plus_ON:
                    if (!undoing)
                    {
                        ChangeAccess(
                            cylinder,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.Plus_OFF));

                        return true;
                    }

                    break;
                case AccessType.Minus_ON:
                    if (!undoing)
                    {
                        ChangeAccess(
                            cylinder,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.Minus_OFF));

                        return true;
                    }

                    break;
                // Minus states are handled only when undoing, through DeleteCylinderJob with
                // reason RemoveElectronicKeyPermission. Without undoing they break to false.
                case AccessType.Minus:
                    if (undoing)
                    {
                        return DeleteCylinderJob(
                            cylinder,
                            side,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.Minus),
                            JobReason.RemoveElectronicKeyPermission,
                            electronicKey);
                    }

                    break;
                // Each state ending in Minus follows the same pattern with its own type.
                case AccessType.OFF_Minus:
                    if (undoing)
                    {
                        return DeleteCylinderJob(
                            cylinder,
                            side,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.OFF_Minus),
                            JobReason.RemoveElectronicKeyPermission,
                            electronicKey);
                    }

                    break;
                case AccessType.ON_Minus:
                    if (undoing)
                    {
                        return DeleteCylinderJob(
                            cylinder,
                            side,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.ON_Minus),
                            JobReason.RemoveElectronicKeyPermission,
                            electronicKey);
                    }

                    break;
                case AccessType.Plus_Minus:
                    if (undoing)
                    {
                        return DeleteCylinderJob(
                            cylinder,
                            side,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.Plus_Minus),
                            JobReason.RemoveElectronicKeyPermission,
                            electronicKey);
                    }

                    break;
                case AccessType.Minus_Minus:
                    if (undoing)
                    {
                        return DeleteCylinderJob(
                            cylinder,
                            side,
                            accesses,
                            AccessTypes.Get(accessTypes, side, AccessType.Minus_Minus),
                            JobReason.RemoveElectronicKeyPermission,
                            electronicKey);
                    }

                    break;
            }
        }

        // Reached for any other job reason, for types not listed in the active branch, and for
        // every case that breaks out.
        return false; // no change
    }
}
