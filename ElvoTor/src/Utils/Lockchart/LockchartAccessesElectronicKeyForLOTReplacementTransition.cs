/*
 * Updates an electronic key's access on one cylinder side toward a LOT value tied to a replacement
 * key, using the key's current value and its key group's value. Transition resolves the side, runs
 * the validations, and loads the key's accesses at the cylinder's AccessesIndex. TransitionWorker
 * then picks ChangeAccess, DeleteCylinderJob or AddLOTJob. Only the AddLOTJob path returns its own
 * result; every other path, every failed check and every exception returns 0.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;
using System;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesElectronicKeyForLOTReplacementTransition : LockchartAccessesTransitionBase
    {
        public LockchartAccessesElectronicKeyForLOTReplacementTransition()
        {
        }

        /// <summary>
        /// Do access transition for electronic key on defined cylinder
        /// </summary>
        /// <returns>Id of created job</returns>
        public int Transition(Cylinder cylinder, ElectronicKey electronicKey, LockchartAccessSide side, int idReplacementKey, bool silent = false)
        {
            // A return of 0 covers both a rejected request and a completed transition that created
            // no job, so callers cannot tell them apart from the value alone.
            try
            {
                // For a cylinder addressed on both sides, side A is used when
                // CheckCylinderProgrammed accepts it and side B otherwise, so only one side is
                // ever changed.
                if (side == LockchartAccessSide.Both)
                {
                    if (CheckCylinderProgrammed(cylinder, LockchartAccessSide.A, true))
                        side = LockchartAccessSide.A;
                    else
                        side = LockchartAccessSide.B;
                }

                #region Validate job

                // Each check below ends with 0 and no change: CLIQGroupA of 65530 or more, a side
                // that is not electronic, cylinder and key not both programmed (silent is passed
                // only here), or the authenticated CKey lacking access to that cylinder side.
                if (cylinder.CLIQGroupA >= 65530)
                    return 0;
                if (!IsCylinderElectronicSide(cylinder, side))
                    return 0;
                if (!CheckBothProgrammed(cylinder, side, electronicKey, silent))
                    return 0;
                if (!CheckCKeyCanAccessCylinder(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, side, false))
                    return 0;

                #endregion

                // Only the key's entry at the cylinder's AccessesIndex matters; if that entry is
                // empty, the key has nothing to replace on this cylinder.
                var keyAccesses = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                var checkedKeyAccesses = keyAccesses.GetAccess(cylinder.AccessesIndex);
                if (checkedKeyAccesses.IsEmpty())
                    return 0;

                return TransitionWorker(keyAccesses, cylinder, electronicKey, side, checkedKeyAccesses, idReplacementKey);
            }
            catch (Exception ex)
            {
                // Any exception from the checks, the lookups or the worker is logged and shown as
                // a generic error dialog, even when silent is true, and yields 0.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["CantExecutePleaseTryAgainLater"]);
                return 0;
            }
        }

        /// <summary>
        /// Returns the id from AddLOTJob, or 0 for every other outcome.
        /// </summary>
        private int TransitionWorker(Accesses electronicKeyAccesses, Cylinder cylinder, ElectronicKey electronicKey, LockchartAccessSide side, DataModel.SubModel.Accesses.AccessTypes electronicKeyAccessTypes, int idReplacementKey)
        {
            // The key group's value on the same side decides the route: where the group holds
            // Minus, the key's access is changed directly to a Plus form without a job; otherwise
            // a LOT job is created.
            Accesses keyGroupAccesses = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, (electronicKey).IDKeyGroup);
            AccessType cylinderAccess = keyGroupAccesses.GetAccessA(cylinder.AccessesIndex);
            AccessType newAccess = electronicKeyAccessTypes.A;
            if (side == LockchartAccessSide.B)
            {
                cylinderAccess = keyGroupAccesses.GetAccessB(cylinder.AccessesIndex);
                newAccess = electronicKeyAccessTypes.B;
            }

            // Worked example: side B, key value ON_ON, group value Minus gives ChangeAccess with
            // AccessTypes.Get(..., B, ON_Plus) and returns 0. With group value ON instead,
            // AddLOTJob targets ON_LOT with idReplacementKey, and its id is returned.
            switch (newAccess)
            {
                case AccessType.ON:
                    if (cylinderAccess == AccessType.Minus)
                        ChangeAccess(cylinder, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.Plus));
                    else
                        return AddLOTJob(cylinder, side, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.LOT), JobReason.RemoveElectronicKeyPermission, electronicKey, idReplacementKey);
                    break;
                // Plus, ON_Plus and Minus_Plus are handled by deleting the cylinder job and
                // targeting the OFF form of the same value, whatever the group's value is.
                case AccessType.Plus:
                    DeleteCylinderJob(cylinder, side, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.OFF), JobReason.AddElectronicKeyPermission, electronicKey);
                    break;
                case AccessType.ON_ON:
                    if (cylinderAccess == AccessType.Minus)
                        ChangeAccess(cylinder, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.ON_Plus));
                    else
                        return AddLOTJob(cylinder, side, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.ON_LOT), JobReason.RemoveElectronicKeyPermission, electronicKey, idReplacementKey);
                    break;
                case AccessType.Minus_ON:
                    if (cylinderAccess == AccessType.Minus)
                        ChangeAccess(cylinder, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.Minus_Plus));
                    else
                        return AddLOTJob(cylinder, side, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.Minus_LOT), JobReason.RemoveElectronicKeyPermission, electronicKey, idReplacementKey);
                    break;
                case AccessType.ON_Plus:
                    DeleteCylinderJob(cylinder, side, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.ON_OFF), JobReason.AddElectronicKeyPermission, electronicKey);
                    break;
                case AccessType.Minus_Plus:
                    DeleteCylinderJob(cylinder, side, electronicKeyAccesses, DataModel.SubModel.Accesses.AccessTypes.Get(electronicKeyAccessTypes, side, AccessType.Minus_OFF), JobReason.AddElectronicKeyPermission, electronicKey);
                    break;
                // Any other current value, such as OFF or a LOT value, leaves accesses and jobs
                // unchanged.
                default:
                    return 0; // Do nothing
            }

            return 0;
        }
    }
}
