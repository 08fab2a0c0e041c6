/*
 * Imports the electronic-key records of a parsed SGUFI file into the system's key store. Save
 * creates a new ElectronicKey for each record. Update first looks for a matching stored key, by
 * external ID or by CLIQ group and UID, and then either creates the key or refreshes only selected
 * fields. Both methods sort the records by KeyPosition, report progress and check for cancellation
 * once per record, and resolve key lines, products and firmware through the dictionaries in
 * AdapterContext.ImportedData.Lookups. A record whose values can't be mapped is skipped through
 * SkipElement, while a bad PID or a missing firmware stops the whole run. The private helpers turn
 * the file's numeric codes for device type, function code, validity mode and schedule minutes into
 * model values.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;
using System;
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Managers.Logs;
using ElvoTor.Utils;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Types.Schedules;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.CustomExceptions.Firmwares;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.Types;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Keeps no fields of its own. All shared state lives in the SGUFIAdapterContext given to the
    /// constructor: the imported data and its lookups, the system ID, the counters and the issue
    /// list.
    /// </summary>
    public class SGUFIELSElectronicKeysAdapter : SGUFIELSAdapterBase
    {
        /// <summary>
        /// The context is only passed to the base class. Every later call reads and changes state
        /// through AdapterContext.
        /// </summary>
        public SGUFIELSElectronicKeysAdapter(SGUFIAdapterContext context) : base(context) { }

        public void Save()
        {
            // The count is taken before sorting. Sorting reorders the list in place but never
            // changes its length, so the count stays valid as the loop bound.
            int count = AdapterContext.ImportedData.ElectronicKeys.Count;

            // Sorts the shared ImportedData list itself, not a copy. Keys are therefore created,
            // and given IDs, in KeyPosition order. Example: records at positions 3, 1, 2 are
            // handled as 1, 2, 3. The index used in the catch block also refers to this sorted
            // order.
            AdapterContext.ImportedData.ElectronicKeys.Sort((x, y) => x.KeyPosition.CompareTo(y.KeyPosition));

            // Sets up the SaveELS progress bar with range 0..count and a current value of 0 before
            // any record is handled.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, count, 0);

            // Declared outside the try block so the catch block can name the record that was being
            // processed when the exception was raised.
            int index = 0;

            try
            {
                for (index = 0; index < count; index++)
                {
                    // Cancellation is checked at the top of each iteration, before any work on
                    // that record.
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);

                    // Reports index + 1, so the bar reads 1 while the first record is handled and
                    // reaches count on the last one.
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, count, index + 1);

                    SGUFISectionElectronicKeys_1_21 key = AdapterContext.ImportedData.ElectronicKeys[index];

                    ElectronicKey electronicKey = new ElectronicKey();

                    electronicKey.IDSystem = AdapterContext.IDSystem;

                    // A non-positive PID ends the whole import rather than skipping one record.
                    // The exception is logged here and thrown. The catch block below then logs the
                    // record's mark and PID and throws it on.
                    if (key.PID <= 0)
                    {
                        LogManager.LogException(new ElectronicKeysImportingInvalidDataException(key.IDElec.ToString(), Properties.Resources.InvalidPID, key.IDElec.ToString()));
                        throw new ElectronicKeysImportingInvalidDataException(key.IDElec.ToString(), Properties.Resources.InvalidPID, key.IDElec.ToString());
                    }

                    // IDs come from the running maximum in Lookups, and the counter is raised at
                    // once. The ID is taken before any of the skip checks below. Example: with a
                    // maximum of 10, a record skipped for a missing key line still uses 11, and
                    // the next saved key gets 12.
                    electronicKey.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDElectronicKey + 1;
                    AdapterContext.ImportedData.Lookups.IDs.MaxIDElectronicKey += 1;
                    // Stores the file PID as text. Update later finds this same key again by
                    // passing key.PID.ToString() to GetElectronicKeyByExternalID.
                    electronicKey.IDExternal = key.PID.ToString();

                    // Translates the file's mechanical position PID into an internal key-line ID.
                    // If there is no mapping, the record is skipped and reported by its KeyMark
                    // and IDElec, because the new key's own fields are not filled yet.
                    if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(key.PIDMechPos, out int idKeyLine))
                    {
                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, key.KeyMark, key.IDElec.ToString(), FileFormatsImportIssueReason.CannotFindKeyLine, LanguageManager[Properties.Resources.btKeyLines], key.PIDMechPos.ToString());
                        continue;
                    }

                    electronicKey.IDKeyLine = idKeyLine;
                    // The file's group PID is stored unchanged here. Update instead looks the
                    // group up in KeyGroupsToUpdateAccesses and stores that group's ID.
                    electronicKey.IDKeyGroup = key.PIDGroup;
                    // Each text field goes through GetString with its column size from
                    // DataModelSizes. Notes is passed without a size.
                    electronicKey.Name = GetString(key.KeyName, DataModelSizes.ElectronicKeys.Name);
                    electronicKey.Marking = GetString(key.KeyMark, DataModelSizes.ElectronicKeys.Marking);
                    electronicKey.AltMarking = GetString(key.AltKeyMark, DataModelSizes.ElectronicKeys.AltMarking);
                    electronicKey.Notes = GetString(key.AddInfo);
                    // A new key is never assigned to a holder or hand-out. It starts InStock and
                    // becomes Planned only when the file marks it FuturePlanned.
                    electronicKey.IDKeyHolder = 0;
                    electronicKey.IDHandOut = 0;
                    electronicKey.Status = KeyStatus.InStock;

                    if (key.FuturePlanned)
                    {
                        electronicKey.Status = KeyStatus.Planned;
                    }

                    // Only device codes 1 and 3 give a usable type. Code 2, or any unknown code,
                    // gives None, and the record is then skipped.
                    electronicKey.DeviceType = GetElectronicKeyDeviceType(key.DeviceType, key.Quartz);

                    if (electronicKey.DeviceType == KeyDeviceType.None)
                    {
                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgKeyDeviceType], electronicKey.DeviceType.ToString());
                        continue;
                    }

                    // ASIC generation is 1 by default and 2 only when the file's ASIC2 flag is
                    // set.
                    electronicKey.ASICVersion = 1;

                    if (key.ASIC2)
                    {
                        electronicKey.ASICVersion = 2;
                    }

                    // The function code is taken from the same raw device code. Only NormalKey and
                    // DynamicKey get past the check below. None, Unknown and IndustrialKey cause a
                    // skip.
                    electronicKey.CLIQFCode = GetCLIQFCode(key.DeviceType);

                    if ((electronicKey.CLIQFCode == CLIQAPIFCode.None) || (electronicKey.CLIQFCode == CLIQAPIFCode.Unknown) || (electronicKey.CLIQFCode == CLIQAPIFCode.IndustrialKey))
                    {
                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgCLIQFCode], electronicKey.CLIQFCode.ToString());
                        continue;
                    }

                    electronicKey.ProgrammedMode = GetProgrammingMode(key.ProgrammedMode);

                    // Only Unknown and Functional programming modes are accepted. The group and UID
                    // checks below apply only to Functional keys, and an Unknown key may carry zero
                    // values.
                    if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Unknown)
                    {
                        if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgKeyProgrammedMode], electronicKey.ProgrammedMode.ToString());
                            continue;
                        }
                    }

                    // Copied for every key. It must be positive only when the programming mode is
                    // Functional, so an Unknown-mode key may keep 0 here.
                    electronicKey.CLIQGroup = key.HWGRID;

                    if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                    {
                        if (electronicKey.CLIQGroup <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgCLIQGroup], electronicKey.CLIQGroup.ToString());
                            continue;
                        }
                    }

                    // Same rule as the group: the hardware UID must be positive only for
                    // Functional keys.
                    electronicKey.CLIQUID = key.HWUID;

                    if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                    {
                        if (electronicKey.CLIQUID <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgCLIQUID], electronicKey.CLIQUID.ToString());
                            continue;
                        }
                    }

                    // The hardware product PID is used first. When it is 0, 999999999 or
                    // 999999998, the plain PIDElecProduct is used instead. Example:
                    // PIDElecProductHW 0 and PIDElecProduct 42 leads to a lookup of 42.
                    int pidElectronicProduct = key.PIDElecProductHW;

                    switch (pidElectronicProduct)
                    {
                        case 0:
                        case 999999999:
                        case 999999998:
                            pidElectronicProduct = key.PIDElecProduct;
                            break;
                    }

                    // If both product PIDs give a value of 0 or less, no lookup is made and the
                    // size limits keep their defaults. The record is not skipped in that case. A
                    // positive PID that is missing from the dictionary does cause a skip.
                    if (pidElectronicProduct > 0)
                    {
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(pidElectronicProduct, out SGUFISectionElectronicProducts_1_20 electronicProduct))
                        {
                            // The LOAL size is taken only for dynamic keys. Schedule and LOT sizes
                            // are copied for every device type.
                            if (electronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                electronicKey.LOALMaxSize = electronicProduct.LSLouk;
                            }

                            electronicKey.ScheduleMaxSize = electronicProduct.LSATBuf;
                            electronicKey.LOTMaxSize = electronicProduct.LSLoak;
                        }
                        else
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[Properties.Resources.tcBtElectronicProducts], pidElectronicProduct.ToString());
                            continue;
                        }
                    }

                    // The firmware fallback applies to 0 and 999999999 only, not to 999999998 as
                    // the product fallback does.
                    int pidFirmware = key.PIDFirmwareHW;

                    if ((pidFirmware == 0) || (pidFirmware == 999999999))
                    {
                        pidFirmware = key.PIDFirmware;
                    }

                    // A positive firmware PID that isn't in DictionaryFirmwares stops the whole
                    // import with a logged exception, unlike a missing product, which only skips
                    // the record.
                    if (pidFirmware > 0)
                    {
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(pidFirmware, out SGUFISectionFirmwares_1_15 firmware))
                        {
                            electronicKey.FirmwareVersion = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                        }
                        else
                        {
                            LogManager.LogException(new FirmwaresMissingFirmwareException(Properties.Resources.FirmwareException, key.PID.ToString(), Properties.Resources.FirmwareNo, pidFirmware.ToString()));
                            throw new FirmwaresMissingFirmwareException(Properties.Resources.FirmwareException, key.PID.ToString(), Properties.Resources.FirmwareNo, pidFirmware.ToString());
                        }
                    }
                    else
                    {
                        // With no usable firmware PID, the key gets the parameterless
                        // FirmwareVersion.
                        electronicKey.FirmwareVersion = new FirmwareVersion();
                    }

                    // Starts out false and becomes true only when the weekday schedule read from
                    // the file has information.
                    electronicKey.UseSchedule = false;

                    // Normal keys carry no schedule at all. Every other device type gets a
                    // Standard schedule built from the file's weekday fields.
                    if (electronicKey.DeviceType == KeyDeviceType.NormalKey)
                    {
                        electronicKey.ScheduleMode = KeyScheduleMode.None;
                        electronicKey.ScheduleData = null;
                    }
                    else
                    {
                        electronicKey.ScheduleMode = KeyScheduleMode.Standard;
                        electronicKey.ScheduleData = GetStandardSchedule(key);

                        if (((KeyStandardSchedule)electronicKey.ScheduleData).HasInformation())
                        {
                            electronicKey.UseSchedule = true;
                        }
                    }

                    // Only FromTo keeps the file's start and end times. Always, Never and an
                    // unmapped None all clear both dates.
                    electronicKey.ValidityMode = GetValidityMode(key);

                    if (electronicKey.ValidityMode != KeyValidityMode.FromTo)
                    {
                        electronicKey.ValidityFrom = null;
                        electronicKey.ValidityTo = null;
                    }
                    else
                    {
                        electronicKey.ValidityFrom = key.TimeInfoStartWork;
                        electronicKey.ValidityTo = key.TimeInfoEndWork;
                    }

                    // A non-normal key with no weekday schedule has its empty schedule replaced by
                    // a full-access one unless its validity is Never. UseSchedule stays false.
                    // Example: device code 3, no weekday flags and work mode 1 (Always) gives full
                    // access. Work mode 5 (Never) keeps the empty schedule.
                    if (!electronicKey.UseSchedule)
                    {
                        if (electronicKey.ValidityMode != KeyValidityMode.Never)
                        {
                            if (electronicKey.DeviceType != KeyDeviceType.NormalKey)
                            {
                                KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();
                                electronicKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                            }
                        }
                    }

                    // A normal key can't have a From–To validity, so such a record is skipped with
                    // its own reason code after all the fields above were filled.
                    if (electronicKey.DeviceType == KeyDeviceType.NormalKey)
                    {
                        if (electronicKey.ValidityMode == KeyValidityMode.FromTo)
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.E1KeyValidityFromTo, LanguageManager[Properties.Resources.msgKeyValidityMode], electronicKey.ValidityMode.ToString());
                            continue;
                        }
                    }

                    // Daylight-saving dates are copied only when the file marks DST active.
                    // Otherwise both are cleared.
                    if (key.TimeInfoDSTActive)
                    {
                        electronicKey.DSTSummer = key.TimeInfoDSTSummer;
                        electronicKey.DSTWinter = key.TimeInfoDSTWinter;
                    }
                    else
                    {
                        electronicKey.DSTSummer = null;
                        electronicKey.DSTWinter = null;
                    }

                    // The article number is the catalog product name found by GetCatalogPartNo,
                    // cut to the column size. It is often empty.
                    electronicKey.ArticleNumber = GetString(GetCatalogPartNo(key), DataModelSizes.ElectronicKeys.ArticleNumber);

                    // The key is stored before the creation event and the business log entry are
                    // written, so both refer to a key that already exists.
                    ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().CreateElectronicKey(electronicKey);

                    // ImportedElectronicKeys and Issues.ImportedCount are raised only for stored
                    // keys. Skipped records are reported through SkipElement instead.
                    AdapterContext.ImportedElectronicKeys += 1;

                    ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyImportCreationEvent(electronicKey, DateTime.Now, AdapterContext.MasterCKey);

                    ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                    // The business log identifies the key by company code, system number, function
                    // code, CLIQ group and UID, and records the action as Import.
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Properties.Resources.btElectronicKeys, LogBusinessEntityType.ElectronicKey, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.Import));

                    AdapterContext.Issues.ImportedCount += 1;
                }
            }
            catch (Exception ex)
            {
                // Logs the mark and PID of the record at the current index in the sorted list,
                // then throws the same exception on to the caller. Keys created before the failure
                // stay created.
                LogManager.LogError("SGUFIELSElectronicKeysAdapter Exception: " + AdapterContext.ImportedData.ElectronicKeys[index].KeyMark + " (PID: " + AdapterContext.ImportedData.ElectronicKeys[index].PID);
                throw ex;
            }
        }

        /// <summary>
        /// Merges the file into an existing system. Only new or still-Planned keys take most values
        /// from the file. Other matched keys keep their stored data and only have empty or zero
        /// fields filled in. Every processed key is registered in ElectronicKeysToUpdateAccesses.
        /// </summary>
        public void Update()
        {
            // Both services are resolved once and reused for every record.
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            int count = AdapterContext.ImportedData.ElectronicKeys.Count;

            // Same in-place sort by KeyPosition as in Save, so records are matched and new IDs are
            // assigned in position order.
            AdapterContext.ImportedData.ElectronicKeys.Sort((x, y) => x.KeyPosition.CompareTo(y.KeyPosition));

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, count, 0);

            int index = 0;

            try
            {
                for (index = 0; index < count; index++)
                {
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);

                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, count, index + 1);

                    SGUFISectionElectronicKeys_1_21 key = AdapterContext.ImportedData.ElectronicKeys[index];

                    bool isNew = false;
                    bool isPlanned = false;

                    // The first match is by the external ID that Save stored as the PID text.
                    ElectronicKey electronicKey = electronicKeysService.GetElectronicKeyByExternalID(AdapterContext.IDSystem, key.PID.ToString());

                    if (electronicKey == null)
                    {
                        // A second match by CLIQ group and UID is tried only when the external ID
                        // finds nothing and both hardware values are non-zero.
                        if (key.HWGRID != 0)
                        {
                            if (key.HWUID != 0)
                            {
                                electronicKey = electronicKeysService.GetElectronicKeyByCLIQOIdentity(AdapterContext.IDSystem, key.HWGRID, key.HWUID);
                            }
                        }
                    }

                    // With no match, a fresh key is built. Otherwise isPlanned records whether the
                    // stored key is still Planned, which decides below whether file values may
                    // overwrite stored ones.
                    if (electronicKey == null)
                    {
                        isNew = true;
                        electronicKey = new ElectronicKey();
                    }
                    else
                    {
                        isPlanned = electronicKey.Status == KeyStatus.Planned;
                    }

                    if (isNew)
                    {
                        electronicKey.IDSystem = AdapterContext.IDSystem;
                    }

                    if (isNew)
                    {
                        // New IDs come from the system counter service here, not from the Lookups
                        // counter that Save uses. As in Save, the ID is drawn before later checks
                        // can skip the record.
                        electronicKey.ID = systemCountersService.GetNextIDElectronicKey(electronicKey.IDSystem);
                        systemCountersService.UpdateSystemCounters();
                    }

                    if (isNew)
                    {
                        // Only new keys get the PID as external ID. A key matched by CLIQ group
                        // and UID keeps the external ID it already had.
                        electronicKey.IDExternal = key.PID.ToString();
                    }

                    // The key line is overwritten for every matched key, not only for new ones. A
                    // missing mapping skips the record.
                    if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(key.PIDMechPos, out int idKeyLine))
                    {
                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, key.KeyMark, key.IDElec.ToString(), FileFormatsImportIssueReason.CannotFindKeyLine, LanguageManager[Properties.Resources.btKeyLines], key.PIDMechPos.ToString());
                        continue;
                    }

                    electronicKey.IDKeyLine = idKeyLine;

                    // The group must have been loaded into KeyGroupsToUpdateAccesses. The stored
                    // value is that group's ID, not the file PID.
                    if (!AdapterContext.ImportedData.Lookups.KeyGroupsToUpdateAccesses.TryGetValue(key.PIDGroup, out KeyGroup keyGroup))
                    {
                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, key.KeyMark, key.IDElec.ToString(), FileFormatsImportIssueReason.CannotFindKeyGroup, LanguageManager[Properties.Resources.KeyGroupToUpdateAccessesWasNotFound], key.PIDGroup.ToString());
                        continue;
                    }

                    electronicKey.IDKeyGroup = keyGroup.ID;

                    // Rule for the text fields: an existing key that isn't Planned keeps a
                    // non-empty stored value and is filled from the file only when the field is
                    // empty. New and Planned keys always take the file value. Example: a stored
                    // InStock key named A stays A, while a Planned one is renamed from the file.
                    if (!isNew && !isPlanned)
                    {
                        if (IsEmptyField(electronicKey.Name))
                        {
                            electronicKey.Name = GetString(key.KeyName, DataModelSizes.ElectronicKeys.Name);
                        }
                    }
                    else
                    {
                        electronicKey.Name = GetString(key.KeyName, DataModelSizes.ElectronicKeys.Name);
                    }

                    if (!isNew && !isPlanned)
                    {
                        if (IsEmptyField(electronicKey.Marking))
                        {
                            electronicKey.Marking = GetString(key.KeyMark, DataModelSizes.ElectronicKeys.Marking);
                        }
                    }
                    else
                    {
                        electronicKey.Marking = GetString(key.KeyMark, DataModelSizes.ElectronicKeys.Marking);
                    }

                    if (!isNew && !isPlanned)
                    {
                        if (IsEmptyField(electronicKey.AltMarking))
                        {
                            electronicKey.AltMarking = GetString(key.AltKeyMark, DataModelSizes.ElectronicKeys.AltMarking);
                        }
                    }
                    else
                    {
                        electronicKey.AltMarking = GetString(key.AltKeyMark, DataModelSizes.ElectronicKeys.AltMarking);
                    }

                    if (!isNew && !isPlanned)
                    {
                        if (IsEmptyField(electronicKey.Notes))
                        {
                            electronicKey.Notes = GetString(key.AddInfo);
                        }
                    }
                    else
                    {
                        electronicKey.Notes = GetString(key.AddInfo);
                    }

                    // Holder and hand-out are cleared only for new keys, so existing assignments
                    // survive the update.
                    if (isNew)
                    {
                        electronicKey.IDKeyHolder = 0;
                    }

                    if (isNew)
                    {
                        electronicKey.IDHandOut = 0;
                    }

                    // A new key gets InStock, or Planned when the file says FuturePlanned. A
                    // Planned key is moved to InStock once the file no longer plans it. A stored
                    // key that isn't Planned never has its status changed, so it never goes back
                    // to Planned.
                    if (isNew)
                    {
                        electronicKey.Status = KeyStatus.InStock;

                        if (key.FuturePlanned)
                        {
                            electronicKey.Status = KeyStatus.Planned;
                        }
                    }
                    else if (isPlanned) // If the key was previously planned...
                    {
                        if (!key.FuturePlanned) // ...and now the key is no longer planned...
                        {
                            electronicKey.Status = KeyStatus.InStock; // ...the key status needs to be changed.
                        }
                    }

                    // The device type is taken from the file only when the key has none. A stored
                    // device type is never replaced.
                    if (electronicKey.DeviceType == KeyDeviceType.None)
                    {
                        electronicKey.DeviceType = GetElectronicKeyDeviceType(key.DeviceType, key.Quartz);

                        if (electronicKey.DeviceType == KeyDeviceType.None)
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgKeyDeviceType], electronicKey.DeviceType.ToString());
                            continue;
                        }
                    }

                    // The function code is recomputed for new and Planned keys, or when none is
                    // stored, with the same accepted codes as in Save.
                    if (isNew || isPlanned || electronicKey.CLIQFCode == CLIQAPIFCode.None)
                    {
                        electronicKey.CLIQFCode = GetCLIQFCode(key.DeviceType);

                        if ((electronicKey.CLIQFCode == CLIQAPIFCode.None) || (electronicKey.CLIQFCode == CLIQAPIFCode.Unknown) || (electronicKey.CLIQFCode == CLIQAPIFCode.IndustrialKey))
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgCLIQFCode], electronicKey.CLIQFCode.ToString());
                            continue;
                        }
                    }

                    // The programming mode is read from the file only when the stored mode isn't
                    // Functional and the raw file code is 5. Any other raw code leaves the stored
                    // mode as it is, and a Functional key always stays Functional.
                    if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                    {
                        if (key.ProgrammedMode == 5)
                        {
                            electronicKey.ProgrammedMode = GetProgrammingMode(key.ProgrammedMode);

                            if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Unknown)
                            {
                                if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                                {
                                    SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgKeyProgrammedMode], electronicKey.ProgrammedMode.ToString());
                                    continue;
                                }
                            }
                        }
                    }

                    // Group and UID are filled from the file only when the stored value is 0 or
                    // below. After filling, a Functional key still needs a positive value or the
                    // record is skipped.
                    if (electronicKey.CLIQGroup <= 0)
                    {
                        electronicKey.CLIQGroup = key.HWGRID;

                        if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                        {
                            if (electronicKey.CLIQGroup <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgCLIQGroup], electronicKey.CLIQGroup.ToString());
                                continue;
                            }
                        }
                    }

                    if (electronicKey.CLIQUID <= 0)
                    {
                        electronicKey.CLIQUID = key.HWUID;

                        if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                        {
                            if (electronicKey.CLIQUID <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[Properties.Resources.msgCLIQUID], electronicKey.CLIQUID.ToString());
                                continue;
                            }
                        }
                    }

                    // Same product fallback as Save. When the product is found, its size limits
                    // are refreshed for every matched key, not only for new ones.
                    int pidElectronicProduct = key.PIDElecProductHW;

                    switch (pidElectronicProduct)
                    {
                        case 0:
                        case 999999999:
                        case 999999998:
                            pidElectronicProduct = key.PIDElecProduct;
                            break;
                    }

                    if (pidElectronicProduct > 0)
                    {
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(pidElectronicProduct, out SGUFISectionElectronicProducts_1_20 electronicProduct))
                        {
                            if (electronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                electronicKey.LOALMaxSize = electronicProduct.LSLouk;
                            }

                            electronicKey.ScheduleMaxSize = electronicProduct.LSATBuf;
                            electronicKey.LOTMaxSize = electronicProduct.LSLoak;
                        }
                        else
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[Properties.Resources.tcBtElectronicProducts], pidElectronicProduct.ToString());
                            continue;
                        }
                    }

                    // The firmware is refreshed when the ASIC generation changes in either
                    // direction. Example: stored 1 with ASIC2 set, or stored 2 with ASIC2 clear.
                    // Stored 2 with ASIC2 set does not trigger a refresh here.
                    bool changeFirmwareVersion = false;

                    if (((electronicKey.ASICVersion <= 1) && key.ASIC2) || ((electronicKey.ASICVersion == 2) && !key.ASIC2))
                    {
                        changeFirmwareVersion = true;
                    }

                    // A stored firmware of 0.0.0 also triggers a refresh. So does a new key, in
                    // the check below.
                    if (electronicKey.FirmwareVersion.Major == 0)
                    {
                        if (electronicKey.FirmwareVersion.Minor == 0)
                        {
                            if (electronicKey.FirmwareVersion.Stamp == 0)
                            {
                                changeFirmwareVersion = true;
                            }
                        }
                    }

                    if (changeFirmwareVersion || isNew)
                    {
                        electronicKey.ASICVersion = 1;

                        if (key.ASIC2)
                        {
                            electronicKey.ASICVersion = 2;
                        }

                        // Same firmware fallback and the same fatal missing-firmware case as in
                        // Save, but reached only when a refresh is due.
                        int pidFirmware = key.PIDFirmwareHW;

                        if ((pidFirmware == 0) || (pidFirmware == 999999999))
                        {
                            pidFirmware = key.PIDFirmware;
                        }

                        if (pidFirmware > 0)
                        {
                            if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(pidFirmware, out SGUFISectionFirmwares_1_15 firmware))
                            {
                                electronicKey.FirmwareVersion = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                            }
                            else
                            {
                                LogManager.LogException(new FirmwaresMissingFirmwareException(Properties.Resources.FirmwareException, key.PID.ToString(), Properties.Resources.FirmwareNo, pidFirmware.ToString()));
                                throw new FirmwaresMissingFirmwareException(Properties.Resources.FirmwareException, key.PID.ToString(), Properties.Resources.FirmwareNo, pidFirmware.ToString());
                            }
                        }
                        else
                        {
                            electronicKey.FirmwareVersion = new FirmwareVersion();
                        }
                    }

                    // New and Planned keys have their schedule rebuilt from the file in the same
                    // way as Save. Other keys keep their schedule. Their UseSchedule can only be
                    // switched off, when the stored Standard or Advanced schedule holds no
                    // information, and is never switched on.
                    if (isNew || isPlanned)
                    {
                        if (electronicKey.DeviceType == KeyDeviceType.NormalKey)
                        {
                            electronicKey.ScheduleMode = KeyScheduleMode.None;
                            electronicKey.ScheduleData = null;
                        }
                        else
                        {
                            electronicKey.ScheduleMode = KeyScheduleMode.Standard;
                            electronicKey.ScheduleData = GetStandardSchedule(key);

                            if (((KeyStandardSchedule)electronicKey.ScheduleData).HasInformation())
                            {
                                electronicKey.UseSchedule = true;
                            }
                            else
                            {
                                electronicKey.UseSchedule = false;
                            }
                        }
                    }
                    else
                    {
                        if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                        {
                            if (!((KeyStandardSchedule)electronicKey.ScheduleData).HasInformation())
                            {
                                electronicKey.UseSchedule = false;
                            }
                        }

                        // Advanced schedules are cast to KeyAdvancedSchedule. Any other schedule
                        // mode leaves UseSchedule as stored.
                        if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                        {
                            if (!((KeyAdvancedSchedule)electronicKey.ScheduleData).HasInformation())
                            {
                                electronicKey.UseSchedule = false;
                            }
                        }
                    }

                    // Validity dates and the full-access fallback follow the same rules as Save,
                    // but only for new and Planned keys. Other keys keep their stored validity.
                    if (isNew || isPlanned)
                    {
                        electronicKey.ValidityMode = GetValidityMode(key);

                        if (electronicKey.ValidityMode != KeyValidityMode.FromTo)
                        {
                            electronicKey.ValidityFrom = null;
                            electronicKey.ValidityTo = null;
                        }
                        else
                        {
                            electronicKey.ValidityFrom = key.TimeInfoStartWork;
                            electronicKey.ValidityTo = key.TimeInfoEndWork;
                        }

                        if (!electronicKey.UseSchedule)
                        {
                            if (electronicKey.ValidityMode != KeyValidityMode.Never)
                            {
                                if (electronicKey.DeviceType != KeyDeviceType.NormalKey)
                                {
                                    KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();
                                    electronicKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                                }
                            }
                        }
                    }

                    // The From–To ban for normal keys is checked only for new keys. A Planned
                    // normal key whose new validity is FromTo is not skipped.
                    if (isNew)
                    {
                        if (electronicKey.DeviceType == KeyDeviceType.NormalKey)
                        {
                            if (electronicKey.ValidityMode == KeyValidityMode.FromTo)
                            {
                                SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.E1KeyValidityFromTo, LanguageManager[Properties.Resources.msgKeyValidityMode], electronicKey.ValidityMode.ToString());
                                continue;
                            }
                        }
                    }

                    // DST dates are set only for new keys. Existing keys, Planned ones included,
                    // keep their stored DST values.
                    if (isNew)
                    {
                        if (key.TimeInfoDSTActive)
                        {
                            electronicKey.DSTSummer = key.TimeInfoDSTSummer;
                            electronicKey.DSTWinter = key.TimeInfoDSTWinter;
                        }
                        else
                        {
                            electronicKey.DSTSummer = null;
                            electronicKey.DSTWinter = null;
                        }
                    }

                    // The article number follows the same fill-if-empty rule as the text fields
                    // above.
                    if (!isNew && !isPlanned)
                    {
                        if (IsEmptyField(electronicKey.ArticleNumber))
                        {
                            electronicKey.ArticleNumber = GetString(GetCatalogPartNo(key), DataModelSizes.ElectronicKeys.ArticleNumber);
                        }
                    }
                    else
                    {
                        electronicKey.ArticleNumber = GetString(GetCatalogPartNo(key), DataModelSizes.ElectronicKeys.ArticleNumber);
                    }

                    ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                    // A new key is created, counted in ImportedElectronicKeys and
                    // Issues.ImportedCount, given a creation event and logged as ImportExtension.
                    // Updated keys are not counted.
                    if (isNew)
                    {
                        electronicKeysService.CreateElectronicKey(electronicKey);

                        AdapterContext.ImportedElectronicKeys += 1;

                        ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyImportCreationEvent(electronicKey, DateTime.Now, AdapterContext.MasterCKey);

                        logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Properties.Resources.btElectronicKeys, LogBusinessEntityType.ElectronicKey, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.ImportExtension));

                        AdapterContext.Issues.ImportedCount += 1;
                    }
                    else
                    {
                        IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();

                        // For an existing key, the old creation event is deleted first and then
                        // generated again with the current time, before the key is saved with
                        // UpdateElectronicKey. It is logged as UpdateExtension.
                        eventActions.DeleteElectroniKeyImportCreationEvent(electronicKey, false); // No need to recreate all access defintions.
                        eventActions.GenerateElectronicKeyImportCreationEvent(electronicKey, DateTime.Now, AdapterContext.MasterCKey);

                        electronicKeysService.UpdateElectronicKey(electronicKey);

                        logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, Properties.Resources.btElectronicKeys, LogBusinessEntityType.ElectronicKey, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.UpdateExtension));
                    }

                    // Every key that reaches this point, new or updated, is registered under its
                    // file PID. Records skipped above are not registered.
                    AdapterContext.ImportedData.Lookups.ElectronicKeysToUpdateAccesses.Add(key.PID, electronicKey);
                }
            }
            catch (Exception ex)
            {
                // Same failure logging as in Save. Keys already created or updated before the
                // failing record stay as they are.
                LogManager.LogError("SGUFIELSElectronicKeysAdapter Exception: " + AdapterContext.ImportedData.ElectronicKeys[index].KeyMark + " (PID: " + AdapterContext.ImportedData.ElectronicKeys[index].PID);
                throw ex;
            }
        }

        /// <summary>
        /// Maps raw device code 1 to QuartzKey when the quartz flag is set and to NormalKey
        /// otherwise, and code 3 to DynamicKey. Code 2 and every other value give None, which both
        /// callers treat as a reason to skip. The quartz flag matters only for code 1.
        /// </summary>
        private KeyDeviceType GetElectronicKeyDeviceType(short deviceType, bool quartz)
        {
            switch (deviceType)
            {
                case 1:
                    if (quartz)
                    {
                        return KeyDeviceType.QuartzKey;
                    }

                    return KeyDeviceType.NormalKey;
                case 2:
                    return KeyDeviceType.None;
                case 3:
                    return KeyDeviceType.DynamicKey;
            }

            return KeyDeviceType.None;
        }

        /// <summary>
        /// Uses the same raw codes as the device type, but the quartz flag plays no part, so quartz
        /// keys also get NormalKey. Code 2 gives IndustrialKey, which callers reject.
        /// </summary>
        private CLIQAPIFCode GetCLIQFCode(short deviceType)
        {
            switch (deviceType)
            {
                case 1:
                    return CLIQAPIFCode.NormalKey;
                case 2:
                    return CLIQAPIFCode.IndustrialKey;
                case 3:
                    return CLIQAPIFCode.DynamicKey;
            }

            return CLIQAPIFCode.None;
        }

        /// <summary>
        /// Copies each weekday's enabled flag from the file. Times are set only for enabled days,
        /// through GetTime. Disabled days keep the times of a new KeyStandardSchedule. Returned as
        /// object and cast back to KeyStandardSchedule by the callers.
        /// </summary>
        private object GetStandardSchedule(SGUFISectionElectronicKeys_1_21 key)
        {
            KeyStandardSchedule keyStandardSchedule = new KeyStandardSchedule();

            keyStandardSchedule.Sunday.Enabled = key.TimeInfoScheduleSunWork;

            if (keyStandardSchedule.Sunday.Enabled)
            {
                keyStandardSchedule.Sunday.FromTime = GetTime(key.TimeInfoScheduleSunEnd);
                keyStandardSchedule.Sunday.ToTime = GetTime(key.TimeInfoScheduleSunStart);
            }

            keyStandardSchedule.Monday.Enabled = key.TimeInfoScheduleMonWork;

            if (keyStandardSchedule.Monday.Enabled)
            {
                keyStandardSchedule.Monday.FromTime = GetTime(key.TimeInfoScheduleMonEnd);
                keyStandardSchedule.Monday.ToTime = GetTime(key.TimeInfoScheduleMonStart);
            }

            keyStandardSchedule.Tuesday.Enabled = key.TimeInfoScheduleTueWork;

            if (keyStandardSchedule.Tuesday.Enabled)
            {
                keyStandardSchedule.Tuesday.FromTime = GetTime(key.TimeInfoScheduleTueEnd);
                keyStandardSchedule.Tuesday.ToTime = GetTime(key.TimeInfoScheduleTueStart);
            }

            keyStandardSchedule.Wednesday.Enabled = key.TimeInfoScheduleWedWork;

            if (keyStandardSchedule.Wednesday.Enabled)
            {
                keyStandardSchedule.Wednesday.FromTime = GetTime(key.TimeInfoScheduleWedEnd);
                keyStandardSchedule.Wednesday.ToTime = GetTime(key.TimeInfoScheduleWedStart);
            }

            keyStandardSchedule.Thursday.Enabled = key.TimeInfoScheduleThuWork;

            if (keyStandardSchedule.Thursday.Enabled)
            {
                keyStandardSchedule.Thursday.FromTime = GetTime(key.TimeInfoScheduleThuEnd);
                keyStandardSchedule.Thursday.ToTime = GetTime(key.TimeInfoScheduleThuStart);
            }

            keyStandardSchedule.Friday.Enabled = key.TimeInfoScheduleFriWork;

            if (keyStandardSchedule.Friday.Enabled)
            {
                keyStandardSchedule.Friday.FromTime = GetTime(key.TimeInfoScheduleFriEnd);
                keyStandardSchedule.Friday.ToTime = GetTime(key.TimeInfoScheduleFriStart);
            }

            keyStandardSchedule.Saturday.Enabled = key.TimeInfoScheduleSatWork;

            if (keyStandardSchedule.Saturday.Enabled)
            {
                keyStandardSchedule.Saturday.FromTime = GetTime(key.TimeInfoScheduleSatEnd);
                keyStandardSchedule.Saturday.ToTime = GetTime(key.TimeInfoScheduleSatStart);
            }

            return keyStandardSchedule;
        }

        /// <summary>
        /// Turns a count of minutes into a time on the date DateTime.MinValue. Example: 570 gives 9
        /// hours and 30 minutes, so 09:30. 1440 gives 24 hours, which is midnight of the following
        /// day.
        /// </summary>
        private DateTime? GetTime(short minutes)
        {
            byte hours = (byte)(minutes / 60);
            byte min = (byte)(minutes - (hours * 60));
            return DateTime.MinValue.AddHours(hours).AddMinutes(min);
        }

        /// <summary>
        /// Raw work modes 1 and 4 map to Always, 2 and 3 to FromTo, and 5 to Never. Any other value
        /// gives None, which callers treat like Always: the dates are cleared, and the full-access
        /// fallback still applies because it excludes only Never.
        /// </summary>
        private KeyValidityMode GetValidityMode(SGUFISectionElectronicKeys_1_21 key)
        {
            switch (key.TimeInfoWorkMode)
            {
                case 1:
                case 4:
                    return KeyValidityMode.Always;
                case 2:
                case 3:
                    return KeyValidityMode.FromTo;
                case 5:
                    return KeyValidityMode.Never;
            }

            return KeyValidityMode.None;
        }

        /// <summary>
        /// A name is looked up only when PIDCatalog is exactly -1 and PIDConfig is at least 1. In
        /// every other case the result is an empty string.
        /// </summary>
        private string GetCatalogPartNo(SGUFISectionElectronicKeys_1_21 key)
        {
            if (key.PIDCatalog != -1)
            {
                return "";
            }

            if (key.PIDConfig < 1)
            {
                return "";
            }

            int systemProductsCount = AdapterContext.ImportedData.SystemProducts.Count;

            // Linear scan of SystemProducts. The first entry with ElementType 3 and the same
            // PIDConfig wins. Empty string if none match, so GetString receives empty text and not
            // null.
            for (int i = 0; i < systemProductsCount; i++)
            {
                if (AdapterContext.ImportedData.SystemProducts[i].ElementType == 3)
                {
                    if (AdapterContext.ImportedData.SystemProducts[i].PIDConfig == key.PIDConfig)
                    {
                        return AdapterContext.ImportedData.SystemProducts[i].ProductName;
                    }
                }
            }

            return "";
        }
    }
}
