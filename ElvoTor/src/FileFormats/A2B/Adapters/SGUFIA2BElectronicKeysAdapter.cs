/*
 * Imports electronic keys from parsed SGU file data into the system. Save walks the key rows in
 * key-position order and runs each one through a chain of checks. For each row that passes, it
 * builds an ElectronicKey, creates it through the electronic keys transceiver, records the old-PID
 * mapping, and emits a creation event and a business log entry. Most failed checks report the row
 * through SkipElement and leave it uncreated, while a missing key line throws and ends the whole
 * import. The private helpers turn the file's numeric codes, per-day times and window schedules
 * into the program's enums and schedule objects. State is shared through AdapterContext: the
 * imported sections and lookup dictionaries are read, and the ID counter, import counters and
 * old-ID dictionary are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Schedules;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.Systems;
using ElvoTor.UIModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Adapter for the electronic keys section; everything it needs is reached through the
    /// AdapterContext handed to the base class.
    /// </summary>
    public class SGUFIA2BElectronicKeysAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BElectronicKeysAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Each key row is handled in one pass. Checks run in a fixed order: external number, key
        /// line, device type, function code, programming mode, group, UID, product and validity.
        /// The first failing check decides the reported reason, and the remaining fields are not
        /// read.
        /// </summary>
        public void Save()
        {
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();
            // The count is taken once and used both as the loop bound and as the progress bar
            // maximum; sorting below does not change it.
            int fromValue = AdapterContext.ImportedData.ElectronicKeys.Count;

            // Sorts the shared key list in place, so later readers of ImportedData.ElectronicKeys
            // also see it in key-position order, and IDs are handed out in that order.
            AdapterContext.ImportedData.ElectronicKeys.Sort((x, y) => x.KeyPosition.CompareTo(y.KeyPosition));

            // The progress bar runs from 0 to the number of key rows and starts at 0.
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveA2B, 0, fromValue, 0);

            for (int loop = 0; loop < fromValue; loop++)
            {
                // Cancellation is checked before each key, so a cancel request takes effect
                // between keys and never in the middle of a half-built key.
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveA2B);
                // Progress is set to loop + 1, so with 20 keys the bar reads 1 while the first key
                // is processed and 20 on the last.
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveA2B, 0, fromValue, loop + 1);

                SGUFISectionElectronicKeys_1_21 sguElectronicKey = AdapterContext.ImportedData.ElectronicKeys[loop];

                bool validElectronicKey = true;
                // A PID already in the old-ID dictionary is passed over without an issue being
                // recorded. Because a successful import adds its PID at the end of this loop, a
                // second row with the same PID in the file is ignored.
                if (AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.ContainsKey(sguElectronicKey.PID) == false)
                {
                    if (validElectronicKey)
                    {
                        ElectronicKey electronicKey = new ElectronicKey();

                        electronicKey.IDSystem = AdapterContext.IDSystem;
                        int keyLineID = 0;

                        // An external number of zero or below is reported and the row is dropped
                        // before a database ID is allocated. For example, IDElec 0 yields an issue
                        // with the key marking and the text "0".
                        if (sguElectronicKey.IDElec <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, sguElectronicKey.KeyMark, sguElectronicKey.IDElec.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["XID_ELECTRONIC_KEY_EXTERNALNUMBER"], sguElectronicKey.IDElec.ToString());
                        }
                        else
                        {
                            // The new ID is one above the running maximum, and the maximum is then
                            // raised to match. For example, with a maximum of 41, the key gets 42
                            // and the maximum becomes 42. The counter advances even if a later
                            // check skips this key.
                            electronicKey.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDElectronicKey + 1;
                            AdapterContext.ImportedData.Lookups.IDs.MaxIDElectronicKey++;
                            electronicKey.IDExternal = sguElectronicKey.IDElec.ToString();

                            // A key row must point at a key line already imported into IDKeyLines.
                            // When it does not, the exception is logged and thrown, which stops
                            // Save for every remaining key, not only this one.
                            if (AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(sguElectronicKey.PIDMechPos, out keyLineID) == false)
                            {
                                LogManager.LogException(new ElectronicKeysImportingInvalidDataException(sguElectronicKey.PIDMechPos.ToString(), LanguageManager["XID_KEYLINE_ID"], sguElectronicKey.PIDMechPos.ToString()));
                                throw new ElectronicKeysImportingInvalidDataException(sguElectronicKey.PIDMechPos.ToString(), LanguageManager["XID_KEYLINE_ID"], sguElectronicKey.PIDMechPos.ToString());
                            }

                            // keyLineID holds the value found by TryGetValue above; the throw
                            // guarantees it was found.
                            electronicKey.IDKeyLine = keyLineID;

                            // The group ID is copied straight from the file without a lookup.
                            electronicKey.IDKeyGroup = sguElectronicKey.PIDGroup;
                            // Name, marking and alternative marking are passed with their
                            // DataModelSizes limits, while Notes are passed without one.
                            electronicKey.Name = GetString(sguElectronicKey.KeyName, DataModelSizes.ElectronicKeys.Name);
                            electronicKey.Marking = GetString(sguElectronicKey.KeyMark, DataModelSizes.ElectronicKeys.Marking);
                            electronicKey.AltMarking = GetString(sguElectronicKey.AltKeyMark, DataModelSizes.ElectronicKeys.AltMarking);
                            electronicKey.Notes = GetString(sguElectronicKey.AddInfo);
                            // Holder and hand-out links start at zero even when GetKeyStatus
                            // reports the key as handed out.
                            electronicKey.IDKeyHolder = 0;
                            electronicKey.IDHandOut = 0;
                            // GetKeyStatus picks Lost, Broken, HandedOut or InStock, and a planned
                            // key overrides that status with Planned.
                            electronicKey.Status = GetKeyStatus(sguElectronicKey);
                            if (sguElectronicKey.FuturePlanned)
                            {
                                electronicKey.Status = KeyStatus.Planned;
                            }
                            // Device type 1 becomes a normal or quartz key depending on the quartz
                            // flag, and 3 becomes a dynamic key. Type 2 (industrial) and any other
                            // value give None and are reported here as a wrong value.
                            electronicKey.DeviceType = GetDeviceType(sguElectronicKey.DeviceType, sguElectronicKey.Quartz);
                            if (electronicKey.DeviceType == KeyDeviceType.None)
                            {
                                SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[A2BUtils.SectionMemberString], electronicKey.DeviceType.ToString());
                            }
                            else
                            {
                                // The function code uses the same device-type number, so a quartz
                                // key still gets CLIQAPIFCode.NormalKey.
                                electronicKey.CLIQFCode = GetCLIQFCode(sguElectronicKey.DeviceType);
                                if (electronicKey.CLIQFCode == CLIQAPIFCode.None || electronicKey.CLIQFCode == CLIQAPIFCode.IndustrialKey || electronicKey.CLIQFCode == CLIQAPIFCode.None)
                                {
                                    SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[A2BUtils.FCodeString], electronicKey.CLIQFCode.ToString());
                                }
                                else
                                {
                                    // Only Unknown and Functional programming modes are accepted;
                                    // every other mode is reported and the key is not created.
                                    electronicKey.ProgrammedMode = GetProgrammingMode(sguElectronicKey.ProgrammedMode);
                                    if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Unknown && electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                                    {
                                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[A2BUtils.ProgrammingModeString], electronicKey.ProgrammedMode.ToString());
                                    }
                                    else
                                    {
                                        // For a Functional key the hardware group must be above
                                        // zero. An Unknown-mode key may keep a group of zero or
                                        // below.
                                        electronicKey.CLIQGroup = sguElectronicKey.HWGRID;
                                        if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional && electronicKey.CLIQGroup <= 0)
                                        {
                                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[A2BUtils.GroupString], electronicKey.CLIQGroup.ToString());
                                        }
                                        else
                                        {
                                            // The same rule applies to the hardware UID: it must
                                            // be positive only when the mode is Functional.
                                            electronicKey.CLIQUID = sguElectronicKey.HWUID;
                                            if (electronicKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional && electronicKey.CLIQUID <= 0)
                                            {
                                                SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[A2BUtils.UIDString], electronicKey.CLIQUID.ToString());
                                            }
                                            else
                                            {
                                                int pid = 0;
                                                electronicKey.FirmwareVersion = new FirmwareVersion();
                                                // The main product ID is used unless it is 0 or one
                                                // of the two values listed here. In those cases the
                                                // hardware product ID is tried, but only when it is
                                                // positive.
                                                if (sguElectronicKey.PIDElecProduct != 0 && sguElectronicKey.PIDElecProduct != 999999999 && sguElectronicKey.PIDElecProduct != 999999998)
                                                {
                                                    pid = sguElectronicKey.PIDElecProduct;
                                                }
                                                else
                                                {
                                                    if (sguElectronicKey.PIDElecProductHW > 0)
                                                    {
                                                        pid = sguElectronicKey.PIDElecProductHW;
                                                    }
                                                }
                                                // pid stays 0 when neither ID is usable. The
                                                // product lookup is then skipped, the firmware keeps
                                                // its default value and the key stays valid.
                                                if (pid > 0)
                                                {
                                                    SGUFISectionElectronicProducts_1_20 sguElectronicProduct;
                                                    // A product that is found supplies the buffer sizes
                                                    // and, through its firmware ID, the firmware
                                                    // version. A product ID that is not in the
                                                    // dictionary makes the key invalid.
                                                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(pid, out sguElectronicProduct))
                                                    {
                                                        // Only dynamic keys take the LOAL size from the
                                                        // product, while every key takes the schedule and
                                                        // LOT sizes.
                                                        if (electronicKey.DeviceType == KeyDeviceType.DynamicKey)
                                                        {
                                                            electronicKey.LOALMaxSize = sguElectronicProduct.LSLouk;
                                                        }
                                                        electronicKey.ScheduleMaxSize = sguElectronicProduct.LSATBuf;
                                                        electronicKey.LOTMaxSize = sguElectronicProduct.LSLoak;
                                                        // pid is reused here to hold the firmware ID of the
                                                        // product that was found.
                                                        pid = sguElectronicProduct.PIDFirmware;
                                                        // When the product's firmware ID is zero or below,
                                                        // FirmwareVersion keeps the value created before the
                                                        // product lookup.
                                                        if (pid > 0)
                                                        {
                                                            SGUFISectionFirmwares_1_15 sguImportedDataFirmware;
                                                            // A matching firmware row supplies its major, minor
                                                            // and stamp values to the version.
                                                            if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(pid, out sguImportedDataFirmware))
                                                            {
                                                                electronicKey.FirmwareVersion = new FirmwareVersion(sguImportedDataFirmware.MajorVersion, sguImportedDataFirmware.MinorVersion, sguImportedDataFirmware.VersionStamp);
                                                            }
                                                            else
                                                            {
                                                                //For import from legacy SGU's -> filling properties blank
                                                                electronicKey.FirmwareVersion = new FirmwareVersion(0, 0, 0);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The issue carries the product ID that was looked
                                                        // up, so the report shows which product was missing.
                                                        SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[A2BUtils.ElectronicProductString], pid.ToString());
                                                        validElectronicKey = false;
                                                    }
                                                }

                                                if (validElectronicKey)
                                                {
                                                    electronicKey.ASICVersion = 1; // Default
                                                    // The ASIC version becomes 2 when the file flag is
                                                    // set or the firmware major version is 10 or higher.
                                                    // For example, firmware 10.x gives 2, while 9.x
                                                    // without the flag stays at 1.
                                                    if (sguElectronicKey.ASIC2 || electronicKey.FirmwareVersion.Major >= 10)
                                                    {
                                                        electronicKey.ASICVersion = 2;
                                                    }

                                                    // Normal keys carry no schedule at all; dynamic and
                                                    // quartz keys get a standard or advanced schedule.
                                                    if (electronicKey.DeviceType == KeyDeviceType.NormalKey)
                                                    {
                                                        electronicKey.ScheduleMode = KeyScheduleMode.None;
                                                        electronicKey.ScheduleData = null;
                                                    }
                                                    else
                                                    {
                                                        // GetKeyScheduleMode only returns Standard or
                                                        // Advanced, so exactly one of the two blocks below
                                                        // fills ScheduleData.
                                                        electronicKey.ScheduleMode = GetKeyScheduleMode(sguElectronicKey);

                                                        if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                                                        {
                                                            electronicKey.ScheduleData = GetKeyStandardSchedule(sguElectronicKey);
                                                            // UseSchedule is true only when the built schedule
                                                            // holds information; an all-disabled week leaves it
                                                            // false.
                                                            electronicKey.UseSchedule = ((KeyStandardSchedule)electronicKey.ScheduleData).HasInformation();
                                                        }

                                                        if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                                                        {
                                                            electronicKey.ScheduleData = GetKeyAdvancedSchedule(sguElectronicKey);
                                                            electronicKey.UseSchedule = ((KeyAdvancedSchedule)electronicKey.ScheduleData).HasInformation();
                                                        }
                                                    }

                                                    // File work modes 1 and 4 map to Always, 2 and 3 to
                                                    // FromTo, 5 to Never, and any other value to None.
                                                    electronicKey.ValidityMode = GetKeyValidity(sguElectronicKey);
                                                    if (electronicKey.ValidityMode == KeyValidityMode.FromTo)
                                                    {
                                                        // Start and end dates are copied only for FromTo.
                                                        // Every other mode clears both, so stale dates never
                                                        // reach the key.
                                                        electronicKey.ValidityFrom = sguElectronicKey.TimeInfoStartWork;
                                                        electronicKey.ValidityTo = sguElectronicKey.TimeInfoEndWork;
                                                    }
                                                    else
                                                    {
                                                        electronicKey.ValidityFrom = null;
                                                        electronicKey.ValidityTo = null;
                                                    }

                                                    // A non-normal key with no usable schedule and a
                                                    // validity other than Never gets a full-access
                                                    // standard schedule instead. UseSchedule stays
                                                    // false, and an advanced schedule without
                                                    // information is left as it is.
                                                    if (electronicKey.UseSchedule == false)
                                                    {
                                                        if (electronicKey.ValidityMode != KeyValidityMode.Never)
                                                        {
                                                            if (electronicKey.DeviceType != KeyDeviceType.NormalKey)
                                                            {
                                                                KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();

                                                                if (electronicKey.ScheduleMode == KeyScheduleMode.Standard || electronicKey.ScheduleMode == KeyScheduleMode.None)
                                                                {
                                                                    electronicKey.ScheduleMode = KeyScheduleMode.Standard;
                                                                    electronicKey.ScheduleData = keyScheduleUtils.CreateFullAccessStandardSchedule();
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // A normal key cannot have a from-to validity; such
                                                    // a key is reported with its own reason and is not
                                                    // created.
                                                    if (electronicKey.DeviceType == KeyDeviceType.NormalKey)
                                                    {
                                                        if (electronicKey.ValidityMode == KeyValidityMode.FromTo)
                                                        {
                                                            SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.E1KeyValidityFromTo, LanguageManager[A2BUtils.ValidityModeString], electronicKey.ValidityMode.ToString());
                                                            validElectronicKey = false;
                                                        }
                                                    }

                                                    if (validElectronicKey)
                                                    {
                                                        // Summer and winter DST values are copied only when
                                                        // DST is active in the file; otherwise both are
                                                        // cleared.
                                                        if (sguElectronicKey.TimeInfoDSTActive)
                                                        {
                                                            electronicKey.DSTSummer = sguElectronicKey.TimeInfoDSTSummer;
                                                            electronicKey.DSTWinter = sguElectronicKey.TimeInfoDSTWinter;
                                                        }
                                                        else
                                                        {
                                                            electronicKey.DSTSummer = null;
                                                            electronicKey.DSTWinter = null;
                                                        }

                                                        //A SGU Key "created" by SV Express has times set, no matter if one use a restricted validity
                                                        if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                                                        {
                                                            KeyStandardSchedule keyStandardSchedule = (KeyStandardSchedule)electronicKey.ScheduleData;
                                                            // This fires only when all seven days are enabled
                                                            // and every from and to time is null. It records an
                                                            // issue, but it does not clear validElectronicKey,
                                                            // so the key is still created below.
                                                            if (keyStandardSchedule.Monday.Enabled
                                                                && keyStandardSchedule.Monday.FromTime == null
                                                                && keyStandardSchedule.Monday.ToTime == null
                                                                && keyStandardSchedule.Tuesday.Enabled
                                                                && keyStandardSchedule.Tuesday.FromTime == null
                                                                && keyStandardSchedule.Tuesday.ToTime == null
                                                                && keyStandardSchedule.Wednesday.Enabled
                                                                && keyStandardSchedule.Wednesday.FromTime == null
                                                                && keyStandardSchedule.Wednesday.ToTime == null
                                                                && keyStandardSchedule.Thursday.Enabled
                                                                && keyStandardSchedule.Thursday.FromTime == null
                                                                && keyStandardSchedule.Thursday.ToTime == null
                                                                && keyStandardSchedule.Friday.Enabled
                                                                && keyStandardSchedule.Friday.FromTime == null
                                                                && keyStandardSchedule.Friday.ToTime == null
                                                                && keyStandardSchedule.Saturday.Enabled
                                                                && keyStandardSchedule.Saturday.FromTime == null
                                                                && keyStandardSchedule.Saturday.ToTime == null
                                                                && keyStandardSchedule.Sunday.Enabled
                                                                && keyStandardSchedule.Sunday.FromTime == null
                                                                && keyStandardSchedule.Sunday.ToTime == null)
                                                            {
                                                                SkipElement(FileFormatsImportIssueElementType.ElectronicKey, electronicKey.Marking, electronicKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[A2BUtils.StandardScheduleString], LanguageManager[A2BUtils.AdvancedScheduleString]);
                                                            }
                                                        }

                                                        // From here on, the key is created: it is stored
                                                        // through the transceiver, then counted, then mapped
                                                        // from its old PID.
                                                        ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().CreateElectronicKey(electronicKey);
                                                        AdapterContext.ImportedElectronicKeys++;
                                                        // The mapping from the file's PID to the new key is
                                                        // what makes the check at the top of the loop skip
                                                        // repeated PIDs.
                                                        AdapterContext.ImportedData.Lookups.DictionaryOldIDElectronicKeys.Add(sguElectronicKey.PID, electronicKey);

                                                        // The creation event is stamped with the local time
                                                        // and the master C-key from the context.
                                                        ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyImportCreationEvent(electronicKey, DateTime.Now, AdapterContext.MasterCKey);

                                                        ILogManager log = ServiceLocator.Current.GetService<ILogManager>();
                                                        // The business log entry identifies the key by
                                                        // company code, system number, function code, group
                                                        // and UID, all taken from the values just imported.
                                                        log.LogBusiness(new LogBusinessSGUFIImportMessage(log.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "SGU-B", LogBusinessEntityType.ElectronicKey,
                                                            new LogBusinessCLIQEntityIDInformation(CLIQ.CLIQObjects.AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(electronicKey.CLIQFCode).ToLogBusiness(), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.MigrateSystem));

                                                        // ImportedCount rises only for created keys, never
                                                        // for skipped rows.
                                                        AdapterContext.Issues.ImportedCount++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the file's device-type number, together with the quartz flag for type 1, to the
        /// program's device type. None marks types that cannot be imported.
        /// </summary>
        private KeyDeviceType GetDeviceType(int deviceType, bool quartz)
        {
            switch (deviceType)
            {
                case 1://Normal key
                    if (quartz) return KeyDeviceType.QuartzKey; else return KeyDeviceType.NormalKey;
                case 2://Industrial key
                    return KeyDeviceType.None;
                case 3://Dynamic key
                    return KeyDeviceType.DynamicKey;
                default:
                    return KeyDeviceType.None;
            }
        }

        /// <summary>
        /// Maps the same device-type number to a function code, ignoring the quartz flag. Type 2
        /// yields IndustrialKey here, although GetDeviceType already maps type 2 to None.
        /// </summary>
        private CLIQAPIFCode GetCLIQFCode(int deviceType)
        {
            switch (deviceType)
            {
                case 1://Normal key
                    return CLIQAPIFCode.NormalKey;
                case 2://Industrial key
                    return CLIQAPIFCode.IndustrialKey;
                case 3://Dynamic key
                    return CLIQAPIFCode.DynamicKey;
                default:
                    return CLIQAPIFCode.None;
            }
        }

        /// <summary>
        /// Builds a seven-day schedule from the key's own per-day fields. Each day's Enabled flag
        /// comes from the file, and times are assigned only for enabled days, so disabled days keep
        /// whatever the new schedule sets by default.
        /// </summary>
        private KeyStandardSchedule GetKeyStandardSchedule(SGUFISectionElectronicKeys_1_21 key)
        {
            KeyStandardSchedule keyStandardSchedule = new KeyStandardSchedule();

            keyStandardSchedule.Sunday.Enabled = key.TimeInfoScheduleSunWork;
            if (keyStandardSchedule.Sunday.Enabled)
            {
                keyStandardSchedule.Sunday.FromTime = ShortToDateTime(key.TimeInfoScheduleSunEnd);
                keyStandardSchedule.Sunday.ToTime = ShortToDateTime(key.TimeInfoScheduleSunStart);
            }

            keyStandardSchedule.Monday.Enabled = key.TimeInfoScheduleMonWork;
            if (keyStandardSchedule.Monday.Enabled)
            {
                keyStandardSchedule.Monday.FromTime = ShortToDateTime(key.TimeInfoScheduleMonEnd);
                keyStandardSchedule.Monday.ToTime = ShortToDateTime(key.TimeInfoScheduleMonStart);
            }

            keyStandardSchedule.Tuesday.Enabled = key.TimeInfoScheduleTueWork;
            if (keyStandardSchedule.Tuesday.Enabled)
            {
                keyStandardSchedule.Tuesday.FromTime = ShortToDateTime(key.TimeInfoScheduleTueEnd);
                keyStandardSchedule.Tuesday.ToTime = ShortToDateTime(key.TimeInfoScheduleTueStart);
            }

            keyStandardSchedule.Wednesday.Enabled = key.TimeInfoScheduleWedWork;
            if (keyStandardSchedule.Wednesday.Enabled)
            {
                keyStandardSchedule.Wednesday.FromTime = ShortToDateTime(key.TimeInfoScheduleWedEnd);
                keyStandardSchedule.Wednesday.ToTime = ShortToDateTime(key.TimeInfoScheduleWedStart);
            }

            keyStandardSchedule.Thursday.Enabled = key.TimeInfoScheduleThuWork;
            if (keyStandardSchedule.Thursday.Enabled)
            {
                keyStandardSchedule.Thursday.FromTime = ShortToDateTime(key.TimeInfoScheduleThuEnd);
                keyStandardSchedule.Thursday.ToTime = ShortToDateTime(key.TimeInfoScheduleThuStart);
            }

            keyStandardSchedule.Friday.Enabled = key.TimeInfoScheduleFriWork;
            if (keyStandardSchedule.Friday.Enabled)
            {
                keyStandardSchedule.Friday.FromTime = ShortToDateTime(key.TimeInfoScheduleFriEnd);
                keyStandardSchedule.Friday.ToTime = ShortToDateTime(key.TimeInfoScheduleFriStart);
            }

            keyStandardSchedule.Saturday.Enabled = key.TimeInfoScheduleSatWork;
            if (keyStandardSchedule.Saturday.Enabled)
            {
                keyStandardSchedule.Saturday.FromTime = ShortToDateTime(key.TimeInfoScheduleSatEnd);
                keyStandardSchedule.Saturday.ToTime = ShortToDateTime(key.TimeInfoScheduleSatStart);
            }

            return keyStandardSchedule;
        }

        /// <summary>
        /// Turns a count of minutes since midnight into a time on DateTime.MinValue's date. For
        /// example, 510 gives 8 hours and 30 minutes, that is 08:30.
        /// </summary>
        private DateTime? ShortToDateTime(short value)
        {
            // Hours are whole sixties and minutes the remainder, so 1439 gives 23:59. A value of
            // 1440 gives 24 hours, which AddHours carries into the next day at 00:00.
            byte hours = (byte)(value / 60);
            byte minutes = (byte)(value - (hours * 60));

            // Only the time part matters, so the date is fixed at MinValue. This also matches the
            // year-1 date used by the window-schedule slots.
            DateTime dateTime = DateTime.MinValue;
            return dateTime.AddHours(hours).AddMinutes(minutes);
        }

        /// <summary>
        /// Maps the file's work-mode number to a validity mode; unknown numbers give None rather
        /// than throwing.
        /// </summary>
        private KeyValidityMode GetKeyValidity(SGUFISectionElectronicKeys_1_21 key)
        {
            switch (key.TimeInfoWorkMode)
            {
                case 1://Always
                case 4://UseOthersTiming
                    return KeyValidityMode.Always;
                case 2://Timed
                case 3://UseTimZoneActive
                    return KeyValidityMode.FromTo;
                case 5://Deactivated
                    return KeyValidityMode.Never;
                default:
                    return KeyValidityMode.None;
            }
        }

        /// <summary>
        /// Decides between an advanced and a standard schedule. When AACompany is None, it looks
        /// for extended schedule rows; otherwise it looks at the product's schedule buffer size.
        /// </summary>
        private KeyScheduleMode GetKeyScheduleMode(SGUFISectionElectronicKeys_1_21 key)
        {
            // For PRIDARIX the mode is Advanced as soon as any extended schedule row belongs to
            // this key. For other companies it is Advanced when the key's product has a schedule
            // buffer size above zero.
            if (AdapterContext.AACompany == CLIQAPIAACompany.None)
            {
                // A linear scan stops at the first extended schedule row whose key ID matches this
                // key's PID.
                int idElectronicKey = key.PID;
                int extendedSchedulesCount = AdapterContext.ImportedData.ExtendedSchedules.Count;
                for (int loop = 0; loop < extendedSchedulesCount; loop++)
                {
                    if (AdapterContext.ImportedData.ExtendedSchedules[loop].PIDKey == idElectronicKey)
                    {
                        return KeyScheduleMode.Advanced;
                    }
                }
            }
            else
            {
                try
                {
                    // Only the main product ID is searched here, not the hardware fallback used in
                    // Save. When no product matches, Find returns null, the property access
                    // throws, the empty catch absorbs it, and the mode falls back to Standard.
                    if (AdapterContext.ImportedData.ElectronicProducts.Find(x => x.PID == key.PIDElecProduct).LSATBuf > 0)
                        return KeyScheduleMode.Advanced;
                }
                catch
                {
                }
            }

            // Standard is the result whenever no rule above chose Advanced.
            return KeyScheduleMode.Standard;
        }

        /// <summary>
        /// Returns the first extended schedule row for the key, or null when there is none. Further
        /// rows for the same key are never read.
        /// </summary>
        private SGUFISectionExtSchedules_1_0 FindExtendedSchedule(int idKey)
        {
            int count = AdapterContext.ImportedData.ExtendedSchedules.Count;
            for (int loop = 0; loop < count; loop++)
            {
                if (AdapterContext.ImportedData.ExtendedSchedules[loop].PIDKey == idKey)
                {
                    return AdapterContext.ImportedData.ExtendedSchedules[loop];
                }
            }

            return null;
        }

        /// <summary>
        /// Builds advanced schedule slots. When AACompany is None, slots come from the key's day
        /// fields plus one extended row. Otherwise, each window schedule row for the key becomes
        /// one slot.
        /// </summary>
        private KeyAdvancedSchedule GetKeyAdvancedSchedule(SGUFISectionElectronicKeys_1_21 key)
        {
            KeyAdvancedSchedule keyAdvancedSchedule = new KeyAdvancedSchedule();

            // PRIDARIX keys get up to two slots per day, Sunday first: one from the key's own day
            // fields and one from its extended schedule row. Both slots start and end on the same
            // day.
            if (AdapterContext.AACompany == CLIQAPIAACompany.None)
            {
                // Only one extended row is used per key, so at most two slots per day and fourteen
                // in all are added in this branch.
                SGUFISectionExtSchedules_1_0 sguExtendedSchedule = FindExtendedSchedule(key.PID);

                // Within each day, the slot from the key's own fields is added before the slot
                // from the extended row, and days run from Sunday to Saturday.
                if (key.TimeInfoScheduleSunWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Sunday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Sunday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleSunEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleSunStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                // The extended row is null-checked for every day, since a key may have day fields
                // but no extended row.
                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleSunWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Sunday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Sunday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleSunStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleSunEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }
                if (key.TimeInfoScheduleMonWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Monday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Monday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleMonEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleMonStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleMonWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Monday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Monday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleMonStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleMonEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }

                if (key.TimeInfoScheduleTueWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Tuesday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Tuesday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleTueEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleTueStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleTueWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Tuesday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Tuesday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleTueStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleTueEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }

                if (key.TimeInfoScheduleWedWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Wednesday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Wednesday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleWedEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleWedStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleWedWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Wednesday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Wednesday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleWedStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleWedEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }

                if (key.TimeInfoScheduleThuWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Thursday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Thursday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleThuEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleThuStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleThuWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Thursday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Thursday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleThuStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleThuEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }

                if (key.TimeInfoScheduleFriWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Friday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Friday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleFriEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleFriStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleFriWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Friday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Friday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleFriStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleFriEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }

                if (key.TimeInfoScheduleSatWork)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot1 = new KeyAdvancedScheduleSlot();
                    keyAdvancedScheduleSlot1.FromDayOfWeek = ScheduleDayOfWeek.Saturday;
                    keyAdvancedScheduleSlot1.ToDayOfWeek = ScheduleDayOfWeek.Saturday;
                    keyAdvancedScheduleSlot1.FromTime = ShortToDateTime(key.TimeInfoScheduleSatEnd);
                    keyAdvancedScheduleSlot1.ToTime = ShortToDateTime(key.TimeInfoScheduleSatStart);

                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot1);
                }

                if (sguExtendedSchedule != null)
                {
                    if (sguExtendedSchedule.TimeInfoScheduleSatWork)
                    {
                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlot2 = new KeyAdvancedScheduleSlot();
                        keyAdvancedScheduleSlot2.FromDayOfWeek = ScheduleDayOfWeek.Saturday;
                        keyAdvancedScheduleSlot2.ToDayOfWeek = ScheduleDayOfWeek.Saturday;
                        keyAdvancedScheduleSlot2.FromTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleSatStart);
                        keyAdvancedScheduleSlot2.ToTime = ShortToDateTime(sguExtendedSchedule.TimeInfoScheduleSatEnd);

                        keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot2);
                    }
                }
            }
            else
            {
                // The filter keeps every window schedule row whose key ID equals this key's PID,
                // in list order. FindAll already returns a new list, so ToList makes a second
                // copy.
                List<SGUFISectionWindowSchedules_1_0> sgulistWindowSchedules = AdapterContext.ImportedData.WindowSchedules.FindAll(x => x.PIDKey == key.PID).ToList();

                for (int idx = 0; idx < sgulistWindowSchedules.Count; idx++)
                {
                    KeyAdvancedScheduleSlot keyAdvancedScheduleSlot = new KeyAdvancedScheduleSlot();
                    // Start and end values are formatted as uppercase hex with no padding. The
                    // parsing below expects at least five digits: one day digit, then two hour
                    // digits and two minute digits.
                    string fromString = sgulistWindowSchedules[idx].StartDT.ToString("X");
                    string toString = sgulistWindowSchedules[idx].EndDT.ToString("X");

                    // The first digit is parsed as a decimal number and reduced by one to give the
                    // day. For example, "21230" gives day digit 2, which becomes day value 1.
                    keyAdvancedScheduleSlot.FromDayOfWeek = (ScheduleDayOfWeek)(Convert.ToInt32(fromString.Substring(0, 1)) - 1);
                    // Hour and minute digits are read as hex. In "21230", hour "12" is 18 and
                    // minute "30" is 48, so the slot starts at 18:48.
                    int fromHour = Convert.ToInt32(fromString.Substring(1, 2), 16);
                    int fromMinute = Convert.ToInt32(fromString.Substring(3, 2), 16);
                    // An hour of 24 with minute 0 means the end of the day. It is moved to 00:00
                    // on the following day, with Saturday wrapping to Sunday, because DateTime
                    // cannot hold hour 24.
                    if (fromHour == 24 && fromMinute == 0)
                    {
                        keyAdvancedScheduleSlot.FromDayOfWeek = (keyAdvancedScheduleSlot.FromDayOfWeek == ScheduleDayOfWeek.Saturday) ? ScheduleDayOfWeek.Sunday : keyAdvancedScheduleSlot.FromDayOfWeek + 1;
                        fromHour = 0;
                        fromMinute = 0;
                    }
                    // Slot times use the year-1 date, so only the hour and minute carry meaning.
                    keyAdvancedScheduleSlot.FromTime = new DateTime(1, 1, 1, fromHour, fromMinute, 0);

                    // The end value is decoded with the same digit layout and the same hour-24
                    // rollover as the start value.
                    keyAdvancedScheduleSlot.ToDayOfWeek = (ScheduleDayOfWeek)(Convert.ToInt32(toString.Substring(0, 1)) - 1);
                    int toHour = Convert.ToInt32(toString.Substring(1, 2), 16);
                    int toMinute = Convert.ToInt32(toString.Substring(3, 2), 16);
                    // For example, an end value of "71800" has hour 0x18, which is 24, and minute
                    // 0, so it becomes 00:00 on the next day.
                    if (toHour == 24 && toMinute == 0)
                    {
                        keyAdvancedScheduleSlot.ToDayOfWeek = (keyAdvancedScheduleSlot.ToDayOfWeek == ScheduleDayOfWeek.Saturday) ? ScheduleDayOfWeek.Sunday : keyAdvancedScheduleSlot.ToDayOfWeek + 1;
                        toHour = 0;
                        toMinute = 0;
                    }
                    keyAdvancedScheduleSlot.ToTime = new DateTime(1, 1, 1, toHour, toMinute, 0);

                    // Slots are added in the order of the window schedule rows; no sorting or
                    // merging takes place.
                    keyAdvancedSchedule.Slots.Add(keyAdvancedScheduleSlot);
                }
            }

            return keyAdvancedSchedule;
        }

        /// <summary>
        /// Works out the key's status in a fixed priority: a missing key is Lost, even if it is
        /// also marked broken. Otherwise status 1 means Broken, then a matching hand-out means
        /// HandedOut, and anything else is InStock.
        /// </summary>
        private KeyStatus GetKeyStatus(SGUFISectionElectronicKeys_1_21 key)
        {
            // The missing flag is checked first, so it wins over every other status.
            if (key.Missing == true)
            {
                return KeyStatus.Lost;
            }
            // Only StatusKey 1 means broken; any other value falls through to the hand-out scan.
            if (key.StatusKey == 1)
            {
                return KeyStatus.Broken;
            }
            // Every hand-out row is scanned for each key, and a row counts only when its type maps
            // to an electronic key and its key ID matches this key's PID.
            int count = AdapterContext.ImportedData.HandOuts.Count;
            for (int loop = 0; loop < count; loop++)
            {
                if (GetHandOutKeyType(AdapterContext.ImportedData.HandOuts[loop].TypeKey) == HandOutKeyType.ElectronicKey)
                {
                    if (AdapterContext.ImportedData.HandOuts[loop].PIDKey == key.PID)
                    {
                        return KeyStatus.HandedOut;
                    }
                }
            }
            return KeyStatus.InStock;
        }

        /// <summary>
        /// Maps the hand-out type number to a key type: 1 is mechanical, 3 electronic and 5 a
        /// C-key. Other numbers give None, so those hand-outs never mark an electronic key as
        /// handed out.
        /// </summary>
        private HandOutKeyType GetHandOutKeyType(int type)
        {
            switch (type)
            {
                case 1://Mechanical key
                    return HandOutKeyType.MechanicalKey;
                case 3://Electronic key
                    return HandOutKeyType.ElectronicKey;
                case 5://C key
                    return HandOutKeyType.CKey;
                default:
                    return HandOutKeyType.None;
            }
        }

        private bool IsOKForPreload(SGUFISectionElectronicKeys_1_21 sguElectronicKey)
        {
            if (sguElectronicKey.IDElec == 0 && sguElectronicKey.KeyMark == "" && sguElectronicKey.KeyName == "" && sguElectronicKey.DeviceType == 0 && sguElectronicKey.HWUID == 0 && sguElectronicKey.PID == 0 && sguElectronicKey.KeyPosition == 0 && sguElectronicKey.PIDGroup == 0 && sguElectronicKey.HWGRID == 0)
            {
                return true;

            }
            else
            {
                return true;
            }


        }
    }
}
