/*
 * Turns the mechanical-key records of an imported SGUFI data set into MechanicalKey entities for
 * the system in AdapterContext. Save creates one key per record unconditionally, while Update
 * matches each record by its PID against keys already stored for the system and either creates it
 * or merges it into the stored key. Both walk AdapterContext.ImportedData.MechanicalKeys in order,
 * report progress and honour cancellation per record, take new IDs from shared counters, resolve
 * the key line through the imported ID lookups, and raise a creation event and a business log
 * entry per key. Each method ends by calling Reset on the mechanical keys service for the system.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CustomExceptions.MechanicalKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalKeys;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Relies on the base class for AdapterContext, LanguageManager, LogManager and the GetString
    /// and IsEmptyField helpers, so every record is read from and counted into the shared adapter
    /// context.
    /// </summary>
    public class SGUFIELSMechanicalKeysAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSMechanicalKeysAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Creates a fresh key for every imported record without looking for an existing one, so
        /// calling it twice on the same system would store each PID twice.
        /// </summary>
        public void Save()
        {
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            // The progress bar runs from 0 to the record count, and each step reports i + 1, so
            // the bar shows 3 of 3 once the third record is started.
            int total = AdapterContext.ImportedData.MechanicalKeys.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, total, 0);
            for (int i = 0; i < total; i++)
            {
                // The cancellation check comes before any work on the record, so a cancel never
                // leaves a half-built key for the current index.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, total, i + 1);

                SGUFISectionMechanicalKeys_1_5 importMechanicalKey = AdapterContext.ImportedData.MechanicalKeys[i];

                MechanicalKey mechanicalKey = new MechanicalKey();
                mechanicalKey.IDSystem = AdapterContext.IDSystem;

                // A PID of zero or less is rejected because it becomes the external ID that Update
                // later matches on; the exception is logged and then thrown, ending the loop so
                // later records are not processed.
                if (importMechanicalKey.PID <= 0)
                {
                    LogManager.LogException(new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PID.ToString(), LanguageManager[2067] + " " + LanguageManager[2040] + " >= 1", importMechanicalKey.PID.ToString()));
                    throw new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PID.ToString(), LanguageManager[2067] + " " + LanguageManager[2040] + " >= 1", importMechanicalKey.PID.ToString());
                }

                // Post-increment: with MaxIDMechanicalKey at 10 the key gets ID 11 and the lookup
                // is left at 11, so the next key gets 12 and the stored maximum always equals the
                // last ID handed out.
                mechanicalKey.ID = 1 + AdapterContext.ImportedData.Lookups.IDs.MaxIDMechanicalKey++;
                mechanicalKey.IDExternal = importMechanicalKey.PID.ToString();

                int idKeyLine = 0;
                // PIDMechPos must already be mapped to a key line in the lookups, which requires
                // key lines to be imported before mechanical keys; an unmapped position is logged
                // and thrown like an invalid PID.
                if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(importMechanicalKey.PIDMechPos, out idKeyLine))
                {
                    LogManager.LogException(new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PIDMechPos.ToString(), LanguageManager[2067] + " " + LanguageManager[2060] + " **need translation** (PIDMechPos)", importMechanicalKey.PIDMechPos.ToString()));
                    throw new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PIDMechPos.ToString(), LanguageManager[2067] + " " + LanguageManager[2060] + " **need translation** (PIDMechPos)", importMechanicalKey.PIDMechPos.ToString());
                }
                else
                {
                    mechanicalKey.IDKeyLine = idKeyLine;
                }

                // Name, marking and alternative marking are passed their data-model size limits,
                // while Notes is read without one.
                mechanicalKey.Name = GetString(importMechanicalKey.KeyName, DataModelSizes.MechanicalKeys.Name);
                mechanicalKey.Marking = GetString(importMechanicalKey.KeyMark, DataModelSizes.MechanicalKeys.Marking);
                mechanicalKey.AltMarking = GetString(importMechanicalKey.AltKeyMark, DataModelSizes.MechanicalKeys.AltMarking);
                mechanicalKey.Notes = GetString(importMechanicalKey.AddInfo);
                // Imported keys start as in stock with no hand-out and no holder; Save ignores
                // FuturePlanned, unlike Update.
                mechanicalKey.CreationMode = KeyCreationMode.Imported;
                mechanicalKey.IDHandOut = 0;
                mechanicalKey.IDKeyHolder = 0;
                mechanicalKey.Status = KeyStatus.InStock;

                IMechanicalKeysTransceiver mechanicalKeysTransceiver = ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>();
                // Save stores through the transceiver, whereas Update stores new keys through the
                // mechanical keys service.
                mechanicalKeysTransceiver.CreateMechanicalKey(mechanicalKey);

                AdapterContext.ImportedMechanicalKeys++;

                IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
                // The creation event is stamped with the local time and the context's MasterCKey.
                eventActions.GenerateMechanicalKeyImportCreationEvent(mechanicalKey, DateTime.Now, AdapterContext.MasterCKey);

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[2067], LogBusinessEntityType.MechanicalKey, new LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, mechanicalKey.Name, mechanicalKey.Marking), LogBusinessAction.Import));

                // Issues.ImportedCount and ImportedMechanicalKeys are both raised once per stored
                // key, so after a full run each has grown by the record count.
                AdapterContext.Issues.ImportedCount++;
            }

            IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            // Runs only after the whole loop, so it is skipped when a record throws or the run is
            // cancelled.
            mechanicalKeysService.Reset(AdapterContext.IDSystem, true);
        }

        /// <summary>
        /// Merges the imported records into an existing system: records whose PID matches a stored
        /// key's external ID update that key, and the rest are created as new keys.
        /// </summary>
        public void Update()
        {
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            int total = AdapterContext.ImportedData.MechanicalKeys.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, total, 0);

            for (int i = 0; i < total; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, total, i + 1);

                SGUFISectionMechanicalKeys_1_5 importMechanicalKey = AdapterContext.ImportedData.MechanicalKeys[i];

                bool isNew = false;
                bool isPlanned = false;
                // The PID is compared as a string, so it must be formatted the same way Save wrote
                // IDExternal.
                MechanicalKey mechanicalKey = mechanicalKeysService.GetMechanicalKeyByExternalID(AdapterContext.IDSystem, importMechanicalKey.PID.ToString());
                if (mechanicalKey == null)
                {
                    isNew = true;
                    mechanicalKey = new MechanicalKey();
                }
                else
                {
                    // A stored key in Planned status is treated like a new one for its text fields
                    // below, and the flag keeps the status as it was before any change in this
                    // iteration.
                    isPlanned = mechanicalKey.Status == KeyStatus.Planned;
                }

                if (isNew)
                {
                    mechanicalKey.IDSystem = AdapterContext.IDSystem;
                }

                if (isNew)
                {
                    // New IDs come from the persisted system counters rather than the imported
                    // lookup, and the counters are saved immediately, before the PID check just
                    // below.
                    mechanicalKey.ID = systemCountersService.GetNextIDMechanicalKey(mechanicalKey.IDSystem);
                    systemCountersService.UpdateSystemCounters();

                    if (importMechanicalKey.PID <= 0)
                    {
                        LogManager.LogException(new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PID.ToString(), LanguageManager[2067] + " " + LanguageManager[2040] + " >= 1", importMechanicalKey.PID.ToString()));
                        throw new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PID.ToString(), LanguageManager[2067] + " " + LanguageManager[2040] + " >= 1", importMechanicalKey.PID.ToString());
                    }

                    // Keeps the lookup maximum in step with the counter-issued ID for any later
                    // code reading MaxIDMechanicalKey.
                    AdapterContext.ImportedData.Lookups.IDs.MaxIDMechanicalKey = mechanicalKey.ID;
                }

                if (isNew)
                {
                    mechanicalKey.IDExternal = importMechanicalKey.PID.ToString();
                }

                // Only new keys get their key line from PIDMechPos; an existing key keeps its line
                // even if the import places it elsewhere.
                if (isNew)
                {
                    int idKeyLine = 0;
                    if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(importMechanicalKey.PIDMechPos, out idKeyLine))
                    {
                        LogManager.LogException(new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PIDMechPos.ToString(), LanguageManager[2067] + " " + LanguageManager[2060] + " **need translation** (PIDMechPos)", importMechanicalKey.PIDMechPos.ToString()));
                        throw new MechanicalKeysImportingInvalidDataException(importMechanicalKey.PIDMechPos.ToString(), LanguageManager[2067] + " " + LanguageManager[2060] + " **need translation** (PIDMechPos)", importMechanicalKey.PIDMechPos.ToString());
                    }
                    else
                    {
                        mechanicalKey.IDKeyLine = idKeyLine;
                    }
                }

                // For a stored key that is not planned, an imported value only fills a field that
                // is empty, so edits made in the application survive; new and planned keys take
                // the imported value outright. The same rule is repeated for Marking, AltMarking
                // and Notes below.
                if (!isNew && !isPlanned)
                {
                    if (IsEmptyField(mechanicalKey.Name))
                    {
                        mechanicalKey.Name = GetString(importMechanicalKey.KeyName, DataModelSizes.MechanicalKeys.Name);
                    }
                }
                else
                {
                    mechanicalKey.Name = GetString(importMechanicalKey.KeyName, DataModelSizes.MechanicalKeys.Name);
                }

                if (!isNew && !isPlanned)
                {
                    if (IsEmptyField(mechanicalKey.Marking))
                    {
                        mechanicalKey.Marking = GetString(importMechanicalKey.KeyMark, DataModelSizes.MechanicalKeys.Marking);
                    }
                }
                else
                {
                    mechanicalKey.Marking = GetString(importMechanicalKey.KeyMark, DataModelSizes.MechanicalKeys.Marking);
                }

                if (!isNew && !isPlanned)
                {
                    if (IsEmptyField(mechanicalKey.AltMarking))
                    {
                        mechanicalKey.AltMarking = GetString(importMechanicalKey.AltKeyMark, DataModelSizes.MechanicalKeys.AltMarking);
                    }
                }
                else
                {
                    mechanicalKey.AltMarking = GetString(importMechanicalKey.AltKeyMark, DataModelSizes.MechanicalKeys.AltMarking);
                }

                if (!isNew && !isPlanned)
                {
                    if (IsEmptyField(mechanicalKey.Notes))
                    {
                        mechanicalKey.Notes = GetString(importMechanicalKey.AddInfo);
                    }
                }
                else
                {
                    mechanicalKey.Notes = GetString(importMechanicalKey.AddInfo);
                }

                // Creation mode, hand-out and holder are set only on new keys, so an existing key
                // keeps its hand-out state through the update.
                if (isNew)
                {
                    mechanicalKey.CreationMode = KeyCreationMode.Imported;
                }

                if (isNew)
                {
                    mechanicalKey.IDHandOut = 0;
                }

                if (isNew)
                {
                    mechanicalKey.IDKeyHolder = 0;
                }

                // A new key is planned when the record is flagged FuturePlanned and in stock
                // otherwise.
                if (isNew)
                {
                    mechanicalKey.Status = KeyStatus.InStock;
                    if (importMechanicalKey.FuturePlanned)
                    {
                        mechanicalKey.Status = KeyStatus.Planned;
                    }
                }
                else
                {
                    // A stored key marked handed out but with no hand-out ID is moved back to in
                    // stock; a stored key with another status is left unchanged here.
                    if (mechanicalKey.Status == KeyStatus.HandedOut)
                    {
                        if (mechanicalKey.IDHandOut == 0)
                        {
                            mechanicalKey.Status = KeyStatus.InStock;
                        }
                    }
                    else
                    if (isPlanned)
                    {
                        // A planned key leaves Planned only when the import no longer flags it as
                        // future-planned; if the flag is still set it stays Planned.
                        if (!importMechanicalKey.FuturePlanned)
                        {
                            mechanicalKey.Status = KeyStatus.InStock;
                        }
                    }
                }

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // Only new keys raise ImportedMechanicalKeys and Issues.ImportedCount, so updated
                // keys are not counted as imported.
                if (isNew)
                {
                    mechanicalKeysService.CreateMechanicalKey(mechanicalKey);

                    AdapterContext.ImportedMechanicalKeys++;

                    IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
                    eventActions.GenerateMechanicalKeyImportCreationEvent(mechanicalKey, DateTime.Now, AdapterContext.MasterCKey);

                    logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[2067], LogBusinessEntityType.MechanicalKey, new LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, mechanicalKey.Name, mechanicalKey.Marking), LogBusinessAction.ImportExtension));

                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
                    // The old creation event is removed before a new one is generated, leaving one
                    // current creation event per key stamped with this import's time.
                    eventActions.DeleteMechanicalKeyImportCreationEvent(mechanicalKey);
                    eventActions.GenerateMechanicalKeyImportCreationEvent(mechanicalKey, DateTime.Now, AdapterContext.MasterCKey);

                    // The event is regenerated before the stored key is written, both using the
                    // merged values from this iteration.
                    mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);

                    logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[2067], LogBusinessEntityType.MechanicalKey, new LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, mechanicalKey.Name, mechanicalKey.Marking), LogBusinessAction.UpdateExtension));
                }
            }

            // As in Save, this runs only once every record has been processed without an exception
            // or cancellation.
            mechanicalKeysService.Reset(AdapterContext.IDSystem, true);
        }
    }
}
