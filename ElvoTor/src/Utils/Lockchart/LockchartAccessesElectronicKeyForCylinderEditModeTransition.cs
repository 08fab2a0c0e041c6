/*
 * Toggles one electronic key's permission on one side of a cylinder in lockchart edit mode.
 * Transition first settles on a single side. For a support login it flips the stored value
 * directly; otherwise it runs a chain of checks, loads the key's access row and passes the current
 * cell value to TransitionByAccess. TransitionByAccess compares the key's value with its key
 * group's value for the same cylinder and side. It then writes the new value at once, queues a
 * cylinder job that adds or removes the permission, or deletes a pending job to restore the
 * earlier value. Every path reads and writes through AccessesService, addressed by IDSystem and
 * the cylinder's AccessesIndex.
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
	/// Declares no fields; the checks, job helpers, services and IDSystem it uses are declared
	/// outside this class.
	/// </summary>
	public class LockchartAccessesElectronicKeyForCylinderEditModeTransition : LockchartAccessesTransitionBase
	{
		public LockchartAccessesElectronicKeyForCylinderEditModeTransition()
		{

		}

		/// <summary>
		/// Returns true when the change was applied or a job was added or deleted as requested.
		/// Returns false when a check refuses it, the cell is empty, the value has no case, or an
		/// exception occurs. silent is only forwarded to CheckBothProgrammed.
		/// </summary>
		public bool Transition(Cylinder cylinder, ElectronicKey electronicKey, LockchartAccessSide side, bool silent = false)
		{
			try
			{
				// Both is narrowed to one side before anything else, because every later step
				// works on a single side: A when CheckCylinderProgrammed accepts side A, otherwise
				// B. Support logins also receive this narrowed side.
				if (side == LockchartAccessSide.Both)
				{
					if (CheckCylinderProgrammed(cylinder, LockchartAccessSide.A, true)) { side = LockchartAccessSide.A; }
					else { side = LockchartAccessSide.B; }
				}

				//если зашли через поддержку, то разрешаем менять всегда
				if(Context.ProgramContext.Current.LoginMode == Types.Login.LoginMode.Support)
				{
					// This path skips every check below, including the CLIQGroupA limit and the
					// empty-cell test, and reports success without looking at the outcome.
					SupportTransition(cylinder, electronicKey.ID, side);
					return true;
				}

				// With ushort.MaxValue at 65535, any CLIQGroupA of 65530 or more is refused here,
				// before the other checks run.
				if (cylinder.CLIQGroupA >= ushort.MaxValue - 5) { return false; }

				// The three checks run in this order and the first failure returns false. The CKey
				// check uses the CKey currently authenticated in the program context.
				if (!IsCylinderElectronicSide(cylinder, side)) { return false; }
				if (!CheckBothProgrammed(cylinder, side, electronicKey, silent)) { return false; }
				if (!CheckCKeyCanAccessCylinder(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, side, false)) { return false; }

				// The key's access row is looked up by system and key ID, then read at the
				// cylinder's AccessesIndex.
				var accessCylinder = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);

				AccessTypes access = accessCylinder.GetAccess(cylinder.AccessesIndex);

				// An empty cell is left untouched and reported as false.
				if (access.IsEmpty()) { return false; }
				else
				{
					return TransitionByAccess(accessCylinder, cylinder, electronicKey, side, access);
				}
			}
			catch (Exception ex)
			{
				// Any exception from the checks, lookups or updates ends in a log entry, one
				// generic error dialog and a false result.
				LogManager.LogException(ex);
				MessageDialogManager.ShowError(LanguageManager["Transitions_Error"]);
				return false;
			}
		}

		/// <summary>
		/// Flips the chosen side with no checks and no jobs. ON and OFF swap, and for paired values
		/// only the second half swaps, so OFF_ON becomes OFF_OFF and ON_OFF becomes ON_ON. Any
		/// other value, such as Plus, Minus or LOT, is written back unchanged, yet the row is still
		/// saved.
		/// </summary>
		private void SupportTransition(Cylinder cylinder, int idElectronicKey, LockchartAccessSide side)
		{
			var accessCylinder = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, idElectronicKey);

			AccessTypes access = accessCylinder.GetAccess(cylinder.AccessesIndex);

			// None would remain only for a side other than A or B; Transition has already narrowed
			// Both before calling here.
			AccessType AccessTypeToBeChanged = AccessType.None;

			if (side == LockchartAccessSide.A) { AccessTypeToBeChanged = access.A; }
			if (side == LockchartAccessSide.B) { AccessTypeToBeChanged = access.B; }
			switch (AccessTypeToBeChanged)
			{
				case AccessType.OFF: { AccessTypeToBeChanged = AccessType.ON; break; }
				case AccessType.ON: { AccessTypeToBeChanged = AccessType.OFF; break; }
				case AccessType.OFF_OFF: { AccessTypeToBeChanged = AccessType.OFF_ON; break; }
				case AccessType.ON_OFF: { AccessTypeToBeChanged = AccessType.ON_ON; break; }
				case AccessType.OFF_ON: { AccessTypeToBeChanged = AccessType.OFF_OFF; break; }
				case AccessType.ON_ON: { AccessTypeToBeChanged = AccessType.ON_OFF; break; }
			}

			if (side == LockchartAccessSide.A) { access.A = AccessTypeToBeChanged; }
			if (side == LockchartAccessSide.B) { access.B = AccessTypeToBeChanged; }
			accessCylinder.SetAccess(cylinder.AccessesIndex, access);

			AccessesService.UpdateAccesses(accessCylinder);
		}

		/// <summary>
		/// Picks the step from the key's own value on the side and the key group's value for the
		/// same cylinder and side. Values ending in ON move to a Minus form, those ending in OFF to
		/// a Plus form, and LOT to LOTMinus. Pending Plus and Minus forms go back by deleting their
		/// job, and PPlus forms go to their ON form directly.
		/// </summary>
		private bool TransitionByAccess(Accesses accessCylinder, Cylinder cylinder, ElectronicKey electronicKey, LockchartAccessSide side, AccessTypes access)
		{
			// When the key group already holds the target on this side (Minus when removing, Plus
			// when adding), the key's cell is changed through ChangeAccess instead of queuing a
			// job.
			var accessKeyGroup = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, electronicKey.IDKeyGroup);

			// accessKeyGroupSide is read from the key's own cell and cylinderAccess from the key
			// group's row; both start from side A and switch to B below.
			AccessType accessKeyGroupSide = access.A;
			AccessType cylinderAccess = accessKeyGroup.GetAccessA(cylinder.AccessesIndex);

			if (side == LockchartAccessSide.B)
			{
				accessKeyGroupSide = access.B;
				cylinderAccess = accessKeyGroup.GetAccessB(cylinder.AccessesIndex);
			}

			switch (accessKeyGroupSide)
			{
				case AccessType.ON:
					{
						// Example: with the key ON and the group Minus on side A, the key becomes
						// Minus on A at once. With any other group value, a
						// RemoveElectronicKeyPermission job targeting Minus is queued.
						if (cylinderAccess == AccessType.Minus)
						{
							ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus));
							return true;
						}
						else
						{
							return AddCylinderJob(cylinder, side, accessCylinder,
								AccessTypes.Get(access, side, AccessType.Minus),
								JobReason.RemoveElectronicKeyPermission, electronicKey);
						}
					}
				case AccessType.OFF:
					{
						// A broken or lost key is not granted access; this single-value case
						// returns false without a message, unlike the paired OFF cases below.
						if (electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost) { return false; }
						if (cylinderAccess == AccessType.Plus)
						{
							ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Plus));
							return true;
						}
						else
						{
							return AddCylinderJob(cylinder, side, accessCylinder,
								AccessTypes.Get(access, side, AccessType.Plus),
								JobReason.AddElectronicKeyPermission, electronicKey);
						}
					}
				// Plus and Minus are pending forms: deleting the job restores OFF or ON. The
				// reason passed is the same one the OFF and ON cases use when adding those jobs.
				case AccessType.Plus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.OFF), JobReason.AddElectronicKeyPermission, electronicKey); }
				// PPlus needs no job: the cell is set straight to ON and saved, without going
				// through ChangeAccess.
				case AccessType.PPlus: { accessCylinder.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(access, side, AccessType.ON)); AccessesService.UpdateAccesses(accessCylinder); return true; }
				case AccessType.Minus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.ON), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				// LOT moves to LOTMinus only through a job, with no key-group shortcut, and
				// LOTMinus returns to LOT by deleting that job.
				case AccessType.LOT: { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.LOTMinus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				case AccessType.LOTMinus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.LOT), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				// For paired values the first half is kept and only the second half changes, with
				// the same key-group shortcut as single values. For example, OFF_ON with the group
				// at Minus becomes OFF_Minus at once.
				case AccessType.ON_ON:
					{
						if (cylinderAccess == AccessType.Minus) { ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_Minus)); return true; }
						else { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_Minus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
					}
				case AccessType.OFF_ON:
					{
						if (cylinderAccess == AccessType.Minus) { ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.OFF_Minus)); return true; }
						else { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.OFF_Minus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
					}
				case AccessType.Plus_ON:
					{
						if (cylinderAccess == AccessType.Minus) { ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Plus_Minus)); return true; }
						else { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Plus_Minus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
					}
				case AccessType.Minus_ON:
					{
						if (cylinderAccess == AccessType.Minus) { ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_Minus)); return true; }
						else { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_Minus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
					}
				case AccessType.ON_LOT:
					{
						if (cylinderAccess == AccessType.Minus) { ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_LOTMinus)); return true; }
						else { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_LOTMinus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
					}
				case AccessType.Minus_LOT:
					{
						if (cylinderAccess == AccessType.Minus) { ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_LOTMinus)); return true; }
						else { return AddCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_LOTMinus), JobReason.RemoveElectronicKeyPermission, electronicKey); }
					}
				case AccessType.ON_OFF:
					{
						// In the paired OFF cases, a broken or lost key also shows an information
						// message before returning false.
						if (electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost)
						{
							MessageDialogManager.ShowInformation(LanguageManager["Transitions_KeyBroken"]);
							return false;
						}

						if (cylinderAccess == AccessType.Plus)
						{
							ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_Plus));
							return true;
						}
						else
						{
							return AddCylinderJob(cylinder, side, accessCylinder,
								AccessTypes.Get(access, side, AccessType.ON_Plus),
								JobReason.AddElectronicKeyPermission, electronicKey);
						}
					}
				case AccessType.OFF_OFF:
					{
						if (electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost)
						{
							MessageDialogManager.ShowInformation(LanguageManager["Transitions_KeyBroken"]);
							return false;
						}

						if (cylinderAccess == AccessType.Plus)
						{
							ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.OFF_Plus));
							return true;
						}
						else
						{
							return AddCylinderJob(cylinder, side, accessCylinder,
								AccessTypes.Get(access, side, AccessType.OFF_Plus),
								JobReason.AddElectronicKeyPermission, electronicKey);
						}
					}
				case AccessType.Plus_OFF:
					{
						if (electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost)
						{
							MessageDialogManager.ShowInformation(LanguageManager["Transitions_KeyBroken"]);
							return false;
						}

						if (cylinderAccess == AccessType.Plus)
						{
							ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Plus_Plus));
							return true;
						}
						else
						{
							return AddCylinderJob(cylinder, side, accessCylinder,
								AccessTypes.Get(access, side, AccessType.Plus_Plus),
								JobReason.AddElectronicKeyPermission, electronicKey);
						}
					}
				case AccessType.Minus_OFF:
					{
						if (electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost)
						{
							MessageDialogManager.ShowInformation(LanguageManager["Transitions_KeyBroken"]);
							return false;
						}

						if (cylinderAccess == AccessType.Plus)
						{
							ChangeAccess(cylinder, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_Plus));
							return true;
						}
						else
						{
							return AddCylinderJob(cylinder, side, accessCylinder,
								AccessTypes.Get(access, side, AccessType.Minus_Plus),
								JobReason.AddElectronicKeyPermission, electronicKey);
						}
					}
				// A pending ON_Plus returns to ON_OFF by deleting its job; each _PPlus form below
				// is instead set straight to its _ON form and saved.
				case AccessType.ON_Plus:
					{
						return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_OFF), JobReason.AddElectronicKeyPermission, electronicKey);
					}
				case AccessType.ON_PPlus: { accessCylinder.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(access, side, AccessType.ON_ON)); AccessesService.UpdateAccesses(accessCylinder); return true; }
				case AccessType.OFF_Plus:
					{
						return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.OFF_OFF), JobReason.AddElectronicKeyPermission, electronicKey);
					}
				case AccessType.OFF_PPlus: { accessCylinder.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(access, side, AccessType.OFF_ON)); AccessesService.UpdateAccesses(accessCylinder); return true; }
				case AccessType.Minus_Plus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_OFF), JobReason.AddElectronicKeyPermission, electronicKey); }
				case AccessType.Minus_PPlus: { accessCylinder.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(access, side, AccessType.Minus_ON)); AccessesService.UpdateAccesses(accessCylinder); return true; }
				case AccessType.Plus_Plus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Plus_OFF), JobReason.AddElectronicKeyPermission, electronicKey); }
				case AccessType.Plus_PPlus: { accessCylinder.SetAccess(cylinder.AccessesIndex, AccessTypes.Get(access, side, AccessType.Plus_ON)); AccessesService.UpdateAccesses(accessCylinder); return true; }
				// Deleting a removal job restores the _ON or _LOT form that the matching case
				// above turned into this _Minus or _LOTMinus form.
				case AccessType.ON_Minus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_ON), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				case AccessType.OFF_Minus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.OFF_ON), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				case AccessType.Minus_Minus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_ON), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				case AccessType.Plus_Minus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Plus_ON), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				case AccessType.ON_LOTMinus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.ON_LOT), JobReason.RemoveElectronicKeyPermission, electronicKey); }
				case AccessType.Minus_LOTMinus: { return DeleteCylinderJob(cylinder, side, accessCylinder, AccessTypes.Get(access, side, AccessType.Minus_LOT), JobReason.RemoveElectronicKeyPermission, electronicKey); }
			}
			// Values with no case here, such as None, change nothing and return false.
			return false;
		}
	}
}
