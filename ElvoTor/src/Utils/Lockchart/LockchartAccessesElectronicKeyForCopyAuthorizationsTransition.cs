/*
 * Copies one key's electronic permission on a single cylinder side onto another key by adding or
 * deleting cylinder jobs for the target key. Transition turns a Both side into one side and
 * rejects sides that are not electronic, not programmed, or disabled in the source accesses. It
 * then calls HandleElectronicKeyAccessUpdate, which reads the source and target access values at
 * the cylinder's accesses index for that side. That method groups the source value by its trailing
 * token (OFF, ON, Plus or Minus) and maps the target value to a new value, passed to the base
 * class's AddCylinderJob or DeleteCylinderJob. Any pair with no matching case, and any exception,
 * yields false.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Lockchart.Base;
using System;

namespace ElvoTor.Utils.Lockchart
{
  /// <summary>
  /// Holds no fields of its own; each call works only on its arguments and the base-class helpers.
  /// </summary>
  public class LockchartAccessesElectronicKeyForCopyAuthorizationsTransition : LockchartAccessesTransitionBase
  {
    public LockchartAccessesElectronicKeyForCopyAuthorizationsTransition()
    {
    }

    /// <summary>
    /// Returns true only when a job helper does; every failed guard returns false before
    /// targetAccesses is handed to a helper. sourceKey is read only for its DeviceType, while
    /// targetKey is also passed on as the job's key.
    /// </summary>
    public bool Transition(Cylinder cylinder, LockchartAccessSide side, DataModel.ElectronicKey sourceKey, DataModel.ElectronicKey targetKey, DataModel.Accesses sourceAccesses, DataModel.Accesses targetAccesses)
    {
      try
      {
        // Both is reduced to one side: A when A passes the programmed check, otherwise B.
        // Everything below therefore handles exactly one side, and HandleElectronicKeyAccessUpdate
        // never receives Both.
        if (side == LockchartAccessSide.Both)
          side = CheckCylinderProgrammed(cylinder, LockchartAccessSide.A, true) ? LockchartAccessSide.A : LockchartAccessSide.B;

        // A side B chosen by fallback is still tested here, so a cylinder with neither side usable
        // ends in false.
        if (!IsCylinderElectronicSide(cylinder, side))
          return false;

        // The programmed check is repeated for the resolved side; for a Both request that fell
        // back to B, this is the first check of B.
        if (!CheckCylinderProgrammed(cylinder, side, true))
          return false;

        // A disabled source side has nothing to copy, so no job is created.
        if (sourceAccesses.GetAccess(cylinder.AccessesIndex, side) == AccessType.Disabled)
          return false;

        return HandleElectronicKeyAccessUpdate(cylinder, side, sourceKey, targetKey, sourceAccesses, targetAccesses);
      }
      catch (Exception ex)
      {
        // Exceptions from the checks or the job helpers are logged and shown to the user as a
        // localized error text. The copy then counts as failed.
        LogManager.LogException(ex);
        MessageDialogManager.ShowError(LanguageManager["81301C02854971F340EC1D2666DA754A4"]);
        return false;
      }
    }

    /// <summary>
    /// Maps the source and target values for one side to at most one job. ON and Plus sources share
    /// one target table; OFF and Minus sources share the other. Example: source ON_ON with target
    /// OFF_OFF gives AddCylinderJob with OFF_Plus and reason AddElectronicKeyPermission. Source OFF
    /// with target ON gives AddCylinderJob with Minus and reason RemoveElectronicKeyPermission.
    /// </summary>
    private bool HandleElectronicKeyAccessUpdate(Cylinder cylinder, LockchartAccessSide side, DataModel.ElectronicKey sourceKey, DataModel.ElectronicKey targetKey, DataModel.Accesses sourceAccesses, DataModel.Accesses targetAccesses)
    {
      // Whole pairs are read because AccessTypes.Get is given the target's full current pair, the
      // side and the new value to build the pair handed to the job helper.
      AccessTypes sourceAccess = sourceAccesses.GetAccess(cylinder.AccessesIndex);
        AccessTypes targetAccess = targetAccesses.GetAccess(cylinder.AccessesIndex);

        // Starts from side A; side is already A or B here because Transition has resolved Both.
        AccessType sAccess = sourceAccess.A;
        AccessType tAccess = targetAccess.A;

        if (side == LockchartAccessSide.B)
        {
          sAccess = sourceAccess.B;
          tAccess = targetAccess.B;
        }

        // Source OFF
        switch (sAccess)
        {
          // Sources ending in OFF. Targets already ending in OFF or Minus are left as they are. A
          // target ending in ON gets an add job that turns ON into Minus. A target ending in Plus
          // gets a delete job that turns Plus back into OFF. The leading token is always kept.
          case AccessType.OFF:
          case AccessType.OFF_OFF:
          case AccessType.ON_OFF:
          case AccessType.Minus_OFF:
          case AccessType.Plus_OFF:
            // Target values not listed in this switch, such as plain OFF, plain Minus, OFF_OFF or
            // Disabled, match no case. They reach the final return false, just like the listed
            // no-change values.
            switch (tAccess)
            {
              // Target OFF
              case AccessType.OFF_Minus:
              case AccessType.ON_OFF:
              case AccessType.ON_Minus:
              case AccessType.Minus_OFF:
              case AccessType.Minus_Minus:
              case AccessType.Plus_OFF:
              case AccessType.Plus_Minus:
                break;
              // Target ON
              case AccessType.ON:
                // Plain ON becomes Minus with no DeviceType check, unlike the two-part ON targets
                // below.
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Plus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.OFF_ON:
                // Two-part targets ending in ON or Plus are refused when the source key is not a
                // DynamicKey but the target key is. The single-value ON and Plus cases above skip
                // this rule.
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                // Only the trailing token changes: OFF_ON becomes OFF_Minus through an add job
                // with reason RemoveElectronicKeyPermission.
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.ON_ON:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Minus_ON:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Plus_ON:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.OFF_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                // A trailing Plus is turned back into OFF by deleting a job rather than by adding
                // one, so OFF_Plus becomes OFF_OFF.
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.ON_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Minus_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Plus_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_OFF), JobReason.AddElectronicKeyPermission, targetKey);
            }
            // Reached when the target needs no change. It leaves the outer switch and falls to
            // return false.
            break;
          // Source ON
          case AccessType.ON:
          case AccessType.OFF_ON:
          case AccessType.ON_ON:
          case AccessType.Minus_ON:
          case AccessType.Plus_ON:
            // Sources ending in ON. Targets already ending in ON or Plus, and Disabled, are left
            // alone. A target ending in OFF gains Plus through an add job, and one ending in Minus
            // returns to ON through a delete job. No DeviceType check applies here. Plain ON and
            // plain Plus targets match no case and give false.
            switch (tAccess)
            {
              // Target ON
              case AccessType.Disabled:
              case AccessType.OFF_ON:
              case AccessType.OFF_Plus:
              case AccessType.ON_ON:
              case AccessType.ON_Plus:
              case AccessType.Minus_ON:
              case AccessType.Minus_Plus:
              case AccessType.Plus_ON:
                break;

              // TO OFF
              case AccessType.OFF:
                // Plain OFF becomes Plus. The two-part OFF cases below swap only their trailing
                // OFF for Plus, for example ON_OFF becomes ON_Plus.
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Minus:
                // Minus returns to ON through DeleteCylinderJob with reason
                // RemoveElectronicKeyPermission. Each two-part Minus case follows the same
                // pattern, for example OFF_Minus becomes OFF_ON.
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.OFF_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.ON_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Plus_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Minus_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.OFF_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.ON_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Minus_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Plus_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
            }
            break;
          // Source +
          case AccessType.Plus:
          case AccessType.OFF_Plus:
          case AccessType.ON_Plus:
          case AccessType.Minus_Plus:
          case AccessType.Plus_Plus:
            // Plus sources use the same target table as ON sources, case for case. A change to one
            // table has to be made in both to keep them alike.
            switch (tAccess)
            {
              // Target ON
              case AccessType.Disabled:
              case AccessType.OFF_ON:
              case AccessType.OFF_Plus:
              case AccessType.ON_ON:
              case AccessType.ON_Plus:
              case AccessType.Minus_ON:
              case AccessType.Minus_Plus:
              case AccessType.Plus_ON:
                break;
              // TO OFF
              case AccessType.OFF:
                // Same result as for an ON source: OFF becomes Plus through an add job.
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.OFF_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.ON_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Plus_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Minus_OFF:
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_Plus), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.OFF_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.ON_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Plus_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Minus_Minus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_ON), JobReason.RemoveElectronicKeyPermission, targetKey);
            }
            // No-change targets for Plus sources also end in return false.
            break;
          // Source -
          case AccessType.Minus:
          case AccessType.OFF_Minus:
          case AccessType.ON_Minus:
          case AccessType.Minus_Minus:
          case AccessType.Plus_Minus:
            // Minus sources use the same table as OFF sources. This includes the DynamicKey
            // refusal for two-part targets ending in ON or Plus, and the omission of plain OFF,
            // plain Minus, OFF_OFF and Disabled.
            switch (tAccess)
            {
              case AccessType.OFF_Minus:
              case AccessType.ON_OFF:
              case AccessType.ON_Minus:
              case AccessType.Minus_OFF:
              case AccessType.Minus_Minus:
              case AccessType.Plus_OFF:
              case AccessType.Plus_Minus:
                break;

              case AccessType.ON:
                // Plain ON becomes Minus, exactly as in the OFF source group.
                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Plus:
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.OFF_ON:
                // Same rule as for OFF sources: a non-DynamicKey source cannot be copied onto a
                // DynamicKey target for this two-part value.
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.ON_ON:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Minus_ON:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.Plus_ON:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return AddCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_Minus), JobReason.RemoveElectronicKeyPermission, targetKey);
              case AccessType.OFF_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                // Example: target OFF_Plus becomes OFF_OFF by deleting a job with reason
                // AddElectronicKeyPermission, if the DeviceType rule allows it.
                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.OFF_OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.ON_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.ON_OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Minus_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Minus_OFF), JobReason.AddElectronicKeyPermission, targetKey);
              case AccessType.Plus_Plus:
                if (sourceKey.DeviceType != KeyDeviceType.DynamicKey && targetKey.DeviceType == KeyDeviceType.DynamicKey)
                  return false;

                return DeleteCylinderJob(cylinder, side, targetAccesses, AccessTypes.Get(targetAccess, side, AccessType.Plus_OFF), JobReason.AddElectronicKeyPermission, targetKey);
            }
            break;
        }

        // Reached after every no-change break, and for any value pair no case covers. No job
        // helper runs on these paths.
        return false;
    }
  }
}
