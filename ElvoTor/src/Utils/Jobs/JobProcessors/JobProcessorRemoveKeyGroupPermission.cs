/*
 * Handles a job that removes a key group's permission on one cylinder side. It rewrites the stored
 * access entry at the cylinder's index for the group and for each of the group's electronic keys,
 * raising an access-change event for every entry it saves. When the job has more than one key
 * task, it reads a size block back through the port and compares it with counts recomputed from
 * the lockchart by GetTemporaryGroupMaxSize and GetElectronicKeyMaxSize. A mismatch plans a
 * reprogramming job and returns false. A match stores the block's sizes on the cylinder side.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;

using Telerik.Windows.Controls;

#endregion //Using directives

namespace ElvoTor.Utils.Jobs.JobProcessors
{
	/// <summary>
	/// Has no state of its own. Every service is resolved from ServiceLocator inside the calls, so
	/// results depend on whatever is registered at that moment.
	/// </summary>
	public class JobProcessorRemoveKeyGroupPermission : JobProcessorBase
	{
		#region Constructors

		public JobProcessorRemoveKeyGroupPermission(
		)
		{
		}

		#endregion //Constructors

		#region Methods

		/// <summary>
		/// Returns false only when the recount disagrees with the block read back and a
		/// reprogramming job has been created. Every other completed path returns true. Any
		/// exception is logged and then thrown again, after earlier access updates may already have
		/// been saved.
		/// </summary>
		public bool ProcessJob(
			Job job,
			int numTotalJobs,
			CLIQAPIPDPort cLIQAPIPDPort
		)
		{
			try
			{
				ICKeyTasksService cKeyTasksService =
					(ServiceLocator.Current.GetService
						<ICKeyTasksService>()
					);

				ICylindersService cylindersService =
					(ServiceLocator.Current.GetService
						<ICylindersService>()
					);

				ICLIQAPI cliqApiService =
					(ServiceLocator.Current.GetService
						<ICLIQAPI>()
					);

				// The task list is read before any access changes and is only used by the Sizes
				// section, to find the last task's mark.
				List<CKeyTask> cKeyTasks = cKeyTasksService.GetCKeyTasksByJob(job);

				Cylinder cylinder = job.Cylinder;
				LockchartAccessSide lockchartAccessSide = job.CylinderSide;

				KeyGroup keyGroup = job.KeyGroup;

				// One Accesses record holds the group's entries for every cylinder, and
				// AccessesIndex selects this cylinder's slot in it.
				Accesses accesses =
							AccessesService.GetAccessesByID(
								job.IDSystem,
								AccessesKeyType.KeyGroup,
								keyGroup.ID
							);

				AccessTypes accessesTypes =
					accesses.GetAccess(cylinder.AccessesIndex);

				// Turns the pending Minus part on the chosen side into OFF. For example, side A
				// holding ON_Minus becomes ON_OFF. A value with no such mapping throws here,
				// before anything is saved.
				AccessTypes accessTypesUpdated =
					SetOpenKeyGroupPermissionOnTemporaryGroup(
						accessesTypes,
						lockchartAccessSide
					);

				accesses.SetAccess(
					cylinder.AccessesIndex,
					accessTypesUpdated
				);

				// The group's record is saved first, and the RemoveAccessProgrammed event is
				// raised after it.
				AccessesService.UpdateAccesses(accesses);

				EventActions
					.GenerateCylinderAccessChangeEvent(
				 		job.Cylinder,
						job.CylinderSide,
						DateTime.Now,
						ProgramContext
							.Current
							.Authentication
							.AuthenticatedCKey,
						EventAccessChangedElementType.KeyGroup,
						job.KeyGroup.ID,
						EventAccessChangeType
							.RemoveAccessProgrammed
					);

				// Each key of the group gets the same Minus-to-OFF rewrite, but through the
				// variant that leaves unmapped values unchanged instead of throwing.
				ObservableCollection<ElectronicKey> electronicKeys =
					(
						ServiceLocator
							.Current
							.GetService
							<IElectronicKeysService>()
					).GetElectronicKeysByKeyGroup(
						keyGroup
					);

				for (int i = 0; i < electronicKeys.Count; i++)
				{
					ElectronicKey electronicKey = electronicKeys[i];

					accesses =
						AccessesService.GetAccessesByID(
							job.IDSystem,
							AccessesKeyType.ElectronicKey,
							electronicKey.ID
						);

					accessesTypes =
						accesses.GetAccess(cylinder.AccessesIndex);

					accessTypesUpdated =
						SetOpenElectronicKeyPermissionOnTemporaryGroup(
							accessesTypes,
							lockchartAccessSide
						);

					// Keys whose entry did not change are neither saved nor reported, so only keys
					// that actually held a Minus form produce a SettingAccessProgrammed event.
					if (!accessTypesUpdated.Equals(accessesTypes))
					{
						accesses.SetAccess(
							cylinder.AccessesIndex,
							accessTypesUpdated
						);

						AccessesService.UpdateAccesses(accesses);

						EventActions
							.GenerateCylinderAccessChangeEvent(
								job.Cylinder,
								job.CylinderSide,
								DateTime.Now,
								ProgramContext
									.Current
									.Authentication
									.AuthenticatedCKey,
								EventAccessChangedElementType.ElectronicKey,
								electronicKey.ID,
								EventAccessChangeType
									.SettingAccessProgrammed
							);
					}
				}

				#region Sizes

				// With zero or one key task the size check is skipped entirely and the method
				// returns true. Otherwise only the last task's data block is read.
				if (cKeyTasks.Count > 1)
				{
					CLIQAPIReadTaskFromCKeyResultInformation cliqApiReadTaskFromCKeyResultInformation =
						cliqApiService.CKeyTasks
							.ReadCKeyTaskDataBlock(
								cLIQAPIPDPort,
								(short)cKeyTasks[cKeyTasks.Count - 1].TaskMark,
								// Data
								1
							);

					// A null or empty block skips the comparison and the method still returns
					// true.
					if
					(
						cliqApiReadTaskFromCKeyResultInformation.Data != null &&
						cliqApiReadTaskFromCKeyResultInformation.Data.Length != 0
					)
					{
						// Fields not set below keep whatever defaults CylinderListSizes gives
						// them.
						CylinderListSizes cylinderListSizes =
							new CylinderListSizes();

						// A 24-byte block carries SysLogMaxSize at offset 10 and the current sizes
						// at 12 to 18; offsets 8 and 20 are not read. Any length other than 24 or
						// 20 leaves every size at its default.
						if (cliqApiReadTaskFromCKeyResultInformation.Data.Length == 24)
						{
							cylinderListSizes.LOAKMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									0
								);

							cylinderListSizes.LOUKMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									2
								);

							cylinderListSizes.NATMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									4
								);

							cylinderListSizes.FATMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									6
								);

							cylinderListSizes.SysLogMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									10
								);

							cylinderListSizes.LOAKCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									12
								);

							cylinderListSizes.LOUKCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									14
								);

							cylinderListSizes.NATCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									16
								);

							cylinderListSizes.FATCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									18
								);
						}
						else if (cliqApiReadTaskFromCKeyResultInformation.Data.Length == 20)
						{
							cylinderListSizes.LOAKMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									0
								);

							cylinderListSizes.LOUKMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									2
								);

							cylinderListSizes.NATMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									4
								);

							cylinderListSizes.FATMaxSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									6
								);

							// The 20-byte layout has no SysLogMaxSize, so it is set to 0. Its
							// current sizes sit two bytes earlier than in the 24-byte layout, at
							// offsets 10 to 16.
							cylinderListSizes.SysLogMaxSize =
								0;

							cylinderListSizes.LOAKCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									10
								);

							cylinderListSizes.LOUKCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									12
								);

							cylinderListSizes.NATCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									14
								);

							cylinderListSizes.FATCurrentSize =
								GetWordFromData(
									cliqApiReadTaskFromCKeyResultInformation.Data,
									16
								);
						}

						// Jobs are taken from the cylinder's own system, and filtered by reference
						// equality on the cylinder and by side.
						List<Job> cylinderJobs = new List<Job>(
									(ServiceLocator.Current.GetService
										<ICylinderJobsService>()
									)
									.GetCylinderJobsBySystem(cylinder.IDSystem));

						List<Job> programCylinderJobs =
							cylinderJobs.FindAll(
								delegate(Job j)
								{
									return
										(
											j.Cylinder == cylinder &&
											j.Reason == JobReason.Reprogramming &&
											j.CylinderSide == lockchartAccessSide
										);
								}
							);

						// An existing reprogramming job for this cylinder side ends processing
						// with true, before any comparison or storing of sizes.
						if (programCylinderJobs.Count > 0)
						{
							return true;
						}

						// The recount runs only when the jobs listed for this cylinder side, plus
						// one, equal numTotalJobs. For example, two listed jobs and numTotalJobs
						// of 3 run it; any other total skips it and returns true without storing
						// sizes.
						if (
							(
								new List<Job>(
									(ServiceLocator.Current.GetService
										<ICylinderJobsService>()
									)
									.GetCylinderJobsBySystem(job.IDSystem))
							)
							.FindAll(
								delegate(Job j)
								{
									return j.Cylinder == job.Cylinder;
								}
							)
							.FindAll(
								delegate(Job j)
								{
									return j.CylinderSide == job.CylinderSide;
								}
							)
							.Count + 1 == numTotalJobs
						)
						{
							// LOUK counting starts at 0. LOAK counting starts from the number of
							// transceiver groups whose FCode is Level3CKey.
							int LOUKCurrentSize = 0;

							ObservableCollection<KeyLine> keyLines =
								(ServiceLocator.Current.GetService
								<IKeyLinesService>()
							).GetKeyLinesBySystem(job.IDSystem);

							int keyLinesCount = keyLines.Count;

							int temporaryGroupsCount =
								(
									ServiceLocator.Current.GetService
										<ICLIQAPITransceiver>()
								).GetGroupsBySystem(job.IDSystem).FindAll(
									delegate(
										CLIQAPIGroupInformation c
									)
									{
										return (c.FCode
											== CLIQAPIFCode.Level3CKey);
									}
								).Count;

							int LOAKCurrentSize = temporaryGroupsCount;

							for (int i = 0; i < keyLinesCount; i++)
							{
								KeyLine keyLine = keyLines[i];

								// Manually created key lines are skipped, and so are lines whose
								// entry at this cylinder's index is empty.
								if
								(
									keyLine.CreationMode !=
										KeyCreationMode.Manually
								)
								{
									accesses =
										AccessesService.GetAccessesByID(
											keyLine.IDSystem,
											AccessesKeyType.KeyLine,
											keyLine.ID
										);

									accessesTypes =
										accesses.GetAccess(
											job.Cylinder.AccessesIndex
										);

									if (!accessesTypes.IsEmpty())
									{
										// Side A passes the A group and UID values, and side B the
										// B ones. Code 1 accumulates into the LOAK total and code
										// 2 into the LOUK total, each call adding to the running
										// value passed in.
										if (job.CylinderSide ==
											LockchartAccessSide.A)
										{
											LOAKCurrentSize =
											GetTemporaryGroupMaxSize(
												job.Cylinder,
												job.Cylinder.CLIQGroupA,
												job.Cylinder.CLIQUIDA,
												job.CylinderSide,
												keyLine,
												1,
												LOAKCurrentSize
											);

											LOUKCurrentSize =
											GetTemporaryGroupMaxSize(
												job.Cylinder,
												job.Cylinder.CLIQGroupA,
												job.Cylinder.CLIQUIDA,
												job.CylinderSide,
												keyLine,
												2,
												LOUKCurrentSize
											);
										}

										if (job.CylinderSide ==
											LockchartAccessSide.B)
										{
											LOAKCurrentSize =
											GetTemporaryGroupMaxSize(
												job.Cylinder,
												job.Cylinder.CLIQGroupB,
												job.Cylinder.CLIQUIDB,
												job.CylinderSide,
												keyLine,
												1,
												LOAKCurrentSize);

											LOUKCurrentSize =
											GetTemporaryGroupMaxSize(
												job.Cylinder,
												job.Cylinder.CLIQGroupB,
												job.Cylinder.CLIQUIDB,
												job.CylinderSide,
												keyLine,
												2,
												LOUKCurrentSize
											);
										}
									}
								}
							}

							// A difference in either current size, but not in the max sizes,
							// triggers reprogramming.
							if (
									(cylinderListSizes.LOUKCurrentSize != LOUKCurrentSize) ||
									(cylinderListSizes.LOAKCurrentSize != LOAKCurrentSize)
								)
							{
								// The system's cylinder jobs are reset before the new
								// reprogramming job is created, so the new job is not cleared by
								// the reset.
								IJobActions jobActions =
									(ServiceLocator.Current.GetService
										<IJobActions>()
									);

								(ServiceLocator.Current.GetService
									<ICylinderJobsService>()
								)
								.Reset(cylinder.IDSystem);

								jobActions.CreateCylinderJob(
									cylinder,
									JobType.Reprogram,
									JobReason.Reprogramming,
									0,
									lockchartAccessSide
								);

								// The cylinder is marked as planned and saved, so its stored
								// status matches the newly created job.
								cylinder.JobElementStatus =
									JobElementStatus.CylinderPlanned;

								(ServiceLocator.Current.GetService
									<ICylindersService>()
								)
								.UpdateCylinder(
									cylinder
								);

								// After the information dialog returns, the job notifications are
								// refreshed and the computed and read sizes are logged side by
								// side.
								MessageDialogManager.ShowInformation(
									LanguageManager[Strings._86DD0EF3FD43]
								);

								(ServiceLocator.Current.GetService
									<IMessageManager>()
								).Process<
									RefreshJobNotificationsMessage
								>
								(
									new RefreshJobNotificationsMessage()
								);

								LogManager.LogTechnical(
									Strings._7A8B55C577F7);

								LogManager.LogTechnical(Strings._D444B5202558 +
									LOUKCurrentSize.ToString() +
									Strings._108BFFCB6452 +
									cylinderListSizes.LOUKCurrentSize.ToString() +
									Strings._6C26CD112833 +
									LOAKCurrentSize.ToString() +
									Strings._108BFFCB6452 +
									cylinderListSizes.LOAKCurrentSize.ToString()
								);

								LogManager.LogTechnical(Strings._65E6AC3725E8);

								// False tells the caller the sizes disagreed and a reprogramming
								// job now exists for this side.
								return false;
							}
							else
							{
								// On a match, the sizes read from the block are stored on the side
								// the job targets and the cylinder is saved.
								if (job.CylinderSide == LockchartAccessSide.A)
								{
									cylinder.ListSizesA = cylinderListSizes;
									
									cylindersService.UpdateCylinder(cylinder);
								}

								if (job.CylinderSide == LockchartAccessSide.B)
								{
									cylinder.ListSizesB = cylinderListSizes;

									cylindersService.UpdateCylinder(cylinder);
								}
							}
						}
					}
				}
				#endregion //Sizes

				// Reached when the size check is skipped, the block is empty, or the sizes were
				// stored.
				return true;
			}
			catch (Exception ex)
			{
				// Logged here, so callers that catch the exception see it already recorded.
				LogManager.LogException(ex);

				throw ex;
			}
		}

		private bool AreSizesEmpty(CylinderListSizes cylinderListSizes)
		{
			if (
					cylinderListSizes.LOAKMaxSize == 0 ||
					cylinderListSizes.LOUKMaxSize == 0 ||
					cylinderListSizes.NATMaxSize == 0
				)
			{
				return true;
			}

			return false;
		}

		private AccessTypes SetOpenKeyGroupPermissionOnTemporaryGroup(
							AccessTypes currentAccessTypes,
							LockchartAccessSide lockchartAccessSide
					)
		{
			// Side A is read unless the job targets side B. AccessTypes.Get then writes the new
			// value back on that same side only.
			AccessType cylinderIndexAccessType = currentAccessTypes.A;

			if (lockchartAccessSide == LockchartAccessSide.B)
			{
				cylinderIndexAccessType = currentAccessTypes.B;
			}

			switch (cylinderIndexAccessType)
			{
				// Each Minus on the side becomes OFF, and plain OFF stays OFF. Any other value,
				// for example ON or Plus, reaches the default and throws, which aborts ProcessJob
				// before the group record is saved.
				case AccessType.Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.OFF
							);
					}
				case AccessType.ON_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.ON_OFF
							);
					}
				case AccessType.OFF_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.OFF_OFF
							);
					}
				case AccessType.Minus_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.Minus_OFF
							);
					}
				case AccessType.Plus_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.Plus_OFF
							);
					}
				case AccessType.OFF:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.OFF
							);
					}
				default:
					{
						throw new Exception("Error getting accesstype value");
					}
			}
		}

		/// <summary>
		/// Uses the same mapping as the group variant, but every other value, OFF included, is
		/// returned unchanged. This is what lets the caller's Equals check skip keys without a
		/// pending Minus.
		/// </summary>
		private AccessTypes SetOpenElectronicKeyPermissionOnTemporaryGroup(
							AccessTypes currentAccessTypes,
							LockchartAccessSide lockchartAccessSide
					)
		{
			AccessType cylinderIndexAccessType = currentAccessTypes.A;

			if (lockchartAccessSide == LockchartAccessSide.B)
			{
				cylinderIndexAccessType = currentAccessTypes.B;
			}

			switch (cylinderIndexAccessType)
			{
				case AccessType.Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.OFF
							);
					}
				case AccessType.ON_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.ON_OFF
							);
					}
				case AccessType.OFF_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.OFF_OFF
							);
					}
				case AccessType.Minus_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.Minus_OFF
							);
					}
				case AccessType.Plus_Minus:
					{
						return
							AccessTypes.Get(
								currentAccessTypes,
								lockchartAccessSide,
								AccessType.Plus_OFF
							);
					}
				default:
					{
						return currentAccessTypes;
					}
			}
		}

		/// <summary>
		/// Walks the key groups of one key line that have a CLIQGroup above 0. A group has side
		/// access when its entry on this cylinder side is ON or Plus. With code 1, each such group
		/// adds one, and then the group's keys are counted onto the same running total. For
		/// example, a total of 3 and one granting group with no qualifying keys returns 4.
		/// </summary>
		private int GetTemporaryGroupMaxSize(
					Cylinder cylinder,
					int groupCode1,
					int groupCode2,
					LockchartAccessSide lockchartAccessSide,
					KeyLine keyLine,
					int fcode,
					int currentSize
		)
		{
			ObservableCollection<KeyGroup> keyGroups =
							(ServiceLocator.Current.GetService<IKeyGroupsService>())
							.GetKeyGroupsByKeyLine(keyLine);

			int keyGroupsCount = keyGroups.Count;

			for (int j = 0; j < keyGroupsCount; j++)
			{
				KeyGroup keyGroup = keyGroups[j];

				if (keyGroup.CLIQGroup > 0)
				{
					AccessType cylinderIndexAccessType =
						(AccessesService.GetAccessesByID(
							keyGroup.IDSystem,
							AccessesKeyType.KeyGroup,
							keyGroup.ID
						)
						.GetAccess(
							cylinder.AccessesIndex,
							lockchartAccessSide
						));

					bool hasSideAccess = cylinderIndexAccessType ==
							AccessType.ON ||
							cylinderIndexAccessType ==
							AccessType.Plus;

					if (hasSideAccess)
					{
						if (fcode == 1)
						{
							currentSize++;
						}
					}

					// The total is passed in and returned, so counts accumulate across groups, key
					// lines and both calls per side.
					currentSize = GetElectronicKeyMaxSize(
						cylinder,
						groupCode1,
						groupCode2,
						lockchartAccessSide,
						keyGroup,
						hasSideAccess,
						fcode,
						currentSize
					);
				}
			}

			return currentSize;
		}

		/// <summary>
		/// Counts only functional keys with CLIQGroup and CLIQUID above 0. With code 1, a key
		/// granting access whose group lacks side access adds one. With code 2, a key not granting
		/// access whose group has side access adds one. For example, a group holding ON and a key
		/// holding OFF_OFF add one to the code 2 total.
		/// </summary>
		private int GetElectronicKeyMaxSize(
					Cylinder cylinder,
					int groupCode1,
					int groupCode2,
					LockchartAccessSide lockchartAccessSide,
					KeyGroup keyGroup,
					bool hasSideAccess,
					int fcode,
					int currentSize
		)
		{
			ObservableCollection<ElectronicKey> electronicKeys =
							(ServiceLocator.Current.GetService<IElectronicKeysService>())
							.GetElectronicKeysByKeyGroup(keyGroup);

			int electronicKeysCount = electronicKeys.Count;

			for (int k = 0; k < electronicKeysCount; k++)
			{
				ElectronicKey electronicKey = electronicKeys[k];

				if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
				{
					if (electronicKey.CLIQGroup > 0)
					{
						if (electronicKey.CLIQUID > 0)
						{
							AccessType electronicKeyAccessType =
								AccessesService.GetAccessesByID(
									electronicKey.IDSystem,
									AccessesKeyType.ElectronicKey,
									electronicKey.ID
								)
								.GetAccess(
									cylinder.AccessesIndex,
									lockchartAccessSide
								);

							// Values not listed in either case group are skipped without counting.
							switch (electronicKeyAccessType)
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
									{
										if (!hasSideAccess)
										{
											if (fcode == 1)
											{
												currentSize++;
											}
										}

										break;
									}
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
									{
										if (hasSideAccess)
										{
											if (fcode == 2)
											{
												currentSize++;
											}
										}

										break;
									}
								default:
									{
										continue;
									}
							}
						}
					}
				}
			}

			return currentSize;
		}

		/// <summary>
		/// Reads two bytes as a little-endian unsigned word. For example, bytes 0x34 then 0x12 at
		/// the index give 0x1234, which is 4660. The index and the index plus one must both lie
		/// inside the array.
		/// </summary>
		public UInt16 GetWordFromData(
					byte[] data,
					int firstByteIndex0B
		)
		{
			return Convert.ToUInt16(
						(data[(firstByteIndex0B) + 1] << 8) +
						 data[firstByteIndex0B]
						);
		}

		#endregion
	}
}
