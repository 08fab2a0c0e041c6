/*
 * Imports CLIQ electronic keys from a parsed XML system file into the database, either as a fresh
 * import (Save) or as a merge into an existing system (Update). Both entry points narrow the
 * programmed and unprogrammed key lists down to CLIQ keys and walk them as one combined index
 * range. For each key they derive its type, status and identities from its underscore-separated
 * XML ID and tags, then pass it to the CKeys transceiver. Shared state lives in the adapter
 * context: the system ID, the import issue list, the lookup tables and the master key that later
 * steps read. Each entry point throws if no imported key ends up as Master, and only after that
 * check passes does it reset the CKeys service for the system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.CKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.Types;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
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
using ElvoTor.UIModel;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Works on the XMLAdapterContext passed to the base class. Save and Update both read
    /// AdapterContext.Data and DataLookups.CKeyGroups, so the context must already hold the parsed
    /// file and its key group lookup when either is called.
    /// </summary>
    public class XMLCKeysAdapter : XMLAdapterBase
    {
        public XMLCKeysAdapter(XMLAdapterContext context) : base(context) { }

        #region Save

        /// <summary>
        /// Creates a new CKey row for every CLIQ key in the file and numbers them 1, 2, 3 and so on
        /// in file order, programmed keys first and unprogrammed keys after them.
        /// </summary>
        public void Save()
        {
            // Normal CKeys
            int ckeysCount = AdapterContext.Data.ElectronicKeys.Count;
            List<XMLElectronicKey> ckeys = new List<XMLElectronicKey>();
            for (int i = 0; i < ckeysCount; i++)
            {
                XMLElectronicKey k = AdapterContext.Data.ElectronicKeys[i];
                // Only IDs whose first underscore part parses to 35 pass. Every other electronic
                // key in the file is ignored here rather than reported as an issue.
                if (IsCLIQKey(k)) ckeys.Add(k);
            }

            // Unprogrammed CKeys
            int unprogrammedCKeysCount = AdapterContext.Data.UnprogrammedElements.ElectronicKeys.Count;
            List<XMLElectronicKey> unprogrammedCKeys = new List<XMLElectronicKey>();
            for (int i = 0; i < unprogrammedCKeysCount; i++)
            {
                XMLElectronicKey k = AdapterContext.Data.UnprogrammedElements.ElectronicKeys[i];
                if (IsCLIQKey(k)) unprogrammedCKeys.Add(k);
            }

            // CKeys
            int ckeysProcessed = ckeys.Count;
            int unprogrammedCKeysProcessed = unprogrammedCKeys.Count;
            // Counts only the keys actually created and drives the sequential ID, so a key skipped
            // for a bad UID does not use up an ID.
            int currentValue = 0;

            // Update progress bar
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, ckeysProcessed + unprogrammedCKeysProcessed, 0);

            bool containsMasterOrReplacement = false;
            // One loop covers both lists. With 3 programmed and 2 unprogrammed keys, i runs from 0
            // to 4: i = 0..2 reads ckeys, and i = 3 and 4 read unprogrammedCKeys[0] and [1].
            for (int i = 0; i < ckeysProcessed + unprogrammedCKeysProcessed; i++)
            {
                // Cancel view process is needed
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML);

                // Update progress bar
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, ckeysProcessed + unprogrammedCKeysProcessed, i + 1);

                XMLElectronicKey k;
                if (i < ckeysProcessed)
                {
                    k = ckeys[i];
                }
                else
                {
                    k = unprogrammedCKeys[i - ckeysProcessed];
                }

                // Obtain CKey contents
                CKey ck = new CKey
                {
                    IDSystem = AdapterContext.IDSystem,
                    ID = currentValue + 1,
                    Name = GetString(k.Name, DataModelSizes.CKeys.Name),
                    Marking = GetString(k.Marking, DataModelSizes.CKeys.Marking)
                };
                // Advanced for every key that reaches this point, including keys that are skipped
                // just below for an invalid UID.
                AdapterContext.MaxIDCKeyUsed++;

                // Based on range depends whether is a normal CKey or a unprogrammed CKey
                // Normal CKey range
                if (i < ckeysProcessed)
                {
                    // Programmed keys get Master, SubMaster, Replacement or Normal from their CLIQ
                    // group, UID and tags.
                    ck.Type = GetProgrammableCKeyType(k);
                }
                else
                {
                    // An unprogrammed key can only become None or Replacement, never Master.
                    ck.Type = CKeyType.None;
                    if (ContainsReplacementTag(k)) // Only accept replacements for unprogrammed keys to avoid having more than one Master or submaster
                    {
                        ck.Type = CKeyType.Replacement;
                    }
                }

                // Runs after the type choice, so it overrides any of those types, Master included.
                // A lost and broken key therefore never gets the Master-only values below and does
                // not count toward the master check.
                if (k.Lost && k.Broken)
                { 
                    ck.Type = CKeyType.OldMaster;
                }

                // User 1, status HandedOut and hand-out 1 are given only to a key whose final type
                // is Master; every other key starts with user 0, InStock and hand-out 0.
                ck.IDUser = 0;
                if (ck.Type == CKeyType.Master)
                {
                    ck.IDUser = 1;
                }
                ck.Status = CKeyStatus.InStock;
                if (ck.Type == CKeyType.Master)
                {
                    ck.Status = CKeyStatus.HandedOut;
                }
                ck.CLIQGroup = GetCKeyCLIQGroup(k);
                ck.CLIQUID = GetCKeyCLIQUID(k);
                // GetCKeyCLIQUID returns 0 when the ID does not have exactly three parts, so
                // malformed IDs and non-positive UIDs both land here. The key is listed as a
                // WrongValue issue, and the loop moves on after the progress bar has already
                // counted it.
                if (ck.CLIQUID <= 0)
                {
                    SkipElement(FileFormatsImportIssueElementType.CKey, ck.Marking, k.ID.ToString(), FileFormatsImportIssueReason.WrongValue,
                        LanguageManager[TranslationKeys.XML_CLIQ_UID], ck.CLIQUID.ToString());
                    continue;
                }

                ck.Notes = "";
                // The list the key came from, not its type, sets the programming mode: Functional
                // for the programmed range and Unprogrammed for the rest.
                if (i < ckeysProcessed)
                {
                    ck.ProgrammedMode = CLIQAPIProgrammingMode.Functional; // Normal address
                }
                else
                { 
                    ck.ProgrammedMode = CLIQAPIProgrammingMode.Unprogrammed;
                }
                ck.IDHandOut = 0;
                if (ck.Type == CKeyType.Master)
                {
                    ck.IDHandOut = 1;
                }
                ck.IDHandIn = 0;
                ck.StatusChangedNotes = "";

                // External id generated based on clique id.
                if (ck.CLIQGroup != 0 && ck.CLIQUID != 0)
                {
                    // UIDs of 0 or less were skipped above, so the fallback to the raw XML ID is
                    // taken only when the group part is 0.
                    ck.IDExternal = GenerateExternalId(ck.CLIQGroup, ck.CLIQUID);
                }
                else
                {
                    ck.IDExternal = k.ID;
                }

                // Obtain key group id to calculate the sid key to be stored
                if (ck.Type == CKeyType.Master)
                {
                    // A marking parameter is added for each Master key, and the last Master
                    // processed is the one left in MasterCKey.
                    AdapterContext.MasterCKey = ck;
                    ParameterManager.AddParameter(new ImportingSystemCKeyMarkingParameter(ck.Marking));
                }
                // A key whose key group reference is missing from the lookup stops the import with
                // an exception, unlike a bad UID, which only skips the key. The group's BrokenSID
                // flag is then copied onto the key.
                if (AdapterContext.DataLookups.CKeyGroups.TryGetValue(k.KeyGroupReference.Ref, out XMLKeyGroup ckeyGroup) == false)
                {
                    LogManager.LogException(new CKeysImportingInvalidDataException(k.ID, TranslationKeys.XML_COULD_NOT_FIND_CKEY_KEY_GROUP_REFERENCE, k.KeyGroupReference.Ref));
                    throw new CKeysImportingInvalidDataException(k.ID, TranslationKeys.XML_COULD_NOT_FIND_CKEY_KEY_GROUP_REFERENCE, k.KeyGroupReference.Ref);
                }
                ck.GroupSIDWrong = ckeyGroup.BrokenSID;
                ck.ASICVersion = GetCKeyASICVersion(k);
                ck.FirmwareVersion = GetCKeyFirmwareVersion(k);

                if (ck.Type == CKeyType.Master)
                {
                    // Only a final type of Master sets this flag; Replacement, SubMaster and
                    // OldMaster keys do not.
                    containsMasterOrReplacement = true;
                }

                // Create the CKey on database
                ServiceLocator.Current.GetService<ICKeysTransceiver>().CreateCKey(ck);
                // Incremented only after CreateCKey returns, so the next created key receives the
                // next ID.
                currentValue++;

                // Add imported CKey to issues
                AdapterContext.Issues.ImportedCount++;

                // Log creation
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // Each created key is logged with action Import and identified by the AA company
                // code, the MKS name, the group and the UID.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, TranslationKeys.XML_LOG_IMPORT_CKEY, LogBusinessEntityType.CKey,
                    new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, LogBusinessEntityFCode.CKey, ck.CLIQGroup, ck.CLIQUID), LogBusinessAction.Import));
            }

            // Check if at least contains one master
            if (containsMasterOrReplacement == false)
            {
                // Raised after all keys have been processed when none ended up as Master, so the
                // CKeys reset below is not reached.
                LogManager.LogException(new MasterOrReplacemenetNotIncludedInSystemFileException(containsMasterOrReplacement, false));
                throw new MasterOrReplacemenetNotIncludedInSystemFileException(containsMasterOrReplacement, false);
            }

            // Reset CKeys
            ServiceLocator.Current.GetService<ICKeysService>().Reset(AdapterContext.IDSystem);
        }

        #endregion
        #region Update

        /// <summary>
        /// Merges the file's CLIQ keys into an existing system. Keys already present are found by
        /// CLIQ group and UID, or by external ID, and updated; all others are created with IDs from
        /// the system counters. For existing keys, user-facing fields are filled only when empty,
        /// while hardware details from the file are always refreshed.
        /// </summary>
        public void Update()
        {
            // Get services
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            // Normal CKeys
            int ckeysCount = AdapterContext.Data.ElectronicKeys.Count;
            // Same CLIQ-key filtering and combined index range as in Save.
            List<XMLElectronicKey> ckeys = new List<XMLElectronicKey>();
            for (int i = 0; i < ckeysCount; i++)
            {
                XMLElectronicKey k = AdapterContext.Data.ElectronicKeys[i];
                if (IsCLIQKey(k)) ckeys.Add(k);
            }

            // Unprogrammed CKeys
            int unprogrammedCKeysCount = AdapterContext.Data.UnprogrammedElements.ElectronicKeys.Count;
            List<XMLElectronicKey> unprogrammedCKeys = new List<XMLElectronicKey>();
            for (int i = 0; i < unprogrammedCKeysCount; i++)
            {
                XMLElectronicKey k = AdapterContext.Data.UnprogrammedElements.ElectronicKeys[i];
                if (IsCLIQKey(k)) unprogrammedCKeys.Add(k);
            }

            // CKeys
            int ckeysProcessed = ckeys.Count;
            int unprogrammedCKeysProcessed = unprogrammedCKeys.Count;
            // Starts from the number of keys already stored for the system and grows by one per
            // created key.
            int currentValue = GetCKeysCount(AdapterContext.IDSystem);

            // Update progress bar
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, ckeysProcessed + unprogrammedCKeysProcessed, 0);

            bool containsMasterOrReplacement = false;
            for (int i = 0; i < ckeysProcessed + unprogrammedCKeysProcessed; i++)
            {
                // Cancel view process is needed
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML);

                // Update progress bar
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, ckeysProcessed + unprogrammedCKeysProcessed, i + 1);

                XMLElectronicKey k;
                if (i < ckeysProcessed)
                {
                    k = ckeys[i];
                }
                else
                {
                    k = unprogrammedCKeys[i - ckeysProcessed];
                }

                // Proceed to try to find existing key (if no key found create it)
                bool creation = false;
                // Returns null for an ID without exactly three underscore parts, so such a key is
                // always treated as new.
                CKey ck = GetCKeyByCLIQOIdentity(k.ID);
                if (ck == null)
                {
                    ck = new CKey();
                    // Every later step checks this flag to decide whether to set a value or keep
                    // the one already stored.
                    creation = true;
                }

                if (creation)
                {
                    ck.IDSystem = AdapterContext.IDSystem;
                }
                if (creation)
                {
                    // Each GetNext call in this method is followed by UpdateSystemCounters before
                    // the next ID is drawn.
                    ck.ID = systemCountersService.GetNextIDCKey(AdapterContext.IDSystem);
                    systemCountersService.UpdateSystemCounters();
                }

                // Update values if they were empty or invalid to avoid destroying user modified values
                if (IsEmptyField(ck.Name))
                {
                    ck.Name = GetString(k.Name, DataModelSizes.CKeys.Name);
                }
                if (IsEmptyField(ck.Marking))
                {
                    ck.Marking = GetString(k.Marking, DataModelSizes.CKeys.Marking);
                }

                // Obtain CKey contents
                bool masterUpdated = false;
                // Set when a stored Replacement key is classified as Master by the file, and it
                // triggers the hand-out block further down.
                bool falseredundant = false;

                if (creation)
                {
                    // Based on range depends whether is a normal CKey or a unprogrammed CKey
                    // Normal CKey range
                    if (i < ckeysProcessed)
                    {
                        ck.Type = GetProgrammableCKeyType(k);
                    }
                    else // Unprogrammed CKeyRange
                    {
                        ck.Type = CKeyType.None;
                        if (ContainsReplacementTag(k)) // Only accept replacements for unprogrammed keys to avoid having more than one Master or submaster
                        {
                            ck.Type = CKeyType.Replacement;
                        }
                    }
                }
                else
                {
                    // An existing key keeps its stored type with one exception: Replacement
                    // becomes Master when the file puts it in the master group with a UID below
                    // 0x8001 and without a replacement tag, because a tag would classify it as
                    // Replacement again.
                    if (ck.Type == CKeyType.Replacement)
                    {
                        if (GetProgrammableCKeyType(k) == CKeyType.Master)
                        {
                            falseredundant = true;
                            ck.Type = CKeyType.Master;
                        }
                    }
                }

                // Lost and broken turns any key into OldMaster. Only a key that is Master at this
                // point, whether stored or just promoted, also triggers the hand-in below.
                if (k.Lost && k.Broken)
                {
                    if (ck.Type == CKeyType.Master)
                    {
                        masterUpdated = true;
                    }
                    ck.Type = CKeyType.OldMaster;
                }

                // A promoted key that is also lost and broken sets both masterUpdated and
                // falseredundant. The hand-in runs first, and the hand-out block then sets the key
                // back to Master and HandedOut.
                if (masterUpdated)
                {
                    AdapterContext.ReplacedCKey = ck;
                    ck.Type = CKeyType.OldMaster;

                    // Create hand in of imported master key

                    // Get new id
                    HandIn handIn = new HandIn();
                    // The new hand-in takes the key's current IDHandOut and is then stored through
                    // the hand-ins service.
                    handIn.ID = systemCountersService.GetNextIDHandIn(ck.IDSystem);
                    systemCountersService.UpdateSystemCounters();
                    handIn.IDHandOut = ck.IDHandOut;
                    handIn.CreationDateTime = DateTime.Now;
                    handIn.IDSystem = ck.IDSystem;

                    // Create hand in
                    ServiceLocator.Current.GetService<IHandInsService>().CreateHandIn(handIn);

                    // Flag old Master key as lost (revert user links first)
                    IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                    // Read before IDUser is cleared below, so the log entry can name the user who
                    // held the key.
                    User handedOutUser = usersService.GetUserByID(ck.IDSystem, ck.IDUser);
                    usersService.Reset(ck.IDSystem);

                    ck.IDUser = 0;
                    ck.IDHandIn = handIn.ID;
                    ck.Status = CKeyStatus.Lost;
                    ck.Type = CKeyType.OldMaster;

                    // Revert user link for the user if needed
                    foreach (Job job in ServiceLocator.Current.GetService<ICylinderJobsService>().GetPendingCylinderJobsByCKey(ck))
                    {
                        // Each pending cylinder job for this key is detached from it and returned
                        // to Planned.
                        job.IDCKey = 0;
                        job.Status = JobStatus.Planned;
                        ServiceLocator.Current.GetService<ICylinderJobsService>().UpdateCylinderJob(job);
                        // This job has already been set to Planned, so the count covers only the
                        // other pending jobs on the same cylinder. When none remain, the cylinder
                        // goes back to CylinderPlanned.
                        if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(job.IDSystem).ToList().FindAll(c => c.Cylinder.ID == job.Cylinder.ID && c.Status == JobStatus.Pending).Count == 0)
                        {
                            job.Cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                            ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(job.Cylinder);
                        }
                    }

                    LogManager.LogBusiness(new LogBusinessHandInCKeyMessage(LogManager.GetCurrentUserInformation(),
                        new LogBusinessCustomEntityIDInformation(new HandInCKeyCustomIDGenerator().GenerateCustomIdentity(ck, handedOutUser)), TranslationKeys.XML_REPLACEMENT_CKEY_ADDED));
                }

                // Create new hand out or update the hand out for the replacement key (if needed)
                if (falseredundant)
                {
                    ck.Type = CKeyType.Master;

                    // Get new id
                    HandOut handOut = new HandOut();
                    handOut.IDSystem = ck.IDSystem;
                    // The hand-out is for the key's own ID and for person and user 1, with its
                    // hand-out time equal to its creation time.
                    handOut.ID = systemCountersService.GetNextIDHandOut(ck.IDSystem);
                    systemCountersService.UpdateSystemCounters();
                    handOut.KeyType = HandOutKeyType.CKey;
                    handOut.IDKey = ck.ID;
                    handOut.IDPerson = 1; // Administrator
                    handOut.PersonType = HandOutPersonType.Employee;
                    handOut.IDUser = 1; // Administrator
                    handOut.CreationDateTime = DateTime.Now;
                    handOut.HandOutDateTime = handOut.CreationDateTime;
                    handOut.HandInDateTime = DateTime.MinValue;
                    handOut.HandOutText = LanguageManager[TranslationKeys.XML_MASTER_CKEY_FALSE_REPLACEMENT];

                    // Create hand out
                    ServiceLocator.Current.GetService<IHandOutsService>().CreateHandOut(handOut);

                    // Link system admin user to the key
                    IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                    // User 1 must exist in the system. Its IDCKey is pointed at this key before
                    // the key's own status, hand-out and user fields are set.
                    User administrator = usersService.GetUserByID(ck.IDSystem, 1);
                    administrator.IDCKey = ck.ID;
                    usersService.UpdateUser(administrator);

                    ck.Status = CKeyStatus.HandedOut;
                    ck.IDHandOut = handOut.ID;
                    ck.IDUser = 1;
                    ck.Type = CKeyType.Master;

                    LogManager.LogBusiness(new LogBusinessHandOutCKeyMessage(LogManager.GetCurrentUserInformation(),
                        new LogBusinessCustomEntityIDInformation(new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(ck, administrator)), TranslationKeys.XML_FALSE_MASTER_CKEY_ADDED));
                }

                // The defaults below run only for new keys. An existing key keeps its stored user,
                // status, notes, hand-out and hand-in unless the hand-in or hand-out blocks above
                // changed them.
                if (creation)
                {
                    ck.IDUser = 0;
                    if (ck.Type == CKeyType.Master)
                    {
                        ck.IDUser = 1;
                    }
                }

                if (creation)
                {
                    ck.Status = CKeyStatus.InStock;
                    if (ck.Type == CKeyType.Master)
                    {
                        ck.Status = CKeyStatus.HandedOut;
                    }
                }
                // The CLIQ group is rewritten from the file for every key, while the UID is read
                // only for new keys.
                ck.CLIQGroup = GetCKeyCLIQGroup(k);
                if (creation)
                {
                    ck.CLIQUID = GetCKeyCLIQUID(k);
                    // Only new keys are skipped for a bad UID; an existing key keeps the UID it
                    // was stored with.
                    if (ck.CLIQUID <= 0)
                    {
                        SkipElement(FileFormatsImportIssueElementType.CKey, ck.Marking, k.ID.ToString(), FileFormatsImportIssueReason.WrongValue,
                            LanguageManager[TranslationKeys.XML_CLIQ_UID], ck.CLIQUID.ToString());
                        continue;
                    }
                }

                if (creation)
                {
                    ck.Notes = "";
                }
                // Programming mode is refreshed for existing keys as well, so a key that moved
                // between the programmed and unprogrammed lists changes mode.
                if (i < ckeysProcessed)
                {
                    ck.ProgrammedMode = CLIQAPIProgrammingMode.Functional; // Normal address
                }
                else
                {
                    ck.ProgrammedMode = CLIQAPIProgrammingMode.Unprogrammed;
                }
                if (creation)
                {
                    ck.IDHandOut = 0;
                    if (ck.Type == CKeyType.Master)
                    {
                        ck.IDHandOut = 1;
                    }
                }
                if (creation)
                {
                    ck.IDHandIn = 0;
                }
                if (creation)
                {
                    ck.StatusChangedNotes = "";
                }

                // External id generated based on clique id.
                if (creation)
                {
                    // Unlike Save, a new key always gets the packed group/UID value, even when the
                    // group is 0; existing keys keep their stored external ID.
                    ck.IDExternal = GenerateExternalId(ck.CLIQGroup, ck.CLIQUID);
                }

                // Obtain key group id to calculate the sid key to be stored
                if (ck.Type == CKeyType.Master)
                {
                    // Existing keys that are Master, including ones promoted above, also become
                    // MasterCKey here.
                    AdapterContext.MasterCKey = ck;
                    ParameterManager.AddParameter(new ImportingSystemCKeyMarkingParameter(ck.Marking));
                }
                if (creation)
                {
                    // The key group lookup runs only for new keys, so existing keys keep their
                    // stored GroupSIDWrong.
                    if (AdapterContext.DataLookups.CKeyGroups.TryGetValue(k.KeyGroupReference.Ref, out XMLKeyGroup ckeyGroup) == false)
                    {
                        LogManager.LogException(new CKeysImportingInvalidDataException(k.ID, TranslationKeys.XML_COULD_NOT_FIND_CKEY_KEY_GROUP_REFERENCE, k.KeyGroupReference.Ref));
                        throw new CKeysImportingInvalidDataException(k.ID, TranslationKeys.XML_COULD_NOT_FIND_CKEY_KEY_GROUP_REFERENCE, k.KeyGroupReference.Ref);
                    }
                    ck.GroupSIDWrong = ckeyGroup.BrokenSID;
                }
                // ASIC and firmware versions are always taken from the file, for new and existing
                // keys alike.
                ck.ASICVersion = GetCKeyASICVersion(k);
                ck.FirmwareVersion = GetCKeyFirmwareVersion(k);

                // Every processed key is registered by its external ID; only created keys also go
                // into ExtendedCKeys.
                AdapterContext.DataLookups.ImportedCKeys.Add(ck.IDExternal, ck);
                if (creation) // Do not update for extended or updated to avoid errors
                {
                    AdapterContext.DataLookups.ExtendedCKeys.Add(ck.IDExternal, ck);
                }

                if (ck.Type == CKeyType.Master)
                {
                    containsMasterOrReplacement = true;
                }

                // Create the ckey or update it depending on if it an existing or a new one
                if (creation)
                {
                    // Create the CKey on database
                    ServiceLocator.Current.GetService<ICKeysTransceiver>().CreateCKey(ck);
                    currentValue++;

                    // Add imported ckey to issues
                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    // Update the CKey on database
                    ServiceLocator.Current.GetService<ICKeysTransceiver>().UpdateCKey(ck);
                }

                // Log creation (separated to avoid having to add importing operation to every other log message so that they can be identified)
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // Created keys are logged with ImportExtension and updated keys with
                // UpdateExtension, using the same identity details as in Save.
                if (creation)
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, TranslationKeys.XML_LOG_IMPORT_CKEY, LogBusinessEntityType.CKey,
                        new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, LogBusinessEntityFCode.CKey, ck.CLIQGroup, ck.CLIQUID), LogBusinessAction.ImportExtension));
                }
                else
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, TranslationKeys.XML_LOG_IMPORT_CKEY, LogBusinessEntityType.CKey,
                        new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, LogBusinessEntityFCode.CKey, ck.CLIQGroup, ck.CLIQUID), LogBusinessAction.UpdateExtension));
                }
            }

            // Check if at least contains one master
            if (containsMasterOrReplacement == false)
            {
                // Same final rule as Save: at least one key, new or existing, must have ended as
                // Master.
                LogManager.LogException(new MasterOrReplacemenetNotIncludedInSystemFileException(containsMasterOrReplacement, false));
                throw new MasterOrReplacemenetNotIncludedInSystemFileException(containsMasterOrReplacement, false);
            }

            // Reset ckeys
            ServiceLocator.Current.GetService<ICKeysService>().Reset(AdapterContext.IDSystem);
        }

        #endregion

        #region Utils

        /// <summary>
        /// Returns true when the ID contains an underscore and its first part parses as a byte
        /// equal to 35. byte.Parse throws FormatException or OverflowException when that part is
        /// not a number in 0..255. For example, "35_3_17" passes, while "12_3_17" and an ID without
        /// an underscore do not.
        /// </summary>
        private bool IsCLIQKey(XMLElectronicKey element)
        {
            // Setup data for identify which electronic keys are CLIQ system keys.
            if (element.ID.IndexOf('_') == -1)
            {
                return false;
            }
            if (byte.Parse(element.ID.Split('_')[0]) != 35)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects IDs of the form prefix_group_uid. "35_3_17" gives group 3, and any other number
        /// of parts gives 0. int.Parse throws on a non-numeric group part.
        /// </summary>
        private int GetCKeyCLIQGroup(XMLElectronicKey element)
        {
            string[] elementAttribute = element.ID.Split('_');
            if (elementAttribute.Length != 3)
            {
                return 0;
            }
            return int.Parse(elementAttribute[1]);
        }

        /// <summary>
        /// Uses the same split as for the group and takes the third part, so "35_3_17" gives UID
        /// 17. A wrong part count gives 0, which both callers treat as an invalid UID.
        /// </summary>
        private int GetCKeyCLIQUID(XMLElectronicKey element)
        {
            string[] elementAttribute = element.ID.Split('_');
            if (elementAttribute.Length != 3)
            {
                return 0;
            }
            return int.Parse(elementAttribute[2]);
        }

        /// <summary>
        /// Order matters here. In the master group, a UID of 0x8001 (32769) or higher is SubMaster
        /// even with a replacement tag; below that, the tag makes the key Replacement, and
        /// otherwise it is Master. Keys in any other group are Normal.
        /// </summary>
        private CKeyType GetProgrammableCKeyType(XMLElectronicKey element)
        {
            if (GetCKeyCLIQGroup(element) == MasterCKeyGroup.Value)
            {
                if (GetCKeyCLIQUID(element) >= 0x8001)
                {
                    return CKeyType.SubMaster;
                }
                if (ContainsReplacementTag(element))
                {
                    return CKeyType.Replacement;
                }
                return CKeyType.Master;
            }
            else
            {
                return CKeyType.Normal;
            }
        }

        /// <summary>
        /// Compares each tag exactly and case-sensitively, returns on the first match, and gives
        /// false for a key with no tags.
        /// </summary>
        private bool ContainsReplacementTag(XMLElectronicKey element)
        {
            for (int i = 0; i < element.Tags.Count; i++)
            {
                if (element.Tags[i].Tag == "$:REPLACEMENT")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Update uses this count of the keys already stored for the system as its starting value.
        /// </summary>
        private int GetCKeysCount(int idSystem)
        {
            return ServiceLocator.Current.GetService<ICKeysService>().GetCKeysBySystem(idSystem).Count;
        }

        /// <summary>
        /// Tries two lookups: first by CLIQ group and UID through the transceiver, then, if nothing
        /// was found, by the packed external ID, so a key stored under either identity is matched.
        /// int.Parse throws if the group or UID part is not numeric.
        /// </summary>
        private CKey GetCKeyByCLIQOIdentity(string identificator)
        {
            ICKeysService ckeysService = ServiceLocator.Current.GetService<ICKeysService>();

            // Get CLIQ information
            string[] elementAttribute = identificator.Split('_');
            if (elementAttribute.Length != 3)
            {
                return null;
            }
            // Generate external ID to ensure it can be identified on importing
            string externalId = GenerateExternalId(int.Parse(elementAttribute[1]), int.Parse(elementAttribute[2]));

            // Search in db
            CKey ck = ServiceLocator.Current.GetService<ICKeysTransceiver>().GetCKeyByCLIQOIdentity(AdapterContext.IDSystem, int.Parse(elementAttribute[1]), int.Parse(elementAttribute[2]));

            if (ck == null)
            {
                ck = ckeysService.GetCKeyByExternalID(AdapterContext.IDSystem, externalId);
            }

            return ck;
        }

        /// <summary>
        /// Packs the group into the upper 16 bits and the UID into the lower 16 bits and returns
        /// the decimal text. Group 3 and UID 17 give (3 &lt;&lt; 16) | 17 = 196608 + 17 = 196625,
        /// so "196625". The two halves stay separate only while the UID fits in 16 bits.
        /// </summary>
        private string GenerateExternalId(int group, int uid)
        {
            // Use 32 bits number to create so the highet 16 bits are used for group, the lower 16 bits used for uid
            uint highPart = (uint)group << 16;
            uint lowPart = (uint)uid;

            return (highPart | lowPart).ToString();
        }

        /// <summary>
        /// Records an import issue with the element's marking, XML identity, reason, field name and
        /// rejected value. It does not stop the import; the caller decides whether to skip the
        /// element.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity, FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            AdapterContext.Issues.Issues.Add(new FileFormatsImportIssue(elementType, marking, elementIdentity, reason, fieldName, value));
        }

        /// <summary>
        /// Maps ASIC_1, ASIC_2 and GEN_3 to 1, 2 and 3; any other value is stored as 0.
        /// </summary>
        private byte GetCKeyASICVersion(XMLElectronicKey element)
        {
            if (element.ASICVersion == XMLASICVersion.ASIC_1)
            {
                return 1;
            }
            else if (element.ASICVersion == XMLASICVersion.ASIC_2)
            {
                return 2;
            }
            else if (element.ASICVersion == XMLASICVersion.GEN_3)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Copies major, minor and stamp from the XML firmware version into a new FirmwareVersion.
        /// </summary>
        private FirmwareVersion GetCKeyFirmwareVersion(XMLElectronicKey element)
        {
            return new FirmwareVersion()
            {
                Major = element.Firmware.Version.Major,
                Minor = element.Firmware.Version.Minor,
                Stamp = element.Firmware.Version.Stamp
            };
        }

        #endregion
    }
}
