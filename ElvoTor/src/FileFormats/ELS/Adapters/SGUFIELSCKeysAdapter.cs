/*
 * Turns the key records of an imported system file into CKey entities, either for a new system
 * (Save) or merged into keys that already exist (Update). Both methods first scan every imported
 * record and throw unless at least one Master and one Replacement key is present. They then walk
 * the records again with progress and cancel checks, converting type, status, programming mode,
 * CLIQ group and UID, electronic product list sizes and firmware. Both read and write shared state
 * on AdapterContext: the imported data and its lookups, the issue counter, MasterCKey and, in
 * Update, ReplacedCKey. Records with bad values go to SkipElement, while a Master or Replacement
 * key with a wrong group or UID throws and ends the whole import.
 */
using System;
using System.Linq;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.CKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandIn;
using ElvoTor.Managers.Logs.LogBusinessMessages.HandOut;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Parameters.CKey;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

// ReSharper disable once CheckNamespace
namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Adapter for the key section of an imported file; all its state lives in the AdapterContext
    /// handed to the base class, so Save or Update must run after that context holds the imported
    /// data, its lookups and the target system ID.
    /// </summary>
    public class SGUFIELSCKeysAdapter : SGUFIELSAdapterBase
    {
        /// <summary>
        /// Keeps no state of its own; the context is passed straight to the base adapter.
        /// </summary>
        public SGUFIELSCKeysAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Creates one CKey per usable imported record for a system that is being imported fresh,
        /// with IDs taken from the lookup counter rather than from the system counters service.
        /// </summary>
        public void Save()
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            // The record count fixes the progress range and both loop bounds; with zero records
            // the first scan finds no Master and the method throws.
            int nrOfImportedCKeys = AdapterContext.ImportedData.CKeys.Count;

            // Progress runs from 0 to the record count; the main loop reports index + 1, so the
            // last record shows the bar full.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, nrOfImportedCKeys, 0);

            // First pass only checks that the file holds at least one Master and at least one
            // Replacement key before anything is written.
            bool containsMaster = false;
            bool containsReplacement = false;
            for (int importedCKeyIndex = 0; importedCKeyIndex < nrOfImportedCKeys; importedCKeyIndex++)
            {
                SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionCKeys_1_16 importedCKey = AdapterContext.ImportedData.CKeys[importedCKeyIndex];

                CKeyType cKeyType = converters.NumToCKeyType(importedCKey.CKeyType);

                if (cKeyType == CKeyType.Master)
                {
                    containsMaster = true;
                }

                if (cKeyType == CKeyType.Replacement)
                {
                    containsReplacement = true;
                }
            }

            // Example: a file with one Master and several OldMaster keys leaves
            // containsReplacement false, so the exception carries (true, false) and no key is
            // created.
            if (!containsMaster || !containsReplacement)
            {
                // The exception is logged first and then a second instance with the same flags is
                // thrown to the caller.
                LogManager.LogException(new MasterOrReplacemenetNotIncludedInSystemFileException(containsMaster, containsReplacement));

                throw new MasterOrReplacemenetNotIncludedInSystemFileException(containsMaster, containsReplacement);
            }

            for (int importedCKeyIndex = 0; importedCKeyIndex < nrOfImportedCKeys; importedCKeyIndex++)
            {
                // Checked once per record, so a cancel lands between two keys and never in the
                // middle of building one.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, nrOfImportedCKeys, importedCKeyIndex + 1);

                SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionCKeys_1_16 importedCKey = AdapterContext.ImportedData.CKeys[importedCKeyIndex];

                // The new ID is one past the highest key ID recorded in the lookups, and that
                // counter is raised right away, so later records get increasing IDs. Example: with
                // MaxIDCKey 40 the first record gets 41 and the second 42.
                CKey cKey = new CKey
                {
                    IDSystem = AdapterContext.IDSystem,
                    ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDCKey + 1,
                    IDExternal = importedCKey.PID.ToString(),
                };
                // The counter goes up even when the record is skipped further down, so a skipped
                // record still uses up an ID.
                AdapterContext.ImportedData.Lookups.IDs.MaxIDCKey++;

                // ID is bad !
                if (cKey.ID <= 0)
                {
                    LogManager.LogException(new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.vroumvroum, cKey.ID.ToString()));

                    throw new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.vroumvroum, cKey.ID.ToString());
                }

                // Name and marking are cut to the data model field sizes by GetString.
                cKey.Name = GetString(importedCKey.CKeyName, DataModelSizes.CKeys.Name);
                cKey.Marking = GetString(importedCKey.CKeyMark, DataModelSizes.CKeys.Marking);
                // A type the converter cannot map comes back as None, and such a record is only
                // reported and never saved, because all the remaining work sits in the else
                // branch.
                cKey.Type = converters.NumToCKeyType(importedCKey.CKeyType);

                if (cKey.Type == CKeyType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.Type, Language.token_item_1295314);
                }
                else
                {
                    // Only the Master key gets user 1; every other type is left with no user.
                    cKey.IDUser = 0;
                    if (cKey.Type == CKeyType.Master)
                    {
                        cKey.IDUser = 1;
                    }

                    // Status rules in order, later ones winning: InStock by default, Planned if
                    // the file marks the key as future planned, HandedOut for a Master and Lost
                    // for an OldMaster. A planned Master therefore still ends up HandedOut.
                    cKey.Status = CKeyStatus.InStock;
                    if (importedCKey.FuturePlanned)
                    {
                        cKey.Status = CKeyStatus.Planned;
                    }
                    if (cKey.Type == CKeyType.Master)
                    {
                        cKey.Status = CKeyStatus.HandedOut;
                    }
                    if (cKey.Type == CKeyType.OldMaster)
                    {
                        cKey.Status = CKeyStatus.Lost;
                    }

                    // Only Unknown and Functional are accepted; any other programming mode skips
                    // the record with continue, so it is not saved.
                    cKey.ProgrammedMode = GetProgrammingMode(importedCKey.ProgrammedMode);
                    if (cKey.ProgrammedMode != CLIQAPIProgrammingMode.Unknown && cKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                    {
                        SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.Programming, cKey.ProgrammedMode.ToString());
                        continue;
                    }

                    // A Master or Replacement key must sit in MasterCKeyGroup.Value or the whole
                    // import throws; this throw is not logged first and skips the Reset at the end
                    // of the method.
                    cKey.CLIQGroup = importedCKey.RefGroup;
                    switch (cKey.Type)
                    {
                        case CKeyType.Master:
                        case CKeyType.Replacement:
                            if (cKey.CLIQGroup != MasterCKeyGroup.Value)
                            {
                                throw new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.groupIsInvalidForThatType, cKey.CLIQGroup.ToString());
                            }
                            break;
                        // A SubMaster may have group 0 or MasterCKeyGroup.Value; any other group
                        // is reported, but with no continue the key is still saved.
                        case CKeyType.SubMaster:
                            if (cKey.CLIQGroup != 0 && cKey.CLIQGroup != MasterCKeyGroup.Value)
                            {
                                SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.groupIsInvalidForThatType, cKey.CLIQGroup.ToString());
                            }
                            break;
                        // All other types only need a group of zero or more; a negative one is
                        // reported and the key is still saved.
                        default:
                            if (cKey.CLIQGroup < 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.groupIsInvalidForThatType, cKey.CLIQGroup.ToString());
                            }
                            break;
                    }

                    // A Master or Replacement key with a UID of zero or less throws and ends the
                    // import; for every other type the same value is only reported and the key
                    // goes on.
                    cKey.CLIQUID = importedCKey.RefUID;
                    switch (cKey.Type)
                    {
                        case CKeyType.Master:
                        case CKeyType.Replacement:
                            if (cKey.CLIQUID <= 0)
                            {
                                throw new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.UIDIsInvalidForThatType, cKey.CLIQUID.ToString());
                            }
                            break;
                        default:
                            if (cKey.CLIQUID <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.UIDIsInvalidForThatType, cKey.CLIQUID.ToString());
                            }
                            break;
                    }

                    // A planned key that is already fully set up, meaning Functional with a
                    // non-zero group and UID and not a Master, becomes InStock. Example: a
                    // future-planned Replacement in Functional mode with group
                    // MasterCKeyGroup.Value and UID 5 ends up InStock.
                    if (cKey.Status == CKeyStatus.Planned)
                    {
                        if (cKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional &&
                            cKey.CLIQGroup != 0 &&
                            cKey.CLIQUID != 0 &&
                            cKey.Type != CKeyType.Master)
                        {
                            cKey.Status = CKeyStatus.InStock;
                        }
                    }

                    cKey.Notes = GetString(importedCKey.AddInfo);

                    // The Master key is tied to hand-out 1, matching the user 1 given to it above.
                    if (cKey.Type == CKeyType.Master)
                    {
                        cKey.IDHandOut = 1;
                    }

                    cKey.GroupSIDWrong = importedCKey.GroupSIDWrong;

                    // The hardware product ID is used unless it is 0 or 999999999, in which case
                    // the plain product ID is taken instead.
                    int electronicsProductExternalID = importedCKey.PIDElecProductHW;
                    if (electronicsProductExternalID == 0 || electronicsProductExternalID == 999999999)
                    {
                        electronicsProductExternalID = importedCKey.PIDElecProduct;
                    }

                    // With no positive product ID the memory and list sizes keep whatever the new
                    // CKey starts with.
                    if (electronicsProductExternalID > 0)
                    {
                        SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionElectronicProducts_1_20 electronicsProduct;
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(electronicsProductExternalID, out electronicsProduct))
                        {
                            cKey.TotalMemorySize = electronicsProduct.TotalMemorySize;
                            // The product's list sizes are copied field by field; ATBufferMaxSize
                            // takes the LSFat value, as FATMaxSize does.
                            cKey.ListSizes.LOTMaxSize = electronicsProduct.LSLoak;
                            cKey.ListSizes.LOALMaxSize = electronicsProduct.LSLouk;
                            cKey.ListSizes.NATMaxSize = electronicsProduct.LSNat;
                            cKey.ListSizes.FATMaxSize = electronicsProduct.LSFat;
                            cKey.ListSizes.ATBufferMaxSize = electronicsProduct.LSFat;
                            cKey.ListSizes.SysLogMaxSize = electronicsProduct.LSSysLog;
                        }
                        else
                        {
                            // Unlike firmware, a product ID that is missing from the lookups skips
                            // the whole record with continue.
                            SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, Language.withExternalID, electronicsProductExternalID.ToString());
                            continue;
                        }
                    }

                    // ASIC version is 1 unless the record's ASIC2 flag is set.
                    cKey.ASICVersion = 1;
                    if (importedCKey.ASIC2)
                    {
                        cKey.ASICVersion = 2;
                    }

                    // Same fallback as for the electronic product: a hardware firmware ID of 0 or
                    // 999999999 falls back to PIDFirmware.
                    int firmwareExternalID = importedCKey.PIDFirmwareHW;
                    if (firmwareExternalID == 0 || firmwareExternalID == 999999999)
                    {
                        firmwareExternalID = importedCKey.PIDFirmware;
                    }

                    if (firmwareExternalID > 0)
                    {
                        SGUFIEngine.DataModel.Sections.Firmwares.SGUFISectionFirmwares_1_15 firmware;
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareExternalID, out firmware))
                        {
                            cKey.FirmwareVersion = new ElvoTor.DataModel.SubModel.FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                        }
                        else
                        {
                            // An unknown firmware ID does not skip the key; it gets a default
                            // FirmwareVersion, as does a key with no positive firmware ID.
                            cKey.FirmwareVersion = new ElvoTor.DataModel.SubModel.FirmwareVersion();
                        }
                    }
                    else
                    {
                        cKey.FirmwareVersion = new ElvoTor.DataModel.SubModel.FirmwareVersion();
                    }

                    // Only the value 1 turns the upgrade mode on; any other number leaves it off.
                    cKey.UpgradeCylinderFirmwaresMode = importedCKey.FWUPG == 1;

                    // Saving and logging
                    {
                        ICKeysTransceiver cKeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
                        // Keys are written through the transceiver here, while Update writes
                        // through the keys service.
                        cKeysTransceiver.CreateCKey(cKey);

                        // The Master key is kept in the context, and its marking is added as a
                        // parameter for the rest of the import.
                        if (cKey.Type == CKeyType.Master)
                        {
                            AdapterContext.MasterCKey = cKey;

                            ParameterManager.AddParameter(new ImportingSystemCKeyMarkingParameter(cKey.Marking));
                        }

                        ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                        // One business log entry per saved key, identified by company code, system
                        // number, entity code, CLIQ group and UID.
                        logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Language.Import, LogBusinessEntityType.CKey, new LogBusinessCLIQEntityIDInformation(
                                                   AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                                   AdapterContext.ImportedData.System.SystemNr,
                                                   LogBusinessEntityFCode.CKey,
                                                   cKey.CLIQGroup,
                                                   cKey.CLIQUID), LogBusinessAction.Import));

                        // Counts only keys that reached this point; skipped records are not
                        // counted.
                        AdapterContext.Issues.ImportedCount++;
                    }
                }
            }

            // Reset runs once, only after the loop ends normally; any exception thrown earlier
            // leaves it out.
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            cKeysService.Reset(AdapterContext.IDSystem);
        }

        /// <summary>
        /// Merges the imported key records into the keys a system already has: it matches records
        /// to stored keys, creates the ones that are new, and applies Master changes through
        /// hand-in and hand-out records.
        /// </summary>
        public void Update()
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            int nrOfImportedCKeys = AdapterContext.ImportedData.CKeys.Count;

            // Same progress scheme as Save, under the UpdateELS task ID.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, nrOfImportedCKeys, 0);

            // Same first pass as in Save: without at least one Master and one Replacement record
            // nothing is changed.
            bool containsMaster = false;
            bool containsReplacement = false;
            for (int importedCKeyIndex = 0; importedCKeyIndex < nrOfImportedCKeys; importedCKeyIndex++)
            {
                SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionCKeys_1_16 importedCKey = AdapterContext.ImportedData.CKeys[importedCKeyIndex];

                CKeyType cKeyType = converters.NumToCKeyType(importedCKey.CKeyType);

                if (cKeyType == CKeyType.Master)
                {
                    containsMaster = true;
                }

                if (cKeyType == CKeyType.Replacement)
                {
                    containsReplacement = true;
                }
            }

            if (!containsMaster || !containsReplacement)
            {
                LogManager.LogException(new MasterOrReplacemenetNotIncludedInSystemFileException(containsMaster, containsReplacement));

                throw new MasterOrReplacemenetNotIncludedInSystemFileException(containsMaster, containsReplacement);
            }

            // Loads every stored key of the system before the loop so that the two lookups below
            // can find them.
            cKeysService.LoadAllCKeys(AdapterContext.IDSystem);

            for (int importedCKeyIndex = 0; importedCKeyIndex < nrOfImportedCKeys; importedCKeyIndex++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, nrOfImportedCKeys, importedCKeyIndex + 1);

                SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionCKeys_1_16 importedCKey = AdapterContext.ImportedData.CKeys[importedCKeyIndex];

                CKeyType importedCKeyType = converters.NumToCKeyType(importedCKey.CKeyType);

                bool isCreation = false;
                bool isLocallyPlanned = false;

                // A stored key is matched by CLIQ group and UID first, and by the record's PID as
                // external ID only when that finds nothing; no match means a new key.
                CKey cKey = cKeysService.GetCKeyByCLIQOIdentity(AdapterContext.IDSystem, importedCKey.RefGroup, importedCKey.RefUID) ?? cKeysService.GetCKeyByExternalID(AdapterContext.IDSystem, importedCKey.PID.ToString());
                if (cKey == null)
                {
                    isCreation = true;
                    cKey = new CKey();
                }
                else
                {
                    // A stored key that is Planned is treated like a new one further down and
                    // takes the imported values, while other stored keys keep their own values
                    // where they are set.
                    isLocallyPlanned = cKey.Status == CKeyStatus.Planned;
                }

                // New entry case
                if (isCreation)
                {
                    cKey.IDSystem = AdapterContext.IDSystem;
                }

                // New entry case
                if (isCreation)
                {
                    // New keys take their ID from the system counters, which are saved at once so
                    // the next call returns a fresh ID.
                    cKey.ID = systemCountersService.GetNextIDCKey(cKey.IDSystem);
                    systemCountersService.UpdateSystemCounters();
                }

                // New entry case
                if (isCreation)
                {
                    cKey.IDExternal = importedCKey.PID.ToString();
                }

                // ID is bad !
                if (cKey.ID <= 0)
                {
                    LogManager.LogException(new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.vroumvroum, cKey.ID.ToString()));

                    throw new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.vroumvroum, cKey.ID.ToString());
                }

                // For stored keys that are not planned, name, marking and notes are filled in from
                // the file only when empty; new and planned keys always take the file's values.
                if (!isCreation && !isLocallyPlanned)
                {
                    if (IsEmptyField(cKey.Name))
                    {
                        cKey.Name = GetString(importedCKey.CKeyName, DataModelSizes.CKeys.Name);
                    }
                }
                else
                {
                    cKey.Name = GetString(importedCKey.CKeyName, DataModelSizes.CKeys.Name);
                }

                if (!isCreation && !isLocallyPlanned)
                {
                    if (IsEmptyField(cKey.Marking))
                    {
                        cKey.Marking = GetString(importedCKey.CKeyMark, DataModelSizes.CKeys.Marking);
                    }
                }
                else
                {
                    cKey.Marking = GetString(importedCKey.CKeyMark, DataModelSizes.CKeys.Marking);
                }

                if (!isCreation && !isLocallyPlanned)
                {
                    // A stored key that is not planned keeps its programming mode, except that
                    // Unknown becomes Functional when the raw imported value is 5. The
                    // Unknown/Functional check that can skip the record applies only to new and
                    // planned keys.
                    if (cKey.ProgrammedMode == CLIQAPIProgrammingMode.Unknown &&
                        importedCKey.ProgrammedMode == 5)
                    {
                        cKey.ProgrammedMode = CLIQAPIProgrammingMode.Functional;
                    }
                }
                else
                {
                    cKey.ProgrammedMode = GetProgrammingMode(importedCKey.ProgrammedMode);
                    if (cKey.ProgrammedMode != CLIQAPIProgrammingMode.Unknown && cKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                    {
                        SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.Programming, cKey.ProgrammedMode.ToString());
                        continue;
                    }
                }

                // Set only when a stored key that is not planned moves from Master to OldMaster or
                // from Replacement to Master; it decides later whether the key is saved even if
                // its electronic product is missing.
                bool typeChanging = false;
                if (!isCreation && !isLocallyPlanned)
                {
                    // The old Master is handed in: a hand-in record pointing at its hand-out is
                    // created, its user is released and its pending cylinder jobs are detached.
                    if (cKey.Type == CKeyType.Master &&
                        importedCKeyType == CKeyType.OldMaster)
                    {
                        typeChanging = true;

                        // The key being retired is kept in the context as ReplacedCKey.
                        AdapterContext.ReplacedCKey = cKey;

                        cKey.Type = CKeyType.OldMaster;

                        HandIn oldHandIn = new HandIn();

                        // As with key IDs, the counters are saved right after taking the next
                        // hand-in ID.
                        oldHandIn.ID = systemCountersService.GetNextIDHandIn(cKey.IDSystem);
                        systemCountersService.UpdateSystemCounters();
                        oldHandIn.IDHandOut = cKey.IDHandOut;
                        oldHandIn.CreationDateTime = DateTime.Now;
                        oldHandIn.IDSystem = cKey.IDSystem;

                        IHandInsService handInsService = ServiceLocator.Current.GetService<IHandInsService>();
                        handInsService.CreateHandIn(oldHandIn);

                        IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                        // The user is read before IDUser is cleared, so the hand-in log below
                        // names the user who held the key.
                        User oldHandInUser = usersService.GetUserByID(cKey.IDSystem, cKey.IDUser);
                        usersService.Reset(cKey.IDSystem);

                        cKey.IDUser = 0;
                        cKey.IDHandIn = oldHandIn.ID;

                        cKey.Status = CKeyStatus.Lost;
                        cKey.Type = CKeyType.OldMaster;

                        ICylinderJobsService cylinderJobsService = ServiceLocator.Current.GetService<ICylinderJobsService>();
                        // Reset comes before the query so the pending jobs are read fresh for this
                        // system.
                        cylinderJobsService.Reset(cKey.IDSystem);
                        foreach (Job cylinderJob in cylinderJobsService.GetPendingCylinderJobsByCKey(cKey))
                        {
                            // Each pending job of the old Master loses its key and goes back to
                            // Planned.
                            cylinderJob.IDCKey = 0;
                            cylinderJob.Status = JobStatus.Planned;
                            cylinderJobsService.UpdateCylinderJob(cylinderJob);

                            // no pending job left on the cylinder ? --> Update status
                            if (cylinderJobsService.GetCylinderJobsBySystem(cylinderJob.IDSystem).ToList().FindAll(c => c.Cylinder.ID == cylinderJob.Cylinder.ID && c.Status == JobStatus.Pending).Count == 0)
                            {
                                cylinderJob.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                                ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinderJob.Cylinder);
                            }
                        }

                        LogManager.LogBusiness(new LogBusinessHandInCKeyMessage(LogManager.GetCurrentUserInformation(),
                                                                                new LogBusinessCustomEntityIDInformation(
                                                                                    new HandInCKeyCustomIDGenerator().GenerateCustomIdentity(cKey, oldHandInUser)), Language.fromELS));
                    }
                    else if (cKey.Type == CKeyType.Replacement &&
                             importedCKeyType == CKeyType.Master)
                    {
                        typeChanging = true;

                        cKey.Type = CKeyType.Master;

                        HandOut newHandOut = new HandOut();

                        newHandOut.IDSystem = cKey.IDSystem;
                        newHandOut.ID = systemCountersService.GetNextIDHandOut(cKey.IDSystem);
                        systemCountersService.UpdateSystemCounters();
                        newHandOut.KeyType = HandOutKeyType.CKey;
                        newHandOut.IDKey = cKey.ID;
                        newHandOut.IDPerson = 1;
                        newHandOut.PersonType = HandOutPersonType.Employee;
                        newHandOut.IDUser = 1;
                        newHandOut.CreationDateTime = DateTime.Now;
                        newHandOut.HandOutDateTime = newHandOut.CreationDateTime;
                        // DateTime.MinValue is used as the hand-in time, as this hand-out has not
                        // been handed in.
                        newHandOut.HandInDateTime = DateTime.MinValue;
                        newHandOut.HandOutText = Language.fromELS;

                        IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
                        handOutsService.CreateHandOut(newHandOut);

                        IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                        // User 1 is read and updated without a null check, so this path needs that
                        // user to exist in the system.
                        User newHandOutUser = usersService.GetUserByID(cKey.IDSystem, 1);
                        newHandOutUser.IDCKey = cKey.ID;
                        usersService.UpdateUser(newHandOutUser);

                        cKey.Status = CKeyStatus.HandedOut;
                        cKey.IDHandOut = newHandOut.ID;
                        cKey.IDUser = 1;
                        cKey.Type = CKeyType.Master;

                        LogManager.LogBusiness(new LogBusinessHandOutCKeyMessage(LogManager.GetCurrentUserInformation(),
                                                                                new LogBusinessCustomEntityIDInformation(
                                                                                    new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(cKey, newHandOutUser)), Language.fromELS));
                    }
                }
                else
                {
                    // New and planned keys get Lost if the file marks them OldMaster and InStock
                    // otherwise; the type-change branches above set their own statuses.
                    if (importedCKeyType == CKeyType.OldMaster)
                    {
                        cKey.Status = CKeyStatus.Lost;
                    }
                    else
                    {
                        cKey.Status = CKeyStatus.InStock;
                    }
                }

                // The imported type is applied in every case; after a type change it is the same
                // type the branch already set.
                cKey.Type = importedCKeyType;

                // For stored keys that are not planned, group and UID are only filled in when the
                // stored value is 0 and the file has a non-zero one, and they are not checked. New
                // and planned keys go through the same group and UID checks as in Save, throws
                // included.
                if (((!isCreation && !isLocallyPlanned) || typeChanging))
                {
                    if (cKey.CLIQGroup == 0)
                    {
                        if (importedCKey.RefGroup != 0)
                        {
                            cKey.CLIQGroup = importedCKey.RefGroup;
                        }
                    }
                }
                else
                {
                    cKey.CLIQGroup = importedCKey.RefGroup;
                    switch (cKey.Type)
                    {
                        case CKeyType.Master:
                        case CKeyType.Replacement:
                            if (cKey.CLIQGroup != MasterCKeyGroup.Value)
                            {
                                // This throw ends the whole update without logging and skips the
                                // Reset at the end; changes already written stay as they are.
                                throw new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.groupIsInvalidForThatType, cKey.CLIQGroup.ToString());
                            }
                            break;
                        case CKeyType.SubMaster:
                            if (cKey.CLIQGroup != 0 && cKey.CLIQGroup != MasterCKeyGroup.Value)
                            {
                                SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.groupIsInvalidForThatType, cKey.CLIQGroup.ToString());
                            }
                            break;
                        default:
                            if (cKey.CLIQGroup < 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.groupIsInvalidForThatType, cKey.CLIQGroup.ToString());
                            }
                            break;
                    }
                }

                if (((!isCreation && !isLocallyPlanned) || typeChanging))
                {
                    if (cKey.CLIQUID == 0)
                    {
                        if (importedCKey.RefUID != 0)
                        {
                            cKey.CLIQUID = importedCKey.RefUID;
                        }
                    }
                }
                else
                {
                    cKey.CLIQUID = importedCKey.RefUID;
                    switch (cKey.Type)
                    {
                        case CKeyType.Master:
                        case CKeyType.Replacement:
                            if (cKey.CLIQUID <= 0)
                            {
                                throw new CKeysImportingInvalidDataException(cKey.ID.ToString(), Language.UIDIsInvalidForThatType, cKey.CLIQUID.ToString());
                            }
                            break;
                        default:
                            if (cKey.CLIQUID <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, Language.UIDIsInvalidForThatType, cKey.CLIQUID.ToString());
                            }
                            break;
                    }
                }

                if (!isCreation && !isLocallyPlanned)
                {
                    if (IsEmptyField(cKey.Notes))
                    {
                        cKey.Notes = GetString(importedCKey.AddInfo);
                    }
                }
                else
                {
                    cKey.Notes = GetString(importedCKey.AddInfo);
                }

                // For a stored key, a Planned status is dropped to InStock once the file no longer
                // marks it as future planned.
                if (!isCreation)
                {
                    if (cKey.Status == CKeyStatus.Planned)
                    {
                        if (!importedCKey.FuturePlanned)
                        {
                            cKey.Status = CKeyStatus.InStock;
                        }
                    }
                }

                // A new key marked as future planned starts as Planned, replacing the InStock set
                // above.
                if (isCreation)
                {
                    if (importedCKey.FuturePlanned)
                    {
                        cKey.Status = CKeyStatus.Planned;
                    }
                }

                // Same rule as in Save: a Planned key that is Functional, has a non-zero group and
                // UID and is not a Master becomes InStock.
                if (cKey.Status == CKeyStatus.Planned)
                {
                    if (cKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional &&
                        cKey.CLIQGroup != 0 &&
                        cKey.CLIQUID != 0 &&
                        cKey.Type != CKeyType.Master)
                    {
                        cKey.Status = CKeyStatus.InStock;
                    }
                }

                cKey.GroupSIDWrong = importedCKey.GroupSIDWrong;

                // Product and firmware lookups follow the same rules as in Save, including the
                // fallback when the hardware ID is 0 or 999999999.
                int electronicsProductExternalID = importedCKey.PIDElecProductHW;
                if (electronicsProductExternalID == 0 || electronicsProductExternalID == 999999999)
                {
                    electronicsProductExternalID = importedCKey.PIDElecProduct;
                }

                if (electronicsProductExternalID > 0)
                {
                    SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionElectronicProducts_1_20 electronicsProduct;
                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(electronicsProductExternalID, out electronicsProduct))
                    {
                        cKey.TotalMemorySize = electronicsProduct.TotalMemorySize;
                        cKey.ListSizes.LOTMaxSize = electronicsProduct.LSLoak;
                        cKey.ListSizes.LOALMaxSize = electronicsProduct.LSLouk;
                        cKey.ListSizes.NATMaxSize = electronicsProduct.LSNat;
                        cKey.ListSizes.FATMaxSize = electronicsProduct.LSFat;
                        cKey.ListSizes.ATBufferMaxSize = electronicsProduct.LSFat;
                        cKey.ListSizes.SysLogMaxSize = electronicsProduct.LSSysLog;
                    }
                    else
                    {
                        SkipElement(FileFormatsImportIssueElementType.CKey, cKey.Marking, cKey.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, Language.withExternalID, electronicsProductExternalID.ToString());
                        // The hand-in and hand-out records, user changes and job updates for a type
                        // change are already written, so in that case the key itself is still
                        // updated.
                        if (!typeChanging)
                        {
                            continue;
                        }
                    }
                }

                // ASIC version, firmware and upgrade mode are always taken from the file, for
                // stored keys as well as new ones.
                cKey.ASICVersion = 1;
                if (importedCKey.ASIC2)
                {
                    cKey.ASICVersion = 2;
                }

                int firmwareExternalID = importedCKey.PIDFirmwareHW;
                if (firmwareExternalID == 0 || firmwareExternalID == 999999999)
                {
                    firmwareExternalID = importedCKey.PIDFirmware;
                }

                if (firmwareExternalID > 0)
                {
                    SGUFIEngine.DataModel.Sections.Firmwares.SGUFISectionFirmwares_1_15 firmware;
                    if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareExternalID, out firmware))
                    {
                        cKey.FirmwareVersion = new ElvoTor.DataModel.SubModel.FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                    }
                    else
                    {
                        cKey.FirmwareVersion = new ElvoTor.DataModel.SubModel.FirmwareVersion();
                    }
                }
                else
                {
                    cKey.FirmwareVersion = new ElvoTor.DataModel.SubModel.FirmwareVersion();
                }

                cKey.UpgradeCylinderFirmwaresMode = importedCKey.FWUPG == 1;

                // Saving and logging
                {
                    // Stored keys are updated and logged as UpdateExtension. New keys are created,
                    // added to CKeysAdded, counted as imported and logged as ImportExtension.
                    if (!isCreation || typeChanging)
                    {
                        cKeysService.UpdateCKey(cKey);

                        LogManager.LogBusiness(new LogBusinessSGUFIImportMessage(LogManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Language.Update, LogBusinessEntityType.CKey, new LogBusinessCLIQEntityIDInformation(
                                                   AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                                   AdapterContext.ImportedData.System.SystemNr,
                                                   LogBusinessEntityFCode.CKey,
                                                   cKey.CLIQGroup,
                                                   cKey.CLIQUID), LogBusinessAction.UpdateExtension));
                    }
                    else
                    {
                        cKeysService.CreateCKey(cKey);

                        AdapterContext.ImportedData.Lookups.CKeysAdded.Add(cKey);

                        // In Update only newly created keys raise the imported count; updated keys
                        // do not.
                        AdapterContext.Issues.ImportedCount++;

                        LogManager.LogBusiness(new LogBusinessSGUFIImportMessage(LogManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Language.Update, LogBusinessEntityType.CKey, new LogBusinessCLIQEntityIDInformation(
                                                   AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                                   AdapterContext.ImportedData.System.SystemNr,
                                                   LogBusinessEntityFCode.CKey,
                                                   cKey.CLIQGroup,
                                                   cKey.CLIQUID), LogBusinessAction.ImportExtension));
                    }

                    // Whichever key ends up as Master, stored or new, becomes the context's
                    // MasterCKey, and its marking is added as a parameter.
                    if (cKey.Type == CKeyType.Master)
                    {
                        AdapterContext.MasterCKey = cKey;

                        ParameterManager.AddParameter(new ImportingSystemCKeyMarkingParameter(cKey.Marking));
                    }
                }
            }

            // The service is fetched again and reset once after the loop; an exception or a thrown
            // cancel earlier leaves the reset out.
            ICKeysService cKeysServiceReset = ServiceLocator.Current.GetService<ICKeysService>();
            cKeysServiceReset.Reset(AdapterContext.IDSystem);
        }
    }
}
