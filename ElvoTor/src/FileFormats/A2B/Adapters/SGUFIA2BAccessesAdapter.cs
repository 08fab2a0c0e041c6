/*
 * Imports the file's access rows into the access matrix of one system, with one record per key
 * line, key group or electronic key. Save sorts the rows so that each key's rows sit together. It
 * builds one Accesses object for the current key, carried across loop iterations, and seeds it
 * from the system's cylinder groups. It then overwrites single cylinders by decoding each byte of
 * a row through one of three mapping methods, picked by key type. A key is stored when the next
 * key begins or at the last row. Afterwards, key lines known only from mechanical positions get a
 * record of their own.
 */
using System;
using System.Collections.Generic;
using ElvoTor.CustomExceptions.Accesses;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByKey;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Types.Keys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.Types;

namespace ElvoTor.FileFormats.A2B.Adapters
{
	/// <summary>
	/// The class declares no fields of its own, so every call of Save starts from fresh locals.
	/// Input comes only from AdapterContext.ImportedData and its lookups, and records are written
	/// through the accesses transceiver.
	/// </summary>
	public class SGUFIA2BAccessesAdapter : SGUFIA2BAdapterBase
	{
		public SGUFIA2BAccessesAdapter(SGUFIAdapterContext context) 
			: base(context) { }

		/// <summary>
		/// Reads the IDKeyLines, DictionaryOldIDElectronicKeys and CylindersByOldAccessesIndex
		/// lookups and never fills them, so they must be complete before this runs. The same holds
		/// for the cylinder groups of AdapterContext.IDSystem. A row with an element type other
		/// than 0, 2 or 3 throws from GetAccesKeyType. Nothing here catches it, so the rest of the
		/// rows are not processed.
		/// </summary>
		public void Save()
		{
			// Taken once before the sort. Sorting reorders the list in place without resizing it,
			// so the count stays valid and also serves as the progress maximum.
			int howManyCount = AdapterContext.ImportedData.Accesses.Count;
			// The sort is what makes the key-change test further down work. Rows of one key,
			// meaning the same ElementType and PIDElement, become adjacent, so a single Accesses
			// object can collect all of them. Since element type 0 sorts before 2 and 3, all key
			// lines come first, then key groups, then electronic keys.
			AdapterContext.ImportedData.Accesses.Sort((x, y) =>
			{
				int result = x.ElementType.CompareTo ((y.ElementType));
				if (result == 0) result = x.PIDElement.CompareTo (y.PIDElement);
				// Within one key, rows are applied in ascending XBlock order, so cells are written
				// block by block into the same object.
				if (result == 0) result = x.XBlock.CompareTo (y.XBlock);

				return result;
			});

			// Resets the bar to zero of howManyCount before the loop. Inside the loop it is moved
			// to i + 1 after each cancellation check.
			ProgressViewActions.SetProgressViewProgressBarData (
				ViewProgressTaskIDs.SaveA2B, 0, 
				howManyCount, 0
			);

			// These two values identify the key whose rows are being collected. Starting from None
			// and 0 makes the first row always open a new key, since GetAccesKeyType returns only
			// KeyLine, KeyGroup or ElectronicKey.
			AccessesKeyType lastAccessesKeyType = AccessesKeyType.None;
			int lastPid = 0;

			// The key under construction. It stays null until the first row that is not skipped,
			// which is why the skip branch checks it before saving.
			Accesses accesses = null;

			bool accessesIsCreated = true;
			// Cleared only when an electronic key cannot be resolved. While it is false, that
			// key's rows write no cells, and the key is stored neither at the next key change nor
			// at the last row. Key lines and groups never change it, and they sort before
			// electronic keys, so it is true for all of them.
			bool createAccesses = true;
			// True only until the first key is opened. While it is true there is no previous key
			// to store when a key change is seen.
			bool oldAccessIsNotNew = true;

			// These hold the resolved entity of the current key and are handed to the mapping
			// methods. They keep their value across all rows of that key.
			KeyLine keyLine = null;
			KeyGroup keyGroup = null;
			ElectronicKey electronicKey = null;

			// Gathers the system IDs of key lines that received a record from the accesses rows.
			// The final pass over mechanical positions uses it to skip them.
			List<int> keyLinesWithAccessesMatrix = new List<int>();

			var keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
			var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
			var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

			// new List copies the service's result, so the sort below reorders only this local
			// list.
			List<CylinderGroup> refCylinderGroups = new List<CylinderGroup>(
				ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem (AdapterContext.IDSystem)
			);

			// Sorting by AccessesIndex makes seeding and disabling walk the slots in ascending
			// index order. The set of slots touched is the same either way.
			refCylinderGroups.Sort((x, y) => x.AccessesIndex.CompareTo(y.AccessesIndex));

			for (int i = 0; i < howManyCount; i++)
			{
				// Checked once per row, before the row is read or any state changes.
				ProgressViewActions.CancelIfNeeded (ViewProgressTaskIDs.SaveA2B);
				ProgressViewActions.SetProgressViewProgressBarData (
					ViewProgressTaskIDs.SaveA2B, 0, 
					howManyCount, i + 1
				);
				// Each row holds one block of cells for one key. X is the cell array and XBlock
				// numbers the block.
				SGUFISectionAccesses_1_1 accessesImported = AdapterContext.ImportedData.Accesses [i];

				// Any element type other than 0, 2 or 3 throws here.
				AccessesKeyType thisAccessesKeyType = GetAccesKeyType (accessesImported.ElementType);
				// thisPid is the value compared against lastPid. For key lines it becomes the
				// mapped system ID, and for groups and electronic keys it is the raw file PID.
				int thisPid = 0;

				switch (thisAccessesKeyType)
				{
				case AccessesKeyType.KeyLine:
					// A key line that the earlier import did not map cannot be stored. The row is
					// reported and skipped before it can become the current key, so
					// lastAccessesKeyType and lastPid stay unchanged.
					if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue (accessesImported.PIDElement, out thisPid))
					{
						// Records an import issue for the row; the file PID is passed both as
						// element text and as the argument of the localized message.
						SkipElement (
							FileFormatsImportIssueElementType.KeyLine,
							"-1",
							accessesImported.PIDElement.ToString (),
							FileFormatsImportIssueReason.CannotFindKeyLine,
							LanguageManager["LNG_CannotResolveKeyLineID"], accessesImported.PIDElement.ToString()
						);
						// When this is the last record, the key still being built is written here,
						// as the final save below is skipped.
						if (i == howManyCount - 1 && createAccesses && accesses != null)
						{
							SaveLastAccesses();
						}
						continue;
					}
					break;
				case AccessesKeyType.KeyGroup:
					// Key groups are compared by their file PID and are checked against the key
					// groups service only when a new key opens.
					thisPid = accessesImported.PIDElement;
					break;
				case AccessesKeyType.ElectronicKey:
					// Electronic keys are also compared by file PID. The mapping to the system key
					// happens when a new key opens below.
					thisPid = accessesImported.PIDElement;
					break;
				}

				// Given the sort, this is true exactly on the first row of each key. Example: the
				// rows (type 0, PID 7, block 0), (0, 7, block 1) and (3, 7, block 0) open a key at
				// the first and third rows. The second row only adds cells to the object opened by
				// the first.
				if (lastAccessesKeyType != thisAccessesKeyType || lastPid != thisPid)
				{
					lastAccessesKeyType = thisAccessesKeyType;
					lastPid = thisPid;

					// Set true at every key change and not cleared anywhere in Save.
					accessesIsCreated = true;

					// Stores the previous key before the new one replaces it. This is skipped for
					// the first key, when there is no previous one.
					if (!oldAccessIsNotNew)
					{
						if (accessesIsCreated)
						{
							if (createAccesses)
							{
								// Reads every stored access record of the system to see whether
								// this key already has one. This read is repeated at every key
								// change.
								var _accesses = new List<Accesses>(
									ServiceLocator.Current.GetService<IAccessesTransceiver>().GetAccessesBySystem(accesses.IDSystem)
								);

								// A record is created only when none exists with the same system,
								// key ID and key type. When one exists, CreateAccesses is not
								// called for this key.
								if (_accesses.Find(x => ((x.IDSystem == accesses.IDSystem) && (x.ID.IDKey == accesses.ID.IDKey) && (x.ID.KeyType == accesses.ID.KeyType))) == null)
								{
									ServiceLocator.Current.GetService<IAccessesTransceiver>().CreateAccesses(accesses);
								}

								// Runs after the create call, on the same in-memory object. Every
								// cylinder group slot is set to Disabled on the first side and
								// None on the second, replacing the ON or Disabled value it was
								// seeded with.
								int howManyRefCylinderGroups = refCylinderGroups.Count;

								for (int j = 0; j < howManyRefCylinderGroups; j++)
								{
									var refCylinderGroup = refCylinderGroups[j];

									accesses.SetAccess(refCylinderGroup.AccessesIndex, new AccessTypes(
										AccessType.Disabled, AccessType.None));
								}
							}
						}

						// The ID listed is the resolved system key line ID, which is the same kind
						// of ID the final pass maps from mechanical positions. It is listed
						// whether or not a record was created above.
						if (accesses.ID.KeyType == AccessesKeyType.KeyLine)
						{
							keyLinesWithAccessesMatrix.Add(accesses.ID.IDKey);
						}
					}

					// From this point a key exists, so the next key change or the last row will
					// store it.
					oldAccessIsNotNew = false;

					// A fresh object per key. The previous object is no longer referenced here
					// once it has been stored above.
					accesses = new Accesses();
					accesses.IDSystem = AdapterContext.IDSystem;
					accesses.ID.KeyType = thisAccessesKeyType;
					// This is a provisional ID, and each key type below may replace it with the ID
					// resolved in the system.
					accesses.ID.IDKey = thisPid;

					if (thisAccessesKeyType == AccessesKeyType.KeyLine)
					{
						// Looks up the file PID in IDKeyLines again and stores the result as the
						// key ID. The value matches the thisPid found in the switch above.
						if (AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue (accessesImported.PIDElement, out thisPid)) accesses.ID.IDKey = thisPid;
						else if (keyLinesService.GetKeyLineByExternalID (accesses.IDSystem, accesses.ID.IDKey.ToString ()) != null)
						{
							// The fallback treats the current ID as an external ID, takes the
							// system ID of the match and then loads the key line by that ID.
							accesses.ID.IDKey = keyLinesService.GetKeyLineByExternalID (accesses.IDSystem, accesses.ID.IDKey.ToString ()).ID;
							keyLine = keyLinesService.GetKeyLineByID (accesses.IDSystem, accesses.ID.IDKey);
						}
					}
					if (thisAccessesKeyType == AccessesKeyType.KeyGroup)
					{
						// keyGroup is replaced only when the service finds a group for this ID.
						// Otherwise the ID stays the file PID.
						if (keyGroupsService.GetKeyGroupByID (accesses.IDSystem, accesses.ID.IDKey) != null)
						{
							accesses.ID.IDKey = keyGroupsService.GetKeyGroupByID (accesses.IDSystem, accesses.ID.IDKey).ID;
							keyGroup = keyGroupsService.GetKeyGroupByID (accesses.IDSystem, accesses.ID.IDKey);
						}
					}
					if (thisAccessesKeyType == AccessesKeyType.ElectronicKey)
					{
						// First maps the file's old electronic key ID through the import lookup.
						// On a miss, TryGetValue sets electronicKey to null, so a key left over
						// from the previous key cannot reach the null check below.
						if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.TryGetValue (accesses.ID.IDKey, out electronicKey)) accesses.ID.IDKey = electronicKey.ID;
						else if (electronicKeysService.GetElectronicKeyByExternalID (accesses.IDSystem, accesses.ID.IDKey.ToString ()) != null)
						{
							// The fallback matches the file PID as an external ID, then reloads
							// the key by its system ID so that electronicKey refers to the stored
							// key.
							accesses.ID.IDKey = electronicKeysService.GetElectronicKeyByExternalID (accesses.IDSystem, accesses.ID.IDKey.ToString ()).ID;
							electronicKey = electronicKeysService.GetElectronicKeyByID (accesses.IDSystem, accesses.ID.IDKey);
						}

						// With no key found, this key is dropped. Seeding is skipped, each of its
						// rows breaks out of the cell loop, and it is stored neither at the next
						// key change nor at the last row.
						if (electronicKey == null)
						{
							createAccesses = false;
							continue;
						}
						else
						{
							// Restores the flag after a previously dropped key, since only this
							// branch sets createAccesses.
							createAccesses = true;
						}
					}

					// Seeding comes before the file's entries are applied. Groups that contain
					// cylinders start as ON, and groups with CylinderQty 0 start as Disabled.
					// Only cylinders listed in the file are then overwritten.
					int howManyCylinderGroups = refCylinderGroups.Count;
					// The slot written is the group's AccessesIndex, not the loop position j.
					for (int j = 0; j < howManyCylinderGroups; j++)
					{
						var refCylinderGroup = refCylinderGroups[j];

						if (refCylinderGroup.CylinderQty > 0)
						{
							accesses.SetAccess(refCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.ON));
						}
						else
						{
							accesses.SetAccess(refCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Disabled));
						}
					}
				}

				// Applies one row. Position j of X is one cell, and its cylinder is found through
				// a file-wide cell number. A dropped electronic key skips the whole row.
				for (int j = 0, q = accessesImported.X.Length; j < q; j++)
				{
					// Tested inside the loop because the electronic-key branch below can clear the
					// flag partway through a row. The next pass then breaks.
					if (!createAccesses) break;

					int kBlock = accessesImported.XBlock;

					int kAID = 0;
					// Equals XBlock * 65536 + j + 1, so cells are numbered from 1 in blocks of
					// 65536. Example: XBlock 0, j 0 gives 1; XBlock 2, j 5 gives 2 * 65535 + 5 + 1
					// + 2 = 131078, which is 2 * 65536 + 6.
					kAID = accessesImported.XBlock * 65535 + j + 1 + accessesImported.XBlock;

					Cylinder cylinder = null;

					// Cells with no cylinder in the lookup are ignored and keep their seeded
					// value.
					if (AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.TryGetValue (kAID, out cylinder))
					{
						byte accessType = 0x00;
						// These defaults are replaced in every branch below, except that the side
						// stays None in the last one.
						CylinderSide cylinderSide = CylinderSide.None;

						// The byte carries a side band in its range and an access code as the
						// remainder. The bands are tested from the highest down, so each value
						// lands in one band. Example: 165 is below 190 but at least 160, so it
						// gives code 5 with BSide; 135 gives code 5 with ASide.
						if (accessesImported.X [j] >= 190)
						{
							accessType = (byte)(accessesImported.X[j] - 190);
							cylinderSide = CylinderSide.Both;
						}
						else if (accessesImported.X[j] >= 160)
						{
							accessType = ((byte)(accessesImported.X[j] - 160));
							cylinderSide = CylinderSide.BSide;
						}
						else if (accessesImported.X[j] >= 130)
						{
							accessType = ((byte)(accessesImported.X[j] - 130));
							cylinderSide = CylinderSide.ASide;
						}
						else
						{
							// The side stays None here. Only the electronic-key mapping uses the
							// side. For a DynamicKey, None selects the OFF_Minus/ON_Minus variants and any
							// side selects the OFF_OFF/ON_OFF variants.
							accessType = ((byte)(accessesImported.X[j] - 100));
						}

						// Each key type reaching this point matches exactly one of the three
						// branches below, so this empty value is always replaced.
						AccessTypes accessTypes = AccessTypes.GetEmpty();

						// The key-line and key-group tables ignore the side band. Only the
						// electronic-key mapping receives cylinderSide.
						if (thisAccessesKeyType == AccessesKeyType.KeyLine) accessTypes = GetAccessTypesCliqKeyLineOnCylinderType(cylinder, keyLine, accessType);
						if (thisAccessesKeyType == AccessesKeyType.KeyGroup) accessTypes = GetAccessTypesCliqKeyGroupOnCylinderType(cylinder, keyGroup, accessType);
						if (thisAccessesKeyType == AccessesKeyType.ElectronicKey)
						{
							if (electronicKey == null)
							{
								createAccesses = false;
								continue;
							}

							// electronicKey was found non-null when this key opened, so the device
							// type can be read from it.
							accessTypes = GetAccessTypesElectronicOnCylinderType(cylinder, electronicKey, accessType, cylinderSide);
						}

						// Overwrites the seeded slot for this cylinder's AccessesIndex. A later
						// row of the same key that hits the same cylinder overwrites it again.
						accesses.SetAccess(cylinder.AccessesIndex, accessTypes);
					}
				}

				//final guardado multisistema
				if (i == howManyCount - 1 && createAccesses)
				{
					SaveLastAccesses();
				}
			}

			// Runs once after all rows, with the IDs gathered at key changes and in
			// SaveLastAccesses. With no rows at all, the list is empty, so every mechanical
			// position whose PID maps to a key line gets a record.
			AddKeyLinesAccessesMatrixToAccessesListLOAL(keyLinesWithAccessesMatrix);

			// Writes the key still being built after the last record, then disables the cylinder
			// groups on it and records its key line.
			void SaveLastAccesses()
			{
				// Reads the current values of accesses, refCylinderGroups and
				// keyLinesWithAccessesMatrix from Save. Unlike the store at a key change,
				// CreateAccesses is called here without first checking for an existing record.
				ServiceLocator.Current.GetService<IAccessesTransceiver>().CreateAccesses(accesses);
				int howManyCylinderGroups = refCylinderGroups.Count;

				// Applies the same Disabled first side and None second side to every group slot as
				// the key-change store, again after the create call.
				for (int j = 0; j < howManyCylinderGroups; j++)
				{
					var refCylinderGroup = refCylinderGroups[j];

					accesses.SetAccess(refCylinderGroup.AccessesIndex, new AccessTypes(
						AccessType.Disabled, AccessType.None
					));
				}

				// Listing the key line here keeps the final pass from creating a second record for
				// the last key.
				if (accesses.ID.KeyType == AccessesKeyType.KeyLine)
				{
					keyLinesWithAccessesMatrix.Add(accesses.ID.IDKey);
				}
			}
		}

		/// <summary>
		/// Maps the file's element type code to a key type. Code 1 and every value other than 0, 2
		/// and 3 raise an exception that carries the code.
		/// </summary>
		private AccessesKeyType GetAccesKeyType(Int16 elementType)
		{
			switch (elementType)
			{
			case 0x00:
				return AccessesKeyType.KeyLine;

			case 0x02:
				return AccessesKeyType.KeyGroup;

			case 0x03:
				return AccessesKeyType.ElectronicKey;

			default:
				throw new AccessesImportingInvalidKeyTypeException(elementType);
			}
		}

		/// <summary>
		/// This maps a key line's access code to slot values for the cylinder type. Single-sided
		/// types fill one slot. Double types give the first and second side, in the order of the
		/// code name, for example OFFON gives OFF then ON on MM. Codes a type does not list
		/// give an empty result. The keyLine argument is not read.
		/// </summary>
		private AccessTypes GetAccessTypesCliqKeyLineOnCylinderType(Cylinder cylinder, KeyLine keyLine, byte accessTypeInByte)
		{
			// The byte is the remainder left after Save removed the side band. The cast does not
			// check the value, so a number with no enum member falls to a default branch.
			SGUFIAccessType sguAccessType = (SGUFIAccessType)accessTypeInByte;

			// The outer switch picks the slot layout from the cylinder type, and the inner switch
			// picks the code. Codes missing from an inner list, and cylinder types not listed,
			// return an empty AccessTypes.
			switch (cylinder.Type)
			{
			// M_ and _M share one branch and both return a single value, so for key lines the
			// position of the mechanical side does not change the result.
			case CylinderType.M_:
			case CylinderType._M:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.OFF:
						return AccessTypes.Get(AccessType.OFF);
					case SGUFIAccessType.ON:
						return AccessTypes.Get(AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On MM, ON maps to ON and OFF to OFF for each side, but OFFOFF gives an empty
			// result rather than OFF/OFF.
			case CylinderType.MM:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.OFFON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON);
					case SGUFIAccessType.ONOFF:
						return AccessTypes.Get(AccessType.ON, AccessType.OFF);
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON, AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Electronic single sides of a key line accept only OFF. ON gives an empty result on
			// both E_ and _E, and both give one slot.
			case CylinderType.E_:
			case CylinderType._E:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.OFF:
						return AccessTypes.Get(AccessType.OFF);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On EE, both ONON and OFFOFF give OFF on both sides, and mixed codes give an empty
			// result.
			case CylinderType.EE:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On ME the first side is mechanical and takes ON for ON. The second side always
			// gives OFF. OFFON is not listed and gives an empty result.
			case CylinderType.ME:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONOFF:
						return AccessTypes.Get(AccessType.ON, AccessType.OFF);
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON, AccessType.OFF);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On EM the second side is mechanical and takes ON for ON, while the first side
			// always gives OFF. ONOFF is not listed.
			case CylinderType.EM:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.OFFON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON);
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Covers any cylinder type not named above.
			default:
				return AccessTypes.GetEmpty();
			}
		}

		/// <summary>
		/// For key groups, mechanical sides accept only ON, which maps to ON. Electronic sides
		/// map ON and MINUS to ON_ON, and OFF and PLUS to OFF. The refKeyGroup argument is not
		/// read.
		/// </summary>
		private AccessTypes GetAccessTypesCliqKeyGroupOnCylinderType(Cylinder cylinder, KeyGroup refKeyGroup, byte accessTypeInByte)
		{
			// As for key lines, the byte is cast without a check and unlisted values fall to
			// default.
			SGUFIAccessType sguAccessType = (SGUFIAccessType)accessTypeInByte;

			switch (cylinder.Type)
			{
			// Only ON is accepted. OFF on a mechanical side gives an empty result here, while the
			// key-line table maps it to OFF.
			case CylinderType.M_:
			case CylinderType._M:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ON:
						return AccessTypes.Get(AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Only ONON is accepted. Mixed codes such as ONOFF, and OFFOFF, give an empty result.
			case CylinderType.MM:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON, AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Unlike _E below, E_ returns a single slot.
			case CylinderType.E_:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ON:
						return AccessTypes.Get(AccessType.ON_ON);
					case SGUFIAccessType.OFF:
						return AccessTypes.Get(AccessType.OFF);
					case SGUFIAccessType.PLUS:
						return AccessTypes.Get(AccessType.OFF);
					case SGUFIAccessType.MINUS:
						return AccessTypes.Get(AccessType.ON_ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Unlike E_, the result has two slots, with the first one Disabled and the electronic
			// value in the second. Example: MINUS gives Disabled, ON_ON.
			case CylinderType._E:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ON:
						return AccessTypes.Get(AccessType.Disabled, AccessType.ON_ON);
					case SGUFIAccessType.OFF:
						return AccessTypes.Get(AccessType.Disabled, AccessType.OFF);
					case SGUFIAccessType.PLUS:
						return AccessTypes.Get(AccessType.Disabled, AccessType.OFF);
					case SGUFIAccessType.MINUS:
						return AccessTypes.Get(AccessType.Disabled, AccessType.ON_ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On EE each side is decoded on its own. ON and MINUS give ON_ON, and OFF and PLUS
			// give OFF. For example, PLUSMINUS gives OFF, ON_ON.
			case CylinderType.EE:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
					case SGUFIAccessType.ONOFF:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
					case SGUFIAccessType.ONPLUS:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
					case SGUFIAccessType.ONMINUS:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
					case SGUFIAccessType.OFFON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.OFFPLUS:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.OFFMINUS:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
					case SGUFIAccessType.PLUSON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
					case SGUFIAccessType.PLUSOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.PLUSPLUS:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.PLUSMINUS:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
					case SGUFIAccessType.MINUSON:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
					case SGUFIAccessType.MINUSOFF:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
					case SGUFIAccessType.MINUSPLUS:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
					case SGUFIAccessType.MINUSMINUS:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// The first, mechanical side takes ON or OFF as given, and the second side follows the
			// electronic rule. Codes with PLUS or MINUS in the first half are not listed and give
			// an empty result. Example: ONPLUS gives ON, OFF.
			case CylinderType.ME:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON, AccessType.ON_ON);
					case SGUFIAccessType.ONOFF:
						return AccessTypes.Get(AccessType.ON, AccessType.OFF);
					case SGUFIAccessType.ONPLUS:
						return AccessTypes.Get(AccessType.ON, AccessType.OFF);
					case SGUFIAccessType.ONMINUS:
						return AccessTypes.Get(AccessType.ON, AccessType.ON_ON);
					case SGUFIAccessType.OFFON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.OFFPLUS:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.OFFMINUS:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// This mirrors ME. The second, mechanical side accepts only ON or OFF, so codes ending
			// in PLUS or MINUS give an empty result. Example: MINUSOFF gives ON_ON, OFF.
			case CylinderType.EM:
				{
					switch (sguAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.ON);
					case SGUFIAccessType.OFFON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON);
					case SGUFIAccessType.PLUSON:
						return AccessTypes.Get(AccessType.OFF, AccessType.ON);
					case SGUFIAccessType.MINUSON:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.ON);
					case SGUFIAccessType.ONOFF:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
					case SGUFIAccessType.OFFOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.PLUSOFF:
						return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
					case SGUFIAccessType.MINUSOFF:
						return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
					default:
						return AccessTypes.GetEmpty();
					}
				}

			// Covers any cylinder type not named above.
			default:
				return AccessTypes.GetEmpty();
			}
		}

		/// <summary>
		/// For electronic keys, mechanical sides accept only ON, which maps to ON, as for
		/// groups. Electronic sides depend on the device type. A non-dynamic key gets ON_ON for ON
		/// and MINUS and OFF for OFF and PLUS. A DynamicKey gets ON_Minus or OFF_Minus when
		/// the side is None, and ON_OFF or OFF_OFF when a side band is set. refElectronicKey must
		/// not be null.
		/// </summary>
		private AccessTypes GetAccessTypesElectronicOnCylinderType(Cylinder cylinder, ElectronicKey refElectronicKey, byte accessTypeInByte, CylinderSide cylinderSide)
		{
			bool isCliqSystemUsingTemporaryKeys = AdapterContext.ImportedData.SystemCLIQInfo.TempKeyLOALProgrammed;

			// As in the other tables, this cast is not checked and any unlisted value falls to
			// default.
			SGUFIAccessType sgufiAccessType = (SGUFIAccessType)accessTypeInByte;

			switch (cylinder.Type)
			{
			// Mechanical single sides ignore both the device type and the side band.
			case CylinderType.M_:
			case CylinderType._M:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ON:
						return AccessTypes.Get(AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// For single electronic cylinders, any side band (A, B or Both) selects the OFF_OFF
			// variants. Only None selects OFF_Minus.
			case CylinderType.E_:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ON:
						// Example: for a DynamicKey, ON decoded from the ASide, BSide or Both band
						// gives ON_OFF, while ON decoded from the band below 130 gives ON_Minus.
						// Other device types get ON_ON in every band.
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.ON_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.ON_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON);
						}
					// PLUS below is handled the same way as OFF, and MINUS the same way as ON.
					case SGUFIAccessType.OFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.OFF_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.OFF_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF);
						}
					case SGUFIAccessType.PLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.OFF_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.OFF_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF);
						}
					case SGUFIAccessType.MINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.ON_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.ON_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON);
						}
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Gives the same values as E_, placed in the second slot after a Disabled first slot.
			case CylinderType._E:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.ON_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.ON_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.Disabled, AccessType.ON_ON);
						}
					case SGUFIAccessType.OFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.OFF_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.OFF_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.Disabled, AccessType.OFF);
						}
					case SGUFIAccessType.PLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.OFF_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.OFF_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.Disabled, AccessType.OFF);
						}
					case SGUFIAccessType.MINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (cylinderSide == CylinderSide.None)
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.ON_Minus);
							}
							else
							{
								return AccessTypes.Get(AccessType.Disabled, AccessType.ON_OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.Disabled, AccessType.ON_ON);
						}
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Only ONON is accepted, and the result is the same for every device type and side
			// band.
			case CylinderType.MM:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONON:
						return AccessTypes.Get(AccessType.ON, AccessType.ON);
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On EE the side band applies per slot. ASide marks the first slot, BSide the second
			// and Both marks both, with OFF_OFF variants on marked slots. For example, a DynamicKey
			// with OFFON and ASide gives OFF_OFF, ON_Minus.
			case CylinderType.EE:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					case SGUFIAccessType.ONON:
						// Each half of the code is decoded on its own. An ON or MINUS half gives
						// an ON variant and an OFF or PLUS half gives an OFF variant, and the side
						// band picks the variant per slot.
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_OFF);
							default:
								// Reached only by a side value other than the four named ones, and
								// handled like None.
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							}
						}
						else
						{
							// Keys that are not DynamicKey ignore cylinderSide entirely on EE.
							return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
						}
					// OFFOFF, OFFPLUS, PLUSOFF and PLUSPLUS return the same pairs, because PLUS is
					// decoded like OFF on each side.
					case SGUFIAccessType.OFFOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					// ONOFF, ONPLUS, MINUSOFF and MINUSPLUS share these results. Example: with
					// BSide they give ON_Minus, OFF_OFF.
					case SGUFIAccessType.ONOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
						}
					// OFFON, OFFMINUS, PLUSON and PLUSMINUS share these results. Example: with
					// Both they give OFF_OFF, ON_OFF.
					case SGUFIAccessType.OFFON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
						}
					case SGUFIAccessType.OFFPLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.OFFMINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
						}
					case SGUFIAccessType.PLUSOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.PLUSON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
						}
					case SGUFIAccessType.ONPLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
						}
					case SGUFIAccessType.ONMINUS:
						// ONMINUS, MINUSON and MINUSMINUS repeat the ONON results, since MINUS is
						// decoded like ON.
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
						}
					case SGUFIAccessType.MINUSON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
						}
					case SGUFIAccessType.MINUSOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
						}
					case SGUFIAccessType.PLUSPLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.PLUSMINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
						}
					case SGUFIAccessType.MINUSPLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
						}
					case SGUFIAccessType.MINUSMINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
							}

						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
						}

					// Any other code, including values with no enum member, returns an empty
					// AccessTypes.
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On ME only the second, electronic slot varies. BSide or Both selects OFF_OFF there,
			// and ASide behaves like None.
			case CylinderType.ME:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					// The first slot comes from the first half of the code, as ON or OFF, for
					// every device type and side. Only the second slot depends on the key.
					case SGUFIAccessType.ONON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
							}
						}
						else
						{
							// Keys that are not DynamicKey get ON_ON or OFF in the electronic
							// slot, whatever the band.
							return AccessTypes.Get(AccessType.ON, AccessType.ON_ON);
						}
					case SGUFIAccessType.OFFOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.ONOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON, AccessType.OFF);
						}
					case SGUFIAccessType.OFFON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
						}
					case SGUFIAccessType.OFFPLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.OFFMINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
						}
					case SGUFIAccessType.ONPLUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_OFF);
							default:
								return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON, AccessType.OFF);
						}
					case SGUFIAccessType.ONMINUS:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_OFF);
							default:
								return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON, AccessType.ON_ON);
						}
					// Codes with PLUS or MINUS in the first half are not listed for ME and give an
					// empty result.
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// On EM only the first, electronic slot varies. ASide or Both selects OFF_OFF there, and
			// BSide behaves like None.
			case CylinderType.EM:
				{
					switch (sgufiAccessType)
					{
					case SGUFIAccessType.None:
						return AccessTypes.GetEmpty();
					// The second slot comes from the second half of the code, as ON or OFF, for
					// every device type and side. Only the first slot depends on the key.
					case SGUFIAccessType.ONON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
							}
						}
						else
						{
							// Keys that are not DynamicKey get ON_ON or OFF in the electronic
							// slot, whatever the band.
							return AccessTypes.Get(AccessType.ON_ON, AccessType.ON);
						}
					case SGUFIAccessType.OFFOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.OFFON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON);
						}
					case SGUFIAccessType.ONOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
						}
					case SGUFIAccessType.MINUSON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.ON);
						}
					case SGUFIAccessType.PLUSOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.OFF);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
						}
					case SGUFIAccessType.PLUSON:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.OFF_OFF, AccessType.ON);
							default:
								return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.OFF, AccessType.ON);
						}
					case SGUFIAccessType.MINUSOFF:
						if (refElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							switch (cylinderSide)
							{
							case CylinderSide.None:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
							case CylinderSide.ASide:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF);
							case CylinderSide.BSide:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
							case CylinderSide.Both:
								return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF);
							default:
								return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
							}
						}
						else
						{
							return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
						}
					// Codes ending in PLUS or MINUS are not listed for EM and give an empty
					// result.
					default:
						return AccessTypes.GetEmpty();
					}
				}
			// Covers any cylinder type not named above.
			default:
				return AccessTypes.GetEmpty();
			}
		}

		/// <summary>
		/// Gives each key line that appears in the mechanical positions, but got no record from the
		/// accesses rows, a record of its own. Positions whose PID IDKeyLines cannot map are
		/// skipped without an issue being reported.
		/// </summary>
		private void AddKeyLinesAccessesMatrixToAccessesListLOAL(List<Int32> keyLinesWithAccesessFile)
		{
			var cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
			var accessesTransceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
			// Read once; the loop walks the imported mechanical positions in list order.
			int howManyKeysLinesMechanicalPositions = AdapterContext.ImportedData.MechanicalPositions.Count;
			for (int i = 0; i < howManyKeysLinesMechanicalPositions; i++)
			{
				SGUFISectionMechanicalPositions_1_6 mechanicalPosition = AdapterContext.ImportedData.MechanicalPositions[i];

				int doorKeyLineID = 0;

				// Maps the position's PID to the system key line ID, which is the same kind of ID
				// stored in keyLinesWithAccesessFile.
				if (AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(mechanicalPosition.PID, out doorKeyLineID))
				{
					bool alreadyInMyKeyLineWithAccesess = false;

					int howManyKeyLinesWithAccessExisting = keyLinesWithAccesessFile.Count;

					// A linear search, so the cost grows with the number of positions times the
					// number of listed key lines.
					for (int j = 0; j < howManyKeyLinesWithAccessExisting; j++)
					{
						if (keyLinesWithAccesessFile[j] == doorKeyLineID)
						{
							alreadyInMyKeyLineWithAccesess = true;
							break;
						}
					}

					if (!alreadyInMyKeyLineWithAccesess)
					{
						// The new record carries only the system, key type and ID when it is
						// created. No cell values from the file exist for this key line.
						Accesses _accesses = new Accesses();
						_accesses.IDSystem = AdapterContext.IDSystem;
						_accesses.ID.KeyType = AccessesKeyType.KeyLine;
						_accesses.ID.IDKey = doorKeyLineID;

						accessesTransceiver.CreateAccesses(_accesses);

						// Groups are read from the service again for each new record and are not
						// sorted, unlike the list in Save. The same slots receive the same value
						// either way.
						var refCylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(AdapterContext.IDSystem);

						int howManyCylinderGroups = refCylinderGroups.Count;

						for (int j = 0; j < howManyCylinderGroups; j++)
						{
							var refCylinderGroup = refCylinderGroups[j];

							// Applies the same Disabled first side and None second side as in
							// Save, after the create call and on the same object.
							_accesses.SetAccess(refCylinderGroup.AccessesIndex, new AccessTypes(
								AccessType.Disabled, AccessType.None
							));
						}
					}
				}
			}
		}
	}
}
