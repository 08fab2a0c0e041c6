/*
 * Switches one CKey's access to one cylinder between off and on, editing only the CKey's accesses
 * record. Transition narrows a Both side to A or B by cylinder type, then loads the record and
 * rewrites the access pair at the cylinder's AccessesIndex. It saves the record and refreshes the
 * authenticated CKey's cached accesses when they belong to this key. Any ON value becomes CKeyOFF,
 * and CKeyOFF becomes the ON value that matches the key's type. The private group check reads and
 * saves the same kind of record on its own.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.Lockchart.Base;
using System;

namespace ElvoTor.Utils.Lockchart
{
	public class LockchartAccessesCKeyForCylinderEditModeTransition : LockchartAccessesTransitionBase
	{
		public LockchartAccessesCKeyForCylinderEditModeTransition()
		{
		}

		/// <summary>
		/// Affects only accesses file of the cKey, not the accesses file of the cylinder
		/// </summary>
		/// <param name="cylinder"></param>
		/// <param name="cKey"></param>
		/// <returns></returns>
		public bool Transition(Cylinder cylinder, CKey cKey, LockchartAccessSide side)
		{
			CylinderUtils cutils = new CylinderUtils();

			// Both is narrowed to one side: EM, EE and E_ cylinders use A, and ME and _E use B.
			// Any other type keeps Both, so a non-single cylinder then matches neither side branch
			// below and its pair is saved unchanged.
			if (side == LockchartAccessSide.Both)
			{
				switch (cylinder.Type)
				{
					case CylinderType.EM:
					case CylinderType.EE:
					case CylinderType.E_:
						{
							side = LockchartAccessSide.A;
							break;
						}
					case CylinderType.ME:
					case CylinderType._E:
						{
							side = LockchartAccessSide.B;							
							break;
						}
				}
			}

			try
			{
                ElvoTor.DataModel.Accesses accesses = AccessesService.GetAccessesByID(IDSystem, AccessesKeyType.CKey, cKey.ID);

				AccessTypes accessTypes = accesses.GetAccess(cylinder.AccessesIndex);
				AccessType sideAccessType;

				// A single cylinder is handled on side A with a one-value pair, whatever side was
				// passed.
				if (new CylinderUtils().IsSingle(cylinder))
				{
					sideAccessType = accessTypes.A;

					// Access types not listed here leave the pair as loaded, and it is still
					// saved.
					switch (sideAccessType)
					{
						// Switching off writes CKeyOFF, for a master access too.
						case AccessType.SubMasterCKeyON:
						case AccessType.NormalCKeyON:
						case AccessType.MasterCKeyON:
							{
								accessTypes = AccessTypes.Get(AccessType.CKeyOFF);
								break;
							}

						case AccessType.CKeyOFF:
							{
								// The three checks don't overlap; a key of any other type leaves
								// CKeyOFF in place.
								if(cKey.Type == ElvoTor.Types.CKeys.CKeyType.SubMaster)
								{
									accessTypes = AccessTypes.Get(AccessType.SubMasterCKeyON);
								}

								if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.Normal)
								{
									accessTypes = AccessTypes.Get(AccessType.NormalCKeyON);
								}


								if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.Master)
								{
									accessTypes = AccessTypes.Get(AccessType.MasterCKeyON);
								}
								break;
							}
					}
				}
				else
				{
					// A side that isn't electronic is left alone. Each side branch rebuilds the
					// pair and carries the other side's value over: for example, A going from
					// NormalCKeyON to CKeyOFF keeps B as it was.
					if (side == LockchartAccessSide.A)
					{
						if (cutils.IsElectronic(cylinder, LockchartAccessSide.A))
						{
							sideAccessType = accessTypes.A;

							switch (sideAccessType)
							{
								case AccessType.SubMasterCKeyON:
								case AccessType.NormalCKeyON:
								case AccessType.MasterCKeyON:
									{
										accessTypes = AccessTypes.Get(AccessType.CKeyOFF, accessTypes.B);
										break;
									}
								case AccessType.CKeyOFF:
									{
										if(cKey.Type == ElvoTor.Types.CKeys.CKeyType.SubMaster)
										{
											accessTypes = AccessTypes.Get(AccessType.SubMasterCKeyON, accessTypes.B);
										}

										if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.Normal)
										{
											accessTypes = AccessTypes.Get(AccessType.NormalCKeyON, accessTypes.B);
										}


										if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.Master)
										{
											accessTypes = AccessTypes.Get(AccessType.MasterCKeyON, accessTypes.B);
										}
										break;
									}
							}
						}
					}

					if (side == LockchartAccessSide.B)
					{
						if (cutils.IsElectronic(cylinder, LockchartAccessSide.B))
						{
							sideAccessType = accessTypes.B;

							switch (sideAccessType)
							{
								case AccessType.SubMasterCKeyON:
								case AccessType.NormalCKeyON:
								// A master access is switched off too, as on side A.
								case AccessType.MasterCKeyON:
									{
										accessTypes = AccessTypes.Get(accessTypes.A, AccessType.CKeyOFF);
										break;
									}
								case AccessType.CKeyOFF:
									{
										if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.SubMaster)
										{
											accessTypes = AccessTypes.Get(accessTypes.A, AccessType.SubMasterCKeyON);
										}

										if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.Normal)
										{
											accessTypes = AccessTypes.Get(accessTypes.A, AccessType.NormalCKeyON);
										}


										if (cKey.Type == ElvoTor.Types.CKeys.CKeyType.Master)
										{
											accessTypes = AccessTypes.Get(accessTypes.A, AccessType.MasterCKeyON);
										}

										break;
									}
							}
						}
					}
				}

				// The record is written back even when no case matched.
				accesses.SetAccess(cylinder.AccessesIndex, accessTypes);

				AccessesService.UpdateAccesses(accesses);

				// Keeps the logged-in key's cached accesses in step with the saved record, so
				// later checks against them see the change.
				if(cKey.ID == Context.ProgramContext.Current.Authentication.AuthenticatedCKey.ID)
				{
					Context.ProgramContext.Current.Authentication.CKeyAccesses = accesses;
				}

				return true;
			}
			catch (Exception ex)
			{
				// Any exception from loading, saving or the context refresh ends here: it is
				// logged, an error message is shown and false is returned.
				LogManager.LogException(ex);
				MessageDialogManager.ShowError(LanguageManager["LockchartAccessesCKeyForCylinderEditModeTransition.Transition.Error.AccessFileChange"]);

				return false;
			}
		}

		/// <summary>
		/// Checks if the group to the cylinder has still the access type it should have
		/// </summary>
		/// <param name="cylinder"></param>
		/// <param name="accesses"></param>
		/// <param name="accTypeOld"></param>
		private void accessFileCheckGroup(Cylinder cylinder, ElvoTor.DataModel.Accesses accesses, AccessTypes accTypeOld)
		{
			// Compares the cylinder's old access with what the record now holds for its group. A
			// group id of 0 returns at once and changes nothing.
			if (cylinder.IDCylinderGroup == 0)
			{
				return;
			}

			var accGroupCylinder = CylinderGroupsService.GetCylinderGroupByID(cylinder.IDSystem, cylinder.IDCylinderGroup);

			var accType = accesses.GetAccess(accGroupCylinder.AccessesIndex);
			bool isAccType = !accType.IsEmpty();

			// The cylinder had access before but the group has none now, so the group gets
			// ON.
			if (!accTypeOld.IsEmpty() && !isAccType)
			{				
				accesses.SetAccess(accGroupCylinder.AccessesIndex, AccessTypes.Get(AccessType.ON));
				AccessesService.UpdateAccesses(accesses);
				return;
			}

			// The cylinder had no access before but the group has one. The group keeps it while
			// any cylinder in the group still has a non-empty access in this record, and loses it
			// only when all of them are empty; for example, three group cylinders that are all
			// empty make the group's entry empty.
			if(accTypeOld.IsEmpty() && isAccType)
			{
				var groupsCylinders = CylindersService.GetCylindersByCylinderGroup(accGroupCylinder);

				int groupCylindersNr = groupsCylinders.Count;

				for (int i = 0; i < groupCylindersNr; i++)
				{
					var groupCylinder = groupsCylinders[i];

					var accGroupCylinderType = accesses.GetAccess(groupCylinder.AccessesIndex);

					if(!accGroupCylinderType.IsEmpty())
					{
						return;
					}
				}

				accesses.SetAccess(accGroupCylinder.AccessesIndex, AccessTypes.GetEmpty());
				AccessesService.UpdateAccesses(accesses);
				return;
			}
		}
	}
}
