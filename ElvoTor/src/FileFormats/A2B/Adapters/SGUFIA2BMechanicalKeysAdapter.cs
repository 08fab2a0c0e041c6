/*
 * Creates a mechanical key for each imported key record and resolves its key line through the
 * IDKeyLines lookup filled by the key lines save, which therefore has to run first. Each key gets
 * a new ID from the MaxIDMechanicalKey counter. Its status is derived from its missing and broken
 * flags and from the imported hand-outs. After the key is stored through the mechanical keys
 * transceiver, the old PID is mapped to the created key in DictionaryOldIDMechanicalKeys. An
 * import creation event is then generated, a business log entry is written and the context
 * counters are increased.
 */
using System;
using System.Linq;

using ElvoTor.CustomExceptions.MechanicalKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Lookups;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalKeys;
using ElvoTor.Transceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types;
using ElvoTor.Managers.Logs.Types;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BMechanicalKeysAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BMechanicalKeysAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        public void Save()
        {
            SGUFIAdapterConverters convertor = new SGUFIAdapterConverters();

            int totalCount = AdapterContext.ImportedData.MechanicalKeys.Count;
            // The bar runs from 0 to the key count, and each pass advances it before the key is
            // processed.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, totalCount, 0);

            for (int index = 0; index < totalCount; index++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, totalCount, index + 1);

                SGUFISectionMechanicalKeys_1_5 importedMechanicalKey = AdapterContext.ImportedData.MechanicalKeys[index];
                
                MechanicalKey mechanicalKey = new MechanicalKey();
                mechanicalKey.IDSystem = AdapterContext.IDSystem;

                // A non-positive PID is logged and thrown, which aborts the whole save rather than
                // skipping this key.
                if (importedMechanicalKey.PID <= 0)
                {
                    (LogManager).LogException(new MechanicalKeysImportingInvalidDataException(importedMechanicalKey.PID.ToString(), "Attempted to import a mechanical key with an invalid PID.", importedMechanicalKey.PID.ToString()));
                    throw new MechanicalKeysImportingInvalidDataException(importedMechanicalKey.PID.ToString(), "Attempted to import a mechanical key with an invalid PID.", importedMechanicalKey.PID.ToString());
                }

                // New IDs continue from the highest mechanical key ID. Example: MaxIDMechanicalKey
                // 100 gives this key ID 101, and the counter becomes 101.
                mechanicalKey.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDMechanicalKey + 1;
                AdapterContext.ImportedData.Lookups.IDs.MaxIDMechanicalKey++;

                mechanicalKey.IDExternal = importedMechanicalKey.IDMechKey.ToString();

                int idKeyLine;
                // The file's position PID must have been registered by the key lines save.
                // Otherwise the key refers to an unknown key line and the save aborts.
                if (!AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(importedMechanicalKey.PIDMechPos, out idKeyLine))
                {
                    (LogManager).LogException(new MechanicalKeysImportingInvalidDataException(importedMechanicalKey.PIDMechPos.ToString(), "Attempted to import a mechanical key with an invalid PID mechanical position.", importedMechanicalKey.PIDMechPos.ToString()));
                    throw new MechanicalKeysImportingInvalidDataException(importedMechanicalKey.PIDMechPos.ToString(), "Attempted to import a mechanical key with an invalid PID mechanical position.", importedMechanicalKey.PIDMechPos.ToString());
                }
                mechanicalKey.IDKeyLine = idKeyLine;
                mechanicalKey.Name = GetString(importedMechanicalKey.KeyName, DataModelSizes.MechanicalKeys.Name);
                mechanicalKey.Marking = GetString(importedMechanicalKey.KeyMark, DataModelSizes.MechanicalKeys.Marking);
                mechanicalKey.AltMarking = GetString(importedMechanicalKey.AltKeyMark, DataModelSizes.MechanicalKeys.AltMarking);
                mechanicalKey.Notes = GetString(importedMechanicalKey.AddInfo);

                mechanicalKey.CreationMode = KeyCreationMode.Imported;
                // IDMechKey 0 marks a manually created key; any other value keeps Imported.
                if (importedMechanicalKey.IDMechKey == 0)
                {
                    mechanicalKey.CreationMode = KeyCreationMode.Manually;
                }

                // The key is stored with no hand-out or holder link, even when its status comes
                // out as HandedOut.
                mechanicalKey.IDHandOut = 0;
                mechanicalKey.IDKeyHolder = 0;
                mechanicalKey.Status = GetMechanicalKeyStatus(importedMechanicalKey);

                (ServiceLocator.Current.GetService<IMechanicalKeysTransceiver>()).CreateMechanicalKey(mechanicalKey);

                // The counters and the old-ID dictionary are updated only after creation. The
                // dictionary lets the file PID be resolved to the created key object.
                AdapterContext.ImportedMechanicalKeys++;
                AdapterContext.ImportedData.Lookups.DictionaryOldIDMechanicalKeys.Add(importedMechanicalKey.PID, mechanicalKey);

                (ServiceLocator.Current.GetService<IEventActions>()).GenerateMechanicalKeyImportCreationEvent(mechanicalKey, DateTime.Now, AdapterContext.MasterCKey);

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(
                    logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr,
                    "Imported mechanical key from HKS3 SGUFI engine",
                    LogBusinessEntityType.MechanicalKey,
                    new LogBusinessMechanicalEntityIDInformation(
                        AdapterContext.MKS,
                        mechanicalKey.Name,
                        mechanicalKey.Marking
                    ),
                    Managers.Logs.Types.LogBusinessAction.MigrateSystem
                ));

                AdapterContext.Issues.ImportedCount++;

            }
        }

        /// <summary>
        /// Checks run in priority order: Missing gives Lost, then StatusKey 0x01 gives Broken, then
        /// any mechanical-type hand-out pointing at this PID gives HandedOut, and otherwise
        /// InStock. Example: a key that is both missing and handed out becomes Lost.
        /// </summary>
        private KeyStatus GetMechanicalKeyStatus(SGUFISectionMechanicalKeys_1_5 importedMechanicalKey)
        {
            if (importedMechanicalKey.Missing)
            {
                return KeyStatus.Lost;
            }

            if (importedMechanicalKey.StatusKey == 0x01)
            {
                return KeyStatus.Broken;
            }

            // Hand-outs are matched on the file PID, not the new ID, and the first match returns.
            // Every hand-out is scanned for every key that reaches this point.
            int handOutsCount = AdapterContext.ImportedData.HandOuts.Count;
            for (int index = 0; index < handOutsCount; index++)
            {
                if (
                           GetHandOutKeyType(AdapterContext.ImportedData.HandOuts[index].TypeKey) == HandOutKeyType.MechanicalKey
                        && AdapterContext.ImportedData.HandOuts[index].PIDKey == importedMechanicalKey.PID
                )
                {
                    return KeyStatus.HandedOut;
                }
            }

            return KeyStatus.InStock;
        }

        /// <summary>
        /// Maps hand-out type codes 0x01, 0x03 and 0x05 to MechanicalKey, ElectronicKey and CKey.
        /// Any other code gives None, which never matches a mechanical key.
        /// </summary>
        private HandOutKeyType GetHandOutKeyType(int typeKey)
        {
            switch (typeKey)
            {
                case 0x01:
                    return HandOutKeyType.MechanicalKey;

                case 0x03:
                    return HandOutKeyType.ElectronicKey;

                case 0x05:
                    return HandOutKeyType.CKey;

                default:
                    return HandOutKeyType.None;
            }
        }
    }
}
