/*
 * Turns each imported group record into a key group and stores it through the key groups
 * transceiver, with progress updates and a cancellation check before each record. A group's key
 * line is found through the IDKeyLines lookup, which the key lines adapter fills as it saves. Key
 * lines must therefore be saved before groups, or every lookup fails and the import throws. A
 * group whose device type is neither normal nor dynamic gets its type inferred from the electronic
 * keys in the group, and is skipped with an import issue when that is ambiguous. Each created
 * group is business-logged and counted in the shared issue totals.
 */
using System.Collections.Generic;
using System.Linq;

using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.KeyGroups;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Groups;
using ElvoTor.FileFormats.Types;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BKeyGroupsAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BKeyGroupsAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        public void Save()
        {
            SGUFIAdapterConverters convertor = new SGUFIAdapterConverters();

            // Progress runs from 0 to the group count. A skipped group still advances the bar,
            // because the update happens before any checks on that group.
            int totalCount = AdapterContext.ImportedData.Groups.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, totalCount, 0);

            for (int index = 0; index < totalCount; index++)
            {
                // Checked at the top of each pass, so a cancel takes effect before the next group
                // is written.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, totalCount, index + 1);

                SGUFISectionGroups_1_10 importedKeyGroup = AdapterContext.ImportedData.Groups[index];

                KeyGroup keyGroup = new KeyGroup();
                keyGroup.IDSystem = AdapterContext.IDSystem;

                // A non-positive PID aborts the whole save, not just this group. The exception is
                // logged and then thrown, which ends the loop after the earlier groups were
                // already created.
                if (importedKeyGroup.PID <= 0)
                {
                    LogManager.LogException(new KeyGroupsImportingInvalidDataException(importedKeyGroup.PID.ToString(), "Attempted to import a group with an invalid PID.", importedKeyGroup.PID.ToString()));
                    throw new KeyGroupsImportingInvalidDataException(importedKeyGroup.PID.ToString(), "Attempted to import a group with an invalid PID.", importedKeyGroup.PID.ToString());
                }

                // Key lines and mechanical keys get fresh IDs from the Max counters, but a group
                // keeps its PID as its ID. The electronic key search and count below match on that
                // value.
                keyGroup.ID = importedKeyGroup.PID;
                keyGroup.IDExternal = importedKeyGroup.IDGroup.ToString();

                int idKeyLine;
                // Translates the file's mechanical position PID into the key line ID allocated
                // when key lines were saved. A missing entry means the group points at an unknown
                // position, and the save aborts.
                if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(importedKeyGroup.PIDMechPos, out idKeyLine))
                {
                    LogManager.LogException(new KeyGroupsImportingInvalidDataException(importedKeyGroup.PIDMechPos.ToString(), "Attempted to import a group with an invalid PID mechanical position.", importedKeyGroup.PIDMechPos.ToString()));
                    throw new KeyGroupsImportingInvalidDataException(importedKeyGroup.PIDMechPos.ToString(), "Attempted to import a group with an invalid PID mechanical position.", importedKeyGroup.PIDMechPos.ToString());
                }
                keyGroup.IDKeyLine = idKeyLine;

                keyGroup.Name = GetString(importedKeyGroup.GroupName, DataModelSizes.KeyGroups.Name);
                keyGroup.Notes = GetString(importedKeyGroup.AddInfo);

                // HWGRID is copied unchanged and is also sent as the group part of the business
                // log entity information below.
                keyGroup.CLIQGroup = importedKeyGroup.HWGRID;



                // Device type 0x02 maps to IndustrialKey and unknown values map to None. Both fall
                // into the block below, which replaces the code with one derived from the group's
                // electronic keys.
                keyGroup.CLIQFCode = GetCLIQAPIFCode(importedKeyGroup.GroupDeviceType);
                if (keyGroup.CLIQFCode != CLIQAPIFCode.NormalKey && keyGroup.CLIQFCode != CLIQAPIFCode.DynamicKey)
                {

                    List<SGUFISectionElectronicKeys_1_21> eKeys = AdapterContext.ImportedData.ElectronicKeys.FindAll(x => x.PIDGroup == keyGroup.ID);
                    bool hasInTeleHandle = false;
                    bool hasInStandardHandle = false;
                    // Only electronic key device types 0x01 and 0x03 are noted. Keys of any other
                    // type do not affect the result.
                    for (int i = 0; i < eKeys.Count; i++)
                    {
                        if (eKeys[i].DeviceType == 0x01)
                        {
                            hasInStandardHandle = true;
                            continue;
                        }

                        if (eKeys[i].DeviceType == 0x03)
                        {
                            hasInTeleHandle = true;
                        }
                    }

                    // XOR is true only when exactly one of the two kinds was found. Example: keys
                    // of types 0x01 and 0x01 give true and NormalKey; 0x01 and 0x03 give false; a
                    // group with none of these keys also gives false.
                    bool hasEitherQ = hasInTeleHandle ^ hasInStandardHandle;

                    if (hasEitherQ == false)
                    {
                        //cannot determine type, need to create group issue                        
                        SkipElement(FileFormatsImportIssueElementType.KeyGroup, keyGroup.Name, keyGroup.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["bt3969a98e1224a1b833cf12a9943e67b"], keyGroup.CLIQFCode.ToString());
                        // The skipped group is not created, not business-logged and not added to
                        // ImportedCount.
                        continue;
                    }

                    if (hasInTeleHandle)
                    {
                        keyGroup.CLIQFCode = CLIQAPIFCode.DynamicKey;
                    }
                    else
                    {
                        keyGroup.CLIQFCode = CLIQAPIFCode.NormalKey;
                    }

                }

                // Counts every imported electronic key whose PIDGroup equals this group's ID,
                // using a full scan for each group.
                keyGroup.ElectronicKeyQty = GetGroupElectronicKeyQty(keyGroup.ID);
                keyGroup.GroupSIDWrong = importedKeyGroup.GroupSIDWrong;
                keyGroup.GroupPosition = importedKeyGroup.GroupPosition;

                ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().CreateKeyGroup(keyGroup);

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // The entity information carries the company code, the system number, the final
                // F-code (possibly inferred above) and the hardware group value.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(
                    logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr,
                    "Imported key group from HKS3 SGUFI engine",
                    LogBusinessEntityType.KeyGroup,
                    new LogBusinessCLIQEntityIDInformation(
                        AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                        AdapterContext.ImportedData.System.SystemNr,
                        FCode.FromCLIQAPIFCode(keyGroup.CLIQFCode).ToLogBusiness(),
                        keyGroup.CLIQGroup,
                        0
                    ),
                    Managers.Logs.Types.LogBusinessAction.MigrateSystem
                ));

                // Reached only after creation and logging, so skipped groups and aborted saves are
                // not counted.
                AdapterContext.Issues.ImportedCount++;

            }
        }

        /// <summary>
        /// Linear scan over all imported electronic keys; returns 0 when none reference the group.
        /// </summary>
        private int GetGroupElectronicKeyQty(int PIDGroup)
        {
            int result = 0;
            int totalCount = AdapterContext.ImportedData.ElectronicKeys.Count;
            for (int index = 0; index < totalCount; index++)
            {
                if (AdapterContext.ImportedData.ElectronicKeys[index].PIDGroup == PIDGroup)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the file's group device type to an F-code: 0x01 gives NormalKey, 0x02
        /// IndustrialKey, 0x03 DynamicKey and anything else None. Save reads the same 0x01 and 0x03
        /// values on electronic keys when it has to infer a group's type.
        /// </summary>
        private CLIQAPIFCode GetCLIQAPIFCode(short deviceType)
        {
            switch (deviceType)
            {
                case 0x01:
                    return CLIQAPIFCode.NormalKey;

                case 0x02:
                    return CLIQAPIFCode.IndustrialKey;

                case 0x03:
                    return CLIQAPIFCode.DynamicKey;

                default:
                    return CLIQAPIFCode.None;
            }
        }
    }
}
