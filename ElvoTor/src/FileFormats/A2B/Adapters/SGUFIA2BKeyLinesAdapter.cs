/*
 * Creates a key line for each imported mechanical position and gives it a new ID from the
 * MaxIDKeyLine counter. It records the position's PID against that ID in IDKeyLines. The key
 * groups and mechanical keys adapters use that lookup to resolve their PIDMechPos references, so
 * this save must run before theirs. Each key line also gets counts of the mechanical keys and
 * groups that point at its position. It is then stored through the key lines transceiver,
 * business-logged and added to ImportedCount, with progress and cancellation checked for each
 * record.
 */
using System.Linq;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.CustomExceptions.KeyLines;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    public class SGUFIA2BKeyLinesAdapter : SGUFIA2BAdapterBase
    {
        public SGUFIA2BKeyLinesAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        public void Save()
        {
            SGUFIAdapterConverters convertor = new SGUFIAdapterConverters();

            int totalCount = AdapterContext.ImportedData.MechanicalPositions.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, totalCount, 0);

            for (int index = 0; index < totalCount; index++)
            {
                // Cancellation is checked before each position, so a cancel takes effect between
                // records.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, totalCount, index + 1);

                SGUFISectionMechanicalPositions_1_6 imporedMechanicalPosition = AdapterContext.ImportedData.MechanicalPositions[index];

                KeyLine keyLine = new KeyLine();
                keyLine.IDSystem = AdapterContext.IDSystem;

                // A non-positive PID aborts the entire save after logging. This loop does not undo
                // the positions it has already created and registered in IDKeyLines.
                if (imporedMechanicalPosition.PID <= 0)
                {
                    (LogManager).LogException(new KeyLinesImportingInvalidDataException(imporedMechanicalPosition.PID.ToString(), "Attempted to import a key line with an invalid PID.", imporedMechanicalPosition.PID.ToString()));
                    throw new KeyLinesImportingInvalidDataException(imporedMechanicalPosition.PID.ToString(), "Attempted to import a key line with an invalid PID.", imporedMechanicalPosition.PID.ToString());
                }

                // IDs are allocated past the highest known key line ID, and the counter is bumped
                // so the next position continues from there. Example: MaxIDKeyLine 40 gives this
                // key line ID 41 and leaves the counter at 41.
                keyLine.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine + 1;
                AdapterContext.ImportedData.Lookups.IDs.MaxIDKeyLine++;

                // Registers the mapping from file PID to new ID. Later adapters throw an
                // invalid-mechanical-position exception for any PID that was not added here.
                AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.Add(imporedMechanicalPosition.PID, keyLine.ID);

                keyLine.IDExternal = imporedMechanicalPosition.IDMechPos.ToString();
                keyLine.Name = GetString(imporedMechanicalPosition.KeyName, DataModelSizes.KeyLines.Name);
                keyLine.Marking = GetString(imporedMechanicalPosition.KeyMark, DataModelSizes.KeyLines.Marking);
                keyLine.AltMarking = GetString(imporedMechanicalPosition.AltKeyMark, DataModelSizes.KeyLines.AltMarking);
                keyLine.Notes = GetString(imporedMechanicalPosition.AddInfo);

                keyLine.CreationMode = KeyCreationMode.Imported;
                // An IDMechPos of 0 marks the line as created manually; any other value keeps
                // Imported.
                if (imporedMechanicalPosition.IDMechPos == 0)
                {
                    keyLine.CreationMode = KeyCreationMode.Manually;
                }

                // Counts come from the raw imported lists by matching PIDMechPos against the file
                // PID, not against the new ID.
                SetMechanicalKeysAndGroupsCount(ref keyLine, imporedMechanicalPosition.PID);

                keyLine.Status = KeyStatus.None;
                // Only FuturePlanned lines get a status; all others stay None.
                if (imporedMechanicalPosition.FuturePlanned)
                {
                    keyLine.Status = KeyStatus.Planned;
                }

                keyLine.LinePosition = imporedMechanicalPosition.KeyPosition;

                (ServiceLocator.Current.GetService<IKeyLinesTransceiver>()).CreateKeyLine(keyLine);

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(
                    logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr,
                    "Imported key line (mechanical key line) from HKS3 SGUFI engine",
                    LogBusinessEntityType.KeyLine,
                    new LogBusinessMechanicalEntityIDInformation(
                        AdapterContext.MKS,
                        keyLine.Name,
                        keyLine.Marking
                    ),
                    Managers.Logs.Types.LogBusinessAction.MigrateSystem
                ));

                AdapterContext.Issues.ImportedCount++;

            }
        }

        /// <summary>
        /// Makes two linear scans, one over mechanical keys and one over groups, each counting the
        /// records whose PIDMechPos equals the given PID. Both counters are reset to 0 first, so a
        /// position that nothing references ends with 0 and 0.
        /// </summary>
        private void SetMechanicalKeysAndGroupsCount(ref KeyLine keyLine, int keyLinesPID)
        {
            keyLine.MechanicalKeyQty = 0;
            int totalCount = AdapterContext.ImportedData.MechanicalKeys.Count;
            for (int index = 0; index < totalCount; index++)
            {
                if (AdapterContext.ImportedData.MechanicalKeys[index].PIDMechPos == keyLinesPID)
                {
                    keyLine.MechanicalKeyQty++;
                }
            }

            keyLine.KeyGroupQty = 0;
            totalCount = AdapterContext.ImportedData.Groups.Count;
            for (int index = 0; index < totalCount; index++)
            {
                if (AdapterContext.ImportedData.Groups[index].PIDMechPos == keyLinesPID)
                {
                    keyLine.KeyGroupQty++;
                }
            }

        }
    }
}
