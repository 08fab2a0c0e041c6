using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands.Updates;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Actions for the electronic key model.
    /// </summary>
    public partial class ElectronicKeyActions : ActionsBase, IElectronicKeyActions
    {
		/// <summary>
		/// Sets an electronic key in the database as borken. Updates the electronic key when connected electronic updatable.
		/// </summary>
		/// <param name="borkenKey">Borken key.</param>
		/// <param name="borkenElectronicKey">Borken electronic key.</param>
		/// <param name="forceKeyToBroken">If set to <c>true</c> force key to broken.</param>
		/// <param name="forceElectronicKeyToBroken">If set to <c>true</c> électronique key is force to be borken.</param>
		/// <param name="updateSchedule">If set to <c>true</c> electronic key schedule gets updated.</param>
		/// <param name="handoutKey">If set to <c>true</c> a new handout is created.</param>
		/// <param name="brokenNotesParameter">Broken notes parameter.</param>
		/// <param name="issueNewElectronicKey">If set to <c>true</c> issue new electronic key.</param>
		private void SetElectronicKeyAsBroken(ElectronicKey borkenKey, ElectronicKey borkenElectronicKey, bool forceKeyToBroken, bool forceElectronicKeyToBroken, bool updateSchedule, bool handoutKey, BrokenLostNotesParameter brokenNotesParameter, bool issueNewElectronicKey)
		{
			// Any exception inside the scope ends the transaction without Complete, so every
			// database change made here is rolled back, but values already written to the physical
			// key are not undone.
			try
			{
				// The status history entry, the key update, the handout and the job reassignment
				// all share this one transaction.
				using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
				{
					ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SetElectronicKeyAsBroken, LanguageManager[LLK.ACTIONS_ELECTRONICKEYACTIONS_SETELECTRONICKEYASBROKEN_TASK_SETTINGKEYASBROKEN], string.Empty);
					// A key that was handed out is handed in first, so the broken key no longer
					// counts as issued and ends Broken. The hand-in report parameter is added first,
					// with false, for the hand-in action to read. The hand-out is read before the
					// hand-in closes it, as a replacement handed out to the same holder takes its
					// hand-in date, and the key is read back after it, as it is saved whole below.
					if (borkenKey.Status == KeyStatus.HandedOut)
					{
						ParameterManager.AddParameter(new SetupHandInReportParameter(false));
						_ = borkenKey.HandOut;
						bool handedIn = ServiceLocator.Current.GetService<IHandInActions>().HandInElectronicKey(CreateHandInForChangeElectronicKey(borkenKey), false, true);
						borkenKey.AssignEntity(ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(borkenKey.IDSystem, borkenKey.ID));
					}
					// Set key as broken.
					IStatusChangedActions statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
					// The status change is recorded before the key's own Status is set, and both
					// are persisted together by the following update.
					statusChangedActions.AddStatusChange(borkenKey, DateTime.Now, KeyStatus.Broken, brokenNotesParameter.Notes);
					borkenKey.Status = KeyStatus.Broken;
					IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
					electronicKeysService.UpdateElectronicKey(borkenKey);
					bool dbUpdated = false;

					// Copy the authorizations of the borken electronic key to the new key
					if (borkenElectronicKey != null)
					{
						// The authorizations are copied whenever a replacement key is given, even
						// if nothing is written to the replacement key.
						CopyElectronicKeyAuthorizations(borkenKey, borkenElectronicKey);
					}

					// When a key can be updated, update to borken.
					if (borkenElectronicKey != null && issueNewElectronicKey && forceElectronicKeyToBroken)
					{
						ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SetElectronicKeyAsBroken, LanguageManager[LLK.ACTIONS_ELECTRONICKEYACTIONS_SETELECTRONICKEYASBROKEN_TASK_UPDATINGELECTRONICKEY], string.Empty);

						// Aquire key.
						IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
						// The system key must authenticate first; indirect authentication of the
						// key on the key port depends on it. A result other than Authenticated
						// aborts the whole operation.
						CLIQAPICKeyAuthenticationResult keyAuthentication = authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false);
						if (keyAuthentication != CLIQAPICKeyAuthenticationResult.Authenticated)
						{
							throw new Exception(LLK.ACTIONS_GENEROHANDOUTACTIONS_CREATEHANDOUT_COMMUNICATION_FAILED);
						}
						CLIQAPIIndirectAuthenticationResult indirectAuthentication = authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true);
						if (indirectAuthentication != CLIQAPIIndirectAuthenticationResult.Authenticated)
						{
							throw new Exception(LLK.ACTIONS_GENEROHANDOUTACTIONS_CREATEHANDOUT_COMMUNICATION_FAILED);
						}

						//check previous electronicKey for Firmware version
						IFirmwareActions firmwareActions = ServiceLocator.Current.GetService<IFirmwareActions>();
						// This runs before the list sizes and the schedule support are read
						// further down, which depend on the firmware version stored for this key.
						firmwareActions.UpdateFirmwareVersionIfNeeded(borkenElectronicKey);

						// Standardvalidity für den EZK.
						borkenElectronicKey.ValidityMode = borkenKey.ValidityMode;
						borkenElectronicKey.ValidityFrom = borkenKey.ValidityFrom;
						borkenElectronicKey.ValidityTo = borkenKey.ValidityTo;
						// The flag is set before writing to the key, so if the write throws, the
						// database update is skipped along with the rest of the transaction.
						dbUpdated = true;
						ICLIQAPI api = ServiceLocator.Current.GetService<ICLIQAPI>();
						api.Time.SetKeyValidity(CLIQAPIPDPort.Key, borkenElectronicKey.ValidityMode, borkenElectronicKey.ValidityFrom, borkenElectronicKey.ValidityTo);
					}

					//update Schedules on electronicKey
					if (borkenElectronicKey != null && issueNewElectronicKey && (updateSchedule || forceElectronicKeyToBroken))
					{
						// Authentication is repeated here because this block can run without the
						// validity block above, namely when only updateSchedule is set.
						bool changedSchedule = true;
						CLIQFirmwareUtils utils = new CLIQFirmwareUtils();

						// Aquire key.
						IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
						CLIQAPICKeyAuthenticationResult keyAuthentication = authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false);
						if (keyAuthentication != CLIQAPICKeyAuthenticationResult.Authenticated)
						{
							throw new Exception(LLK.ACTIONS_GENEROHANDOUTACTIONS_CREATEHANDOUT_COMMUNICATION_FAILED);
						}
						CLIQAPIIndirectAuthenticationResult indirectAuthentication = authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true);
						if (indirectAuthentication != CLIQAPIIndirectAuthenticationResult.Authenticated)
						{
							throw new Exception(LLK.ACTIONS_GENEROHANDOUTACTIONS_CREATEHANDOUT_COMMUNICATION_FAILED);
						}

						if (updateSchedule)
						{
							ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.SetElectronicKeyAsBroken, LanguageManager[LLK.ACTIONS_ELECTRONICKEYACTIONS_SETELECTRONICKEYASBROKEN_TASK_UPDATINGSCHEDULEELECTRONICKEY], string.Empty);
							// When the schedules cannot be cloned, the user is informed and the
							// schedule part is skipped, but the rest of the broken-key handling
							// still goes on.
							if (!utils.CanCloneSchedules(borkenKey, borkenElectronicKey))
							{
								MessageDialogManager.ShowInformation(LanguageManager[LLK.ACTIONS_ELECTRONICKEYACTIONS_SCHEDULEDIFFERENTNOTSETTOEZK]);
								changedSchedule = false;
							}

							if (changedSchedule)
							{
								borkenElectronicKey.UseSchedule = borkenKey.UseSchedule;
								borkenElectronicKey.ScheduleMode = borkenKey.ScheduleMode;
								// Only the Standard and Advanced modes can be cloned; any other
								// mode throws and rolls back the whole operation.
								switch (borkenKey.ScheduleMode)
								{
									case KeyScheduleMode.Standard:
										KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)borkenKey.ScheduleData;
										borkenElectronicKey.ScheduleData = keyStandardSchedule.CloneEntity();
										break;
									case KeyScheduleMode.Advanced:
										KeyAdvancedSchedule keyAdvancedSchedule = (KeyAdvancedSchedule)borkenKey.ScheduleData;
										borkenElectronicKey.ScheduleData = keyAdvancedSchedule.CloneEntity();
										break;
									default:
										throw new Exception(LLK.ACTIONS_ELECTRONICKEYACTIONS_CANNOTRETRIEVEFROMELECTRONICKEY);
								}
								dbUpdated = true;
							}
						}
						else
						{
							//when key as dynamic or gencomfort and has validity mode different than never, the key schedule is not neccessary, so we can just create a full access schedule
							if (borkenElectronicKey.DeviceType != KeyDeviceType.NormalKey && borkenKey.ValidityMode != KeyValidityMode.Never)
							{
								borkenElectronicKey.UseSchedule = false;
								borkenElectronicKey.ScheduleMode = KeyScheduleMode.Standard;

								KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();
								borkenElectronicKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
								dbUpdated = true;
							}
							else
							{
								changedSchedule = false;
							}
						}

						ICLIQAPI api = ServiceLocator.Current.GetService<ICLIQAPI>();
						// The sizes are read from the key itself, so the maximum slot count used
						// below reflects the firmware that is actually on the key.
						CLIQAPIReadKeyListSizes keyListSizes = api.Information.ReadKeyListSizes(CLIQAPIPDPort.Key);
						if (keyListSizes == null)
						{
							throw new Exception(LLK.ACTIONS_ELECTRONICKEYACTIONS_SETELECTRONICKEYASBROKEN_COMMUNICATION_FAILED);
						}
						if (borkenElectronicKey.LOALMaxSize != keyListSizes.LOALMaxSize || borkenElectronicKey.ScheduleMaxSize != keyListSizes.ScheduleMaxSize || borkenElectronicKey.LOTMaxSize != keyListSizes.LOTMaxSize)
						{
							//the electronicKey has different limit for loal, schedule and lot  because its firmware has been updated. update the read values to the database
							borkenElectronicKey.LOALMaxSize = keyListSizes.LOALMaxSize;
							borkenElectronicKey.ScheduleMaxSize = keyListSizes.ScheduleMaxSize;
							borkenElectronicKey.LOTMaxSize = keyListSizes.LOTMaxSize;
						}

						int writtenSchedules = 0;
						KeyAdvancedSchedule advancedSchedule = null;
						KeyStandardSchedule standardSchedule = null;
						if (changedSchedule)
						{
							// Because standard and advanced schedules are handled differently
							// we need to check which schedule mode the electronic key has.
							if (borkenElectronicKey.ScheduleMode == KeyScheduleMode.Advanced)
							{
								advancedSchedule = (KeyAdvancedSchedule)borkenElectronicKey.ScheduleData;
							}
							if (borkenElectronicKey.ScheduleMode == KeyScheduleMode.Standard)
							{
								// A standard schedule is converted into advanced slots when the
								// key's ASIC and firmware support them, so such keys always
								// receive slot writes.
								bool supportsAdvancedSchedule = utils.SupportsAdvancedSchedule(borkenElectronicKey.ASICVersion, borkenElectronicKey.FirmwareVersion);
								KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)borkenElectronicKey.ScheduleData;
								if (supportsAdvancedSchedule)
								{
									advancedSchedule = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(keyStandardSchedule);
								}
								else
								{
									standardSchedule = keyStandardSchedule;
								}
							}

							// The standard schedules can be finally created.
							if (advancedSchedule != null)
							{
								// Slots on the key are numbered from 1. For example, 3 slots are
								// written to slots 1, 2 and 3.
								writtenSchedules = advancedSchedule.Slots.Count;
								for (int slot = 0; slot < writtenSchedules; slot++)
								{
									api.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, advancedSchedule.Slots[slot], (byte)(slot + 1));
								}
							}
							else
							{
								api.Time.SetKeyStandardSchedule(CLIQAPIPDPort.Key, standardSchedule);
							}
						}

						// Create dummy schedules up to max-Size if needed
						if (changedSchedule && advancedSchedule != null)
						{
							int keyScheduleMaxSlot = keyListSizes.ScheduleMaxSize;
							if (keyScheduleMaxSlot != borkenElectronicKey.ScheduleMaxSize)
							{
								borkenElectronicKey.ScheduleMaxSize = keyScheduleMaxSlot;
							}
							// The remaining slots are filled with null slots so that no old
							// entries stay active. For example, with 3 written slots and a maximum
							// of 10, slots 4 to 10 are cleared.
							for (int slot = writtenSchedules; slot < keyScheduleMaxSlot; slot++)
							{
								KeyAdvancedScheduleSlot nullSlot = new KeyScheduleUtils().CreateNullKeyAdvancedScheduleSlot();
								api.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, nullSlot, (byte)(slot + 1));
							}
						}
					}

					// Create handout.
					if (handoutKey)
					{
						HandOut handOut = new HandOut();
						handOut.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
						handOut.CreationDateTime = DateTime.Now;
						handOut.KeyType = HandOutKeyType.ElectronicKey;
						// The handout dereferences borkenElectronicKey and borkenKey.HandOut
						// without a null check, so handoutKey requires both to be present.
						handOut.IDKey = borkenElectronicKey.ID;
						handOut.PersonType = borkenKey.HandOut.PersonType;
						handOut.IDPerson = borkenKey.HandOut.IDPerson;
						handOut.HandOutDateTime = DateTime.Now;
						handOut.HandInDateTime = borkenKey.HandOut.HandInDateTime;
						handOut.HandOutText = borkenKey.HandOut.HandOutText;
						IHandOutActions handOutActions = ServiceLocator.Current.GetService<IHandOutActions>();
						// The handout is sent with the schedule and validity as they now stand on
						// the replacement key, after the changes made above.
						bool sent = handOutActions.HandOutElectronicKey(handOut, borkenElectronicKey.ScheduleMode, borkenElectronicKey.ScheduleData, borkenElectronicKey.ValidityMode, borkenElectronicKey.ValidityFrom, borkenElectronicKey.ValidityTo, issueNewElectronicKey, silence: false);
					}

					if (borkenElectronicKey != null)
					{
						if (borkenElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
						{
							if (issueNewElectronicKey)
							{
								// Dynamic keys: when a replacement is issued, the authorizations
								// are transitioned to the new key. Otherwise only the key
								// information is copied.
								CopyDynamicKeyAuthorizations(borkenKey, borkenElectronicKey, ViewProgressTaskIDs.SetElectronicKeyAsBroken);
							}
							else
							{
								CopyDynamicKeyInformation(borkenKey, borkenElectronicKey);
							}
						}
					}

					// Update electronic key.
					if (dbUpdated)
					{
						// The replacement key is saved only if some of its fields changed. The
						// broken key was already saved earlier.
						electronicKeysService.UpdateElectronicKey(borkenElectronicKey);
					}

					scope.Complete();
				}

				return;
			}
			catch (Exception ex)
			{
                // The error dialog is shown before the progress exception is raised. The progress
                // view is closed both here and again in finally.
                MessageDialogManager.ShowError(LanguageManager[LLK.ACTIONS_ELECTRONICKEYACTIONS_NOTBROKEN]);
                ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.SetElectronicKeyAsBroken, ex);
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SetElectronicKeyAsBroken);
				return;
			}
			finally
			{
				ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.SetElectronicKeyAsBroken);
			}
		}
	}
}
