/*
 * Turns the electronic keys parsed from an XML file, held in the shared AdapterContext, into
 * ElectronicKey records for the system in AdapterContext.IDSystem. Save creates a new record for
 * every kept key, while Update first looks each key up by its external ID and then either creates
 * it or merges into the stored record. Both methods filter the programmed and unprogrammed key
 * lists with CheckElectronicKeyCompatibility, then walk both lists with one index, so the index
 * alone tells which list a key came from. For each key the private helpers derive device type,
 * ASIC, firmware, schedule, validity and the LOAL accesses. The key is then stored through the
 * transceiver and recorded in the context lookups, and an event and a business log entry are
 * written. Key groups must already be present in the context lookups, and the keys service is
 * reset once after the loop.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.ElectronicKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using LogBusinessDataModel = ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Schedules;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Clase que contiene lo necesario para hacer el tratamiento 
    /// de el importado de claves electrónicas del formato XML
    /// </summary>
    
    public class XMLElectronicKeysAdapter : XMLAdapterBase
    {
        /// <summary>
        /// The constructor only hands the context to the base class. The adapter has no fields of
        /// its own, so Save, Update and every helper read and write the shared AdapterContext:
        /// parsed data, lookups, counters, issues and system ID.
        /// </summary>
        public XMLElectronicKeysAdapter(XMLAdapterContext context) : base(context)
        {

        }

        /// <summary>
        /// Guarda los datos
        /// </summary>
        public void Save()
        {
            // Save never looks for keys already stored, so every kept XML key becomes a new
            // ElectronicKey. Both counts are read once here; the loops below do not change either
            // list.
            int keysQty = AdapterContext.Data.ElectronicKeys.Count;
            int uprogKeysQty = AdapterContext.Data.UnprogrammedElements.ElectronicKeys.Count;

            // Programmed and unprogrammed keys are kept in separate lists, so that the main loop's
            // index can later tell them apart and pick Functional or Unprogrammed as the
            // programming mode.
            List<XMLElectronicKey> compatibleKeys = new List<XMLElectronicKey>();
            List<XMLElectronicKey> compatibleUprogKeys = new List<XMLElectronicKey>();

            // Only keys for which CheckElectronicKeyCompatibility returns false are kept. This
            // means keys whose ID has no underscore, or whose prefix before the first underscore
            // is not 35, are imported, and keys with prefix 35 are left out.
            for (int i = 0; i < keysQty; i++)
            {
                XMLElectronicKey xmlElectronicKey = AdapterContext.Data.ElectronicKeys[i];

                // A prefix that is not a number from 0 to 255, for example "ab_1" or "300_1", is
                // treated as not 35, so the key is kept.
                if (!CheckElectronicKeyCompatibility(xmlElectronicKey))
                {
                    compatibleKeys.Add(xmlElectronicKey);
                }
            }

            // Unprogrammed keys go through the same filter but into their own list. Their position
            // after all programmed keys is what marks them as Unprogrammed later on.
            for (int i = 0; i < uprogKeysQty; i++)
            {
                XMLElectronicKey xmlElectronicKey = AdapterContext.Data.UnprogrammedElements.ElectronicKeys[i];

                if (!CheckElectronicKeyCompatibility(xmlElectronicKey))
                {
                    compatibleUprogKeys.Add(xmlElectronicKey);
                }
            }

            int compatibleKeysQty = compatibleKeys.Count;
            int compatibleUprogKeysQty = compatibleUprogKeys.Count;

            // The progress bar runs from 0 to the number of kept keys and starts at 0. For
            // example, 3 programmed keys and 2 unprogrammed ones give a maximum of 5, and the loop
            // then moves the bar through 1 to 5, one step per key.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, compatibleKeysQty + compatibleUprogKeysQty, 0);
            for (int i = 0; i < compatibleKeysQty + compatibleUprogKeysQty; i++)
            {
                // The cancel check comes first in each pass, before anything for the current key
                // is built or written. Keys handled in earlier passes have already been created by
                // then.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, compatibleKeysQty + compatibleUprogKeysQty, i + 1);

                XMLElectronicKey xmlElectronicKey;

                // One index covers both lists. With 3 programmed keys, i = 0..2 reads
                // compatibleKeys, and i = 3 reads compatibleUprogKeys[0], because 3 - 3 = 0.
                if (i < compatibleKeysQty)
                {
                    xmlElectronicKey = compatibleKeys[i];
                }
                else
                {
                    xmlElectronicKey = compatibleUprogKeys[i - compatibleKeysQty];
                }

                // Claves 

                ElectronicKey electronicKey = new ElectronicKey();

                electronicKey.IDSystem = AdapterContext.IDSystem;
                // The internal ID is the loop position plus one, so IDs run 1..N, with programmed
                // keys first and unprogrammed ones after them. MaxIDElectronicKeyUsed is raised by
                // one for each key to stay in step; with 5 keys, IDs 1..5 are used and the counter
                // grows by 5.
                electronicKey.ID = (i + 1);
                AdapterContext.MaxIDElectronicKeyUsed++;
                // The XML ID string becomes the external ID. Later it is the key under which the
                // record is added to ImportedElectronicKeys, and it is the value Update uses to
                // find the record again.
                electronicKey.IDExternal = xmlElectronicKey.ID;

                string kg = xmlElectronicKey.KeyGroupReference.Ref;
                KeyGroup keyGroup;

                // The key group reference must already be in ImportedKeyGroups, so key groups have
                // to be imported before keys. If it is missing, the exception is logged and then
                // thrown, which ends Save at this key.
                if (!AdapterContext.DataLookups.ImportedKeyGroups.TryGetValue(kg, out keyGroup))
                {
                    LogManager.LogException(new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "La clave importada se encuentra asociada a un grupo de claves no válido", xmlElectronicKey.KeyGroupReference.Ref));
                    throw new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "La clave importada se encuentra asociada a un grupo de claves no válido", xmlElectronicKey.KeyGroupReference.Ref);
                }
                // The group's internal ID is stored on the key. It is also the index used for the
                // per-group key count after the key is created.
                electronicKey.IDKeyGroup = keyGroup.ID;

                int idKeyLine = keyGroup.IDKeyLine;
                // The key line is not in the key's XML; it is inherited from the resolved key
                // group.
                electronicKey.IDKeyLine = keyGroup.IDKeyLine;

                // GetString is given the field size from
                // DataModelSizes.ElectronicKeys.
                electronicKey.Name = GetString(xmlElectronicKey.Name, DataModelSizes.ElectronicKeys.Name);
                electronicKey.Marking = GetString(xmlElectronicKey.Marking, DataModelSizes.ElectronicKeys.Marking);
                electronicKey.AltMarking = GetString(xmlElectronicKey.SecondMarking, DataModelSizes.ElectronicKeys.AltMarking);
                // Notes, key holder and hand-out have no source in the XML and start empty or zero
                // on every key that Save creates.
                electronicKey.Notes = "";
                electronicKey.IDKeyHolder = 0;
                electronicKey.IDHandOut = 0;
                // The status checks run in order and each later match overwrites the one before.
                // So the precedence is Lost over Broken over Planned over InStock; for example, a
                // key flagged both Broken and Lost ends as Lost.
                electronicKey.Status = KeyStatus.InStock;
                if (xmlElectronicKey.FuturePlanned)
                {
                    electronicKey.Status = KeyStatus.Planned;
                }
                if (xmlElectronicKey.Broken)
                {
                    electronicKey.Status = KeyStatus.Broken;
                }
                if (xmlElectronicKey.Lost)
                {
                    electronicKey.Status = KeyStatus.Lost;
                }
                // The device type depends on the group's FCode and the Quartz flag. Any FCode
                // other than DynamicKey or NormalKey gives None, which is logged and thrown using
                // the group's FCode as the detail.
                electronicKey.DeviceType = GetDeviceType(xmlElectronicKey, keyGroup);
                if (electronicKey.DeviceType == KeyDeviceType.None)
                {
                    LogManager.LogException(new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo DeviceType determinado a partir del XML es incorrecto", keyGroup.CLIQFCode.ToString()));
                    throw new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo DeviceType determinado a partir del XML es incorrecto", keyGroup.CLIQFCode.ToString());
                }
                electronicKey.CLIQGroup = keyGroup.CLIQGroup;
                // A group value of 65535 is stored on the key as 0. The check runs after the copy,
                // so only the key's field changes, not the group.
                if (electronicKey.CLIQGroup == 65535)
                {
                    electronicKey.CLIQGroup = 0;
                }
                electronicKey.CLIQUID = xmlElectronicKey.UID;
                // The UID is copied from the XML, and 65535 is stored as 0, in the same way as for
                // the group value.
                if (electronicKey.CLIQUID == 65535)
                {
                    electronicKey.CLIQUID = 0;
                }
                // Keys from the first list are stored as Functional and those from the
                // unprogrammed list as Unprogrammed; the index is compared against the programmed
                // count from the filter.
                if (i < compatibleKeysQty)
                {
                    electronicKey.ProgrammedMode = CLIQAPIProgrammingMode.Functional;
                }
                else
                {
                    electronicKey.ProgrammedMode = CLIQAPIProgrammingMode.Unprogrammed;
                }
                // GetASICVersion returns 0 for any XML value other than the three it knows. That
                // result ends the import, and the message carries the raw XML enum value.
                electronicKey.ASICVersion = GetASICVersion(xmlElectronicKey);
                if (electronicKey.ASICVersion == 0)
                {
                    LogManager.LogException(new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo ASIC de la clave no es correcto", xmlElectronicKey.ASICVersion.ToString()));
                    throw new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo ASIC de la clave no es correcto", xmlElectronicKey.ASICVersion.ToString());
                }
                electronicKey.CLIQFCode = keyGroup.CLIQFCode;
                // The firmware version is copied field by field from the XML Firmware.Version. The
                // schedule mode then depends on the firmware's MultiWindowSchedule capability.
                electronicKey.FirmwareVersion = GetFirmwareVersion(xmlElectronicKey);
                electronicKey.IDHandIn = 0;
                electronicKey.ScheduleMode = GetScheduleMode(xmlElectronicKey);
                // Keys without Quartz always end with schedule mode None, whatever the firmware
                // reports, and mode None clears ScheduleData.
                if (!xmlElectronicKey.Quartz)
                {
                    electronicKey.ScheduleMode = KeyScheduleMode.None;
                }
                if (electronicKey.ScheduleMode == KeyScheduleMode.None)
                {
                    electronicKey.ScheduleData = null;
                }
                if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                {
                    // The cast expects ScheduleData to hold a KeyStandardSchedule once the mode is
                    // Standard. Its day objects are edited in place, not replaced.
                    KeyStandardSchedule stdSchedule = (KeyStandardSchedule)electronicKey.ScheduleData;
                    // AlwaysValid enables all seven days from 00:00 to 23:59 and takes priority
                    // over NeverValid and over the per-day times.
                    if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.AlwaysValid.AlwaysValid)
                    {
                        stdSchedule.Sunday.Enabled = true;
                        stdSchedule.Sunday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Sunday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        stdSchedule.Monday.Enabled = true;
                        stdSchedule.Monday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Monday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        stdSchedule.Tuesday.Enabled = true;
                        stdSchedule.Tuesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Tuesday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        stdSchedule.Wednesday.Enabled = true;
                        stdSchedule.Wednesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Wednesday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        stdSchedule.Thursday.Enabled = true;
                        stdSchedule.Thursday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Thursday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        stdSchedule.Friday.Enabled = true;
                        stdSchedule.Friday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Friday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        stdSchedule.Saturday.Enabled = true;
                        stdSchedule.Saturday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Saturday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                    }
                    else if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.NeverValid.NeverValid)
                    {
                        // NeverValid disables all seven days and sets both times to 00:00. This is
                        // the same pattern that IsStandardScheduleDayValid rejects.
                        stdSchedule.Sunday.Enabled = false;
                        stdSchedule.Sunday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Sunday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Monday.Enabled = false;
                        stdSchedule.Monday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Monday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Tuesday.Enabled = false;
                        stdSchedule.Tuesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Tuesday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Wednesday.Enabled = false;
                        stdSchedule.Wednesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Wednesday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Thursday.Enabled = false;
                        stdSchedule.Thursday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Thursday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Friday.Enabled = false;
                        stdSchedule.Friday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Friday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Saturday.Enabled = false;
                        stdSchedule.Saturday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        stdSchedule.Saturday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                    }
                    else
                    {
                        // Each day takes its start and end times from the XML, and only then is
                        // Enabled worked out from those two parsed times. For example, 08:00:00 to
                        // 17:30:00 gives an enabled day, while a missing or blank end time gives
                        // null and a disabled day.
                        stdSchedule.Sunday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.StartTime);
                        stdSchedule.Sunday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.EndTime);
                        stdSchedule.Sunday.Enabled = IsStandardScheduleDayValid(stdSchedule.Sunday);
                        stdSchedule.Monday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.StartTime);
                        stdSchedule.Monday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.EndTime);
                        stdSchedule.Monday.Enabled = IsStandardScheduleDayValid(stdSchedule.Monday);
                        stdSchedule.Tuesday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.StartTime);
                        stdSchedule.Tuesday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.EndTime);
                        stdSchedule.Tuesday.Enabled = IsStandardScheduleDayValid(stdSchedule.Tuesday);
                        stdSchedule.Wednesday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.StartTime);
                        stdSchedule.Wednesday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.EndTime);
                        stdSchedule.Wednesday.Enabled = IsStandardScheduleDayValid(stdSchedule.Wednesday);
                        stdSchedule.Thursday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.StartTime);
                        stdSchedule.Thursday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.EndTime);
                        stdSchedule.Thursday.Enabled = IsStandardScheduleDayValid(stdSchedule.Thursday);
                        stdSchedule.Friday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.StartTime);
                        stdSchedule.Friday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.EndTime);
                        stdSchedule.Friday.Enabled = IsStandardScheduleDayValid(stdSchedule.Friday);
                        stdSchedule.Saturday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.StartTime);
                        stdSchedule.Saturday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.EndTime);
                        stdSchedule.Saturday.Enabled = IsStandardScheduleDayValid(stdSchedule.Saturday);
                    }
                }
                if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                {
                    // Save adds slots to the Advanced schedule as it stands and does not clear it
                    // first; Update clears it before adding.
                    KeyAdvancedSchedule advSchedule = (KeyAdvancedSchedule)electronicKey.ScheduleData;

                    if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.AlwaysValid.AlwaysValid)
                    {
                        // AlwaysValid becomes one slot running from Sunday 00:00 to Saturday
                        // 23:59.
                        KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                        slot.FromDayOfWeek = ScheduleDayOfWeek.Sunday;
                        slot.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                        slot.ToDayOfWeek = ScheduleDayOfWeek.Saturday;
                        slot.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        advSchedule.Slots.Add(slot);
                    }
                    else if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.NeverValid.NeverValid)
                    {
                        // NeverValid fills 32 slots, each created by
                        // KeyScheduleUtils.CreateNullKeyAdvancedScheduleSlot.
                        KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();

                        for (int j = 0; j < 32; j++)
                        {
                            KeyAdvancedScheduleSlot slot = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();
                            advSchedule.Slots.Add(slot);
                        }
                    }
                    else
                    {
                        // Otherwise each XML time window becomes one slot, in file order. A day
                        // value that GetScheduleDayOfWeek does not list becomes Sunday, and an
                        // unparsable or missing time becomes null.
                        int slotsQty = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Count;
                        for (int j = 0; j < slotsQty; j++)
                        {
                            KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                            slot.FromDayOfWeek = GetScheduleDayOfWeek(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].StartDay);
                            slot.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].StartTime);
                            slot.ToDayOfWeek = GetScheduleDayOfWeek(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].EndDay);
                            slot.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].EndTime);
                            advSchedule.Slots.Add(slot);
                        }
                    }
                }

                if (xmlElectronicKey.Quartz)
                {
                    // Validity cases: with no start and no end date the mode is Always with null
                    // dates. With both dates and start after end the mode is Never. With both
                    // dates in order the mode is FromTo with those dates. With only an end date
                    // the mode is FromTo from the fixed start date below. With only a start date
                    // the mode stays Always, and ValidityFrom and ValidityTo are not set in this
                    // block.
                    electronicKey.ValidityMode = KeyValidityMode.Always;
                    if (!xmlElectronicKey.UserKeyConfiguration.ValidityStartDateSpecified)
                    {
                        if (!xmlElectronicKey.UserKeyConfiguration.ValidityEndDateSpecified)
                        {
                            electronicKey.ValidityMode = KeyValidityMode.Always;
                            electronicKey.ValidityFrom = null;
                            electronicKey.ValidityTo = null;
                        }
                    }
                    if (xmlElectronicKey.UserKeyConfiguration.ValidityStartDateSpecified)
                    {
                        if (xmlElectronicKey.UserKeyConfiguration.ValidityEndDateSpecified)
                        {
                            // Both dates are compared as they are; a start later than the end
                            // makes the key Never valid, with its dates cleared.
                            if (xmlElectronicKey.UserKeyConfiguration.ValidityStartDate > xmlElectronicKey.UserKeyConfiguration.ValidityEndDate)
                            {
                                electronicKey.ValidityMode = KeyValidityMode.Never;
                                electronicKey.ValidityFrom = null;
                                electronicKey.ValidityTo = null;
                            }
                            else
                            {
                                electronicKey.ValidityFrom = xmlElectronicKey.UserKeyConfiguration.ValidityStartDate;
                                electronicKey.ValidityTo = xmlElectronicKey.UserKeyConfiguration.ValidityEndDate;
                                electronicKey.ValidityMode = KeyValidityMode.FromTo;
                            }
                        }
                    }
                    if (!xmlElectronicKey.UserKeyConfiguration.ValidityStartDateSpecified)
                    {
                        if (xmlElectronicKey.UserKeyConfiguration.ValidityEndDateSpecified)
                        {
                            // When only an end date is given, the fixed date on this line fills in
                            // the start, so the stored range is still From–To.
                            electronicKey.ValidityFrom = new DateTime(2000, 1, 1);
                            electronicKey.ValidityTo = xmlElectronicKey.UserKeyConfiguration.ValidityEndDate;
                            electronicKey.ValidityMode = KeyValidityMode.FromTo;
                        }
                    }
                    // Schedule mode None resets validity to Always with null dates, after all the
                    // date rules above.
                    if (electronicKey.ScheduleMode == KeyScheduleMode.None)
                    {
                        electronicKey.ValidityMode = KeyValidityMode.Always;
                        electronicKey.ValidityFrom = null;
                        electronicKey.ValidityTo = null;
                    }
                }
                else
                {
                    // Non-Quartz keys are always valid and have no date range.
                    electronicKey.ValidityMode = KeyValidityMode.Always;
                    electronicKey.ValidityFrom = null;
                    electronicKey.ValidityTo = null;
                }
                if (xmlElectronicKey.Quartz)
                {
                    // Quartz keys copy both DST dates from QuartzSettings, and non-Quartz keys
                    // store null for both.
                    DateTime DSTStartDate = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTStartDate;
                    electronicKey.DSTSummer = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTStartDate;
                    DateTime DSTEndDate = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTEndDate;
                    electronicKey.DSTWinter = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTEndDate;
                }
                else
                {
                    electronicKey.DSTSummer = null;
                    electronicKey.DSTWinter = null;
                }
                // These tracking fields start at their initial values. The last audit trail time
                // uses DateTime.MinValue rather than null.
                electronicKey.JobElementStatus = JobElementStatus.None;
                electronicKey.LastDSTUpdate = null;
                electronicKey.StatusChangedNotes = "";
                electronicKey.LastAuditTrailSavingDateTime = DateTime.MinValue;
                electronicKey.ArticleNumber = "";
                // UseSchedule: for Standard it is true unless AlwaysValid or NeverValid is set.
                // For Advanced it is true only when the XML has at least one time window, so an
                // AlwaysValid Advanced key with no windows gets one slot but UseSchedule false.
                // For non-Quartz keys it is false.
                if (xmlElectronicKey.Quartz)
                {
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                    {
                        electronicKey.UseSchedule = true;
                        if ((xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.AlwaysValid.AlwaysValid) ||
                            (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.NeverValid.NeverValid))
                        {
                            electronicKey.UseSchedule = false;
                        }
                    }
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                    {
                        if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Count > 0)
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
                    electronicKey.UseSchedule = false;
                }

                // LOALMaxSize is always copied. For the other two sizes, -1 means the value in the
                // XML is left out, and the new object's own value is kept.
                electronicKey.LOALMaxSize = xmlElectronicKey.ListSizes.LOALMaxSize;

                if (xmlElectronicKey.ListSizes.ScheduleMaxSize != -1)
                {
                    electronicKey.ScheduleMaxSize = xmlElectronicKey.ListSizes.ScheduleMaxSize;
                }

                if (xmlElectronicKey.ListSizes.LOTMaxSize != -1)
                {
                    electronicKey.LOTMaxSize = xmlElectronicKey.ListSizes.LOTMaxSize;
                }

                electronicKey.LastRemoteUpdate = DateTime.MinValue;

                // LOAL
                ProcessXMLElectronicKeyImportingLOAL(xmlElectronicKey);

                // The record is created only after all fields and the LOAL accesses have been
                // filled in. Any exception thrown above stops before this call, so a failing key
                // is never created.
                ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().CreateElectronicKey(electronicKey);

                // Every created key adds one to the imported count in the issues summary.
                AdapterContext.Issues.ImportedCount++;
                // Created keys are recorded under their external ID in ImportedElectronicKeys, so
                // that later steps can find them from XML references.
                AdapterContext.DataLookups.ImportedElectronicKeys.Add(electronicKey.IDExternal, electronicKey);

                int idKeyGroup = electronicKey.IDKeyGroup;
                // The per-group count is raised in place, so KeyGroupElectronicKeysQty must
                // already hold an entry for this internal key group ID.
                AdapterContext.DataLookups.KeyGroupElectronicKeysQty[idKeyGroup]++;

                // Eventos

                ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyImportCreationEvent(electronicKey, DateTime.Now, AdapterContext.MasterCKey);

                // Logs

                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // The business log entry uses the Import action. Its entity FCode comes from the
                // key group, and the group and UID values are the ones after the 65535-to-0
                // change.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, "Electronic Key", LogBusinessEntityType.ElectronicKey, new LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, GetLogBusinessEntityFCode(keyGroup), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.Import));
            }

            // The keys service is reset once for the system after all keys have been written, not
            // once per key.
            ServiceLocator.Current.GetService<ICKeysService>().Reset(AdapterContext.IDSystem);
        }


        /// <summary>
        /// Guarda los datos
        /// </summary>
        public void Update()
        {
            // Unlike Save, Update takes internal IDs for new keys from the system counters
            // service, so they do not depend on the loop position.
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            int keysQty = AdapterContext.Data.ElectronicKeys.Count;
            int uprogKeysQty = AdapterContext.Data.UnprogrammedElements.ElectronicKeys.Count;

            List<XMLElectronicKey> compatibleKeys = new List<XMLElectronicKey>();
            List<XMLElectronicKey> compatibleUprogKeys = new List<XMLElectronicKey>();

            // The same compatibility filter as Save, including the handling of a bad ID prefix.
            for (int i = 0; i < keysQty; i++)
            {
                XMLElectronicKey xmlElectronicKey = AdapterContext.Data.ElectronicKeys[i];

                if (!CheckElectronicKeyCompatibility(xmlElectronicKey))
                {
                    compatibleKeys.Add(xmlElectronicKey);
                }
            }

            for (int i = 0; i < uprogKeysQty; i++)
            {
                XMLElectronicKey xmlElectronicKey = AdapterContext.Data.UnprogrammedElements.ElectronicKeys[i];

                if (!CheckElectronicKeyCompatibility(xmlElectronicKey))
                {
                    compatibleUprogKeys.Add(xmlElectronicKey);
                }
            }

            int compatibleKeysQty = compatibleKeys.Count;
            int compatibleUprogKeysQty = compatibleUprogKeys.Count;

            // Progress and cancel run as in Save: the cancel check comes before each key is
            // touched, and the bar moves to i + 1.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, compatibleKeysQty + compatibleUprogKeysQty, 0);
            for (int i = 0; i < compatibleKeysQty + compatibleUprogKeysQty; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, compatibleKeysQty + compatibleUprogKeysQty, i + 1);

                XMLElectronicKey xmlElectronicKey;

                if (i < compatibleKeysQty)
                {
                    xmlElectronicKey = compatibleKeys[i];
                }
                else
                {
                    xmlElectronicKey = compatibleUprogKeys[i - compatibleKeysQty];
                }

                // Two flags decide what gets written. A new key gets every field. A stored key
                // that was Planned also gets its status, schedule, validity, UseSchedule and FCode
                // worked out again. Any other stored key keeps those values, and only empty or
                // unset fields are filled in.
                bool isNewElectronicKey = false;
                bool electronicKeyWasPlanned = false;
                // Claves 
                ElectronicKey electronicKey = GetElectronicKeyByExternalID(xmlElectronicKey.ID);
                // The key is looked up by external ID within AdapterContext.IDSystem, and a key
                // that is not found is treated as new.
                if (electronicKey == null)
                {
                    electronicKey = new ElectronicKey();
                    isNewElectronicKey = true;
                }
                else
                {
                    // Whether the key was Planned is read before the status is rewritten further
                    // down, because the rewrite depends on it.
                    electronicKeyWasPlanned = (electronicKey.Status == KeyStatus.Planned);
                }

                if (isNewElectronicKey)
                {
                    electronicKey.IDSystem = AdapterContext.IDSystem;
                }
                if (isNewElectronicKey)
                {
                    // The counters are updated right after each new ID is handed out, so the next
                    // new key in the same loop gets a different ID.
                    electronicKey.ID = systemCountersService.GetNextIDElectronicKey(AdapterContext.IDSystem);
                    systemCountersService.UpdateSystemCounters();
                }
                if (isNewElectronicKey)
                {
                    electronicKey.IDExternal = xmlElectronicKey.ID;
                }

                KeyGroup keyGroup = null;

                // A new key takes its group from the XML reference, which must be in
                // ImportedKeyGroups. A stored key keeps the group it already has, loaded by its
                // stored IDKeyGroup, even if the XML now names another group.
                if (isNewElectronicKey)
                {
                    string kg = xmlElectronicKey.KeyGroupReference.Ref;

                    if (!AdapterContext.DataLookups.ImportedKeyGroups.TryGetValue(kg, out keyGroup))
                    {
                        LogManager.LogException(new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "La clave importada se encuentra asociada a un grupo de claves no válido", xmlElectronicKey.KeyGroupReference.Ref));
                        throw new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "La clave importada se encuentra asociada a un grupo de claves no válido", xmlElectronicKey.KeyGroupReference.Ref);
                    }
                    electronicKey.IDKeyGroup = keyGroup.ID;
                }
                else
                {
                    keyGroup = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(electronicKey.IDSystem, electronicKey.IDKeyGroup);
                }

                if (isNewElectronicKey)
                {
                    int idKeyLine = keyGroup.IDKeyLine;
                    // The key line is set only for new keys; stored keys keep theirs.
                    electronicKey.IDKeyLine = keyGroup.IDKeyLine;
                }

                // Name, Marking and AltMarking are filled from the XML only when the stored value
                // counts as empty under IsEmptyField, so values already entered are kept.
                if (IsEmptyField(electronicKey.Name))
                {
                    electronicKey.Name = GetString(xmlElectronicKey.Name, DataModelSizes.ElectronicKeys.Name);
                }

                if (IsEmptyField(electronicKey.Marking))
                {
                    electronicKey.Marking = GetString(xmlElectronicKey.Marking, DataModelSizes.ElectronicKeys.Marking);
                }

                if (IsEmptyField(electronicKey.AltMarking))
                {
                    electronicKey.AltMarking = GetString(xmlElectronicKey.SecondMarking, DataModelSizes.ElectronicKeys.AltMarking);
                }

                // Notes, key holder and hand-out are set to their initial values only on new keys,
                // so values on stored keys are not lost.
                if (isNewElectronicKey)
                {
                    electronicKey.Notes = "";
                }

                if (isNewElectronicKey)
                {
                    electronicKey.IDKeyHolder = 0;
                }

                if (isNewElectronicKey)
                {
                    electronicKey.IDHandOut = 0;
                }

                // Status is set again only for new or formerly Planned keys, with the same
                // precedence as Save: Lost, then Broken, then Planned, then InStock. Stored keys
                // in any other status keep it.
                if (isNewElectronicKey || electronicKeyWasPlanned)
                {
                    electronicKey.Status = KeyStatus.InStock;
                    if (xmlElectronicKey.FuturePlanned)
                    {
                        electronicKey.Status = KeyStatus.Planned;
                    }
                    if (xmlElectronicKey.Broken)
                    {
                        electronicKey.Status = KeyStatus.Broken;
                    }
                    if (xmlElectronicKey.Lost)
                    {
                        electronicKey.Status = KeyStatus.Lost;
                    }
                }

                // The device type is worked out again for new keys and for stored keys whose
                // device type is None; a None result still ends the import.
                if (isNewElectronicKey || electronicKey.DeviceType == KeyDeviceType.None)
                {
                    electronicKey.DeviceType = GetDeviceType(xmlElectronicKey, keyGroup);
                    if (electronicKey.DeviceType == KeyDeviceType.None)
                    {
                        LogManager.LogException(new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo DeviceType determinado a partir del XML es incorrecto", keyGroup.CLIQFCode.ToString()));
                        throw new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo DeviceType determinado a partir del XML es incorrecto", keyGroup.CLIQFCode.ToString());
                    }
                }

                // A stored group value above zero is kept. The 65535 check below applies in every
                // case, so a stored 65535 is not replaced by the group's value but is turned into
                // 0.
                if (isNewElectronicKey || electronicKey.CLIQGroup <= 0)
                {
                    electronicKey.CLIQGroup = keyGroup.CLIQGroup;
                }

                if (electronicKey.CLIQGroup == 65535)
                {
                    electronicKey.CLIQGroup = 0;
                }

                // The UID follows the same rule: taken from the XML when new or not above zero,
                // then 65535 becomes 0.
                if (isNewElectronicKey || electronicKey.CLIQUID <= 0)
                {
                    electronicKey.CLIQUID = xmlElectronicKey.UID;
                }

                if (electronicKey.CLIQUID == 65535)
                {
                    electronicKey.CLIQUID = 0;
                }

                // Once a key is Functional it stays so. For example, a stored Functional key that
                // now appears only among the unprogrammed keys keeps Functional, while a stored
                // Unprogrammed key found among programmed keys becomes Functional.
                if (isNewElectronicKey || electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                {
                    if (i < compatibleKeysQty)
                    {
                        electronicKey.ProgrammedMode = CLIQAPIProgrammingMode.Functional;
                    }
                    else
                    {
                        electronicKey.ProgrammedMode = CLIQAPIProgrammingMode.Unprogrammed;
                    }
                }

                // ASIC and firmware are always overwritten from the XML for new and stored keys
                // alike, and an unknown ASIC still ends the import.
                electronicKey.ASICVersion = GetASICVersion(xmlElectronicKey);
                if (electronicKey.ASICVersion == 0)
                {
                    LogManager.LogException(new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo ASIC de la clave no es correcto", xmlElectronicKey.ASICVersion.ToString()));
                    throw new ElectronicKeysImportingInvalidDataException(xmlElectronicKey.ID, "El campo ASIC de la clave no es correcto", xmlElectronicKey.ASICVersion.ToString());
                }

                // The FCode is taken from the group for new or Planned keys, and also for a stored
                // key whose FCode is None.
                if (isNewElectronicKey || electronicKeyWasPlanned || electronicKey.CLIQFCode == CLIQAPIFCode.None)
                {
                    electronicKey.CLIQFCode = keyGroup.CLIQFCode;
                }

                electronicKey.FirmwareVersion = GetFirmwareVersion(xmlElectronicKey);

                if (isNewElectronicKey)
                {
                    electronicKey.IDHandIn = 0;
                }
                // The schedule mode is worked out again only for new or Planned keys; other stored
                // keys keep their mode and schedule unchanged.
                if (isNewElectronicKey || electronicKeyWasPlanned)
                {
                    electronicKey.ScheduleMode = GetScheduleMode(xmlElectronicKey);
                    if (!xmlElectronicKey.Quartz)
                    {
                        electronicKey.ScheduleMode = KeyScheduleMode.None;
                    }
                }

                if (isNewElectronicKey || electronicKeyWasPlanned)
                {
                    if (electronicKey.ScheduleMode == KeyScheduleMode.None)
                    {
                        electronicKey.ScheduleData = null;
                    }
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                    {
                        // As in Save, the Standard schedule object in ScheduleData is edited in
                        // place with the same always, never and per-day rules.
                        KeyStandardSchedule stdSchedule = (KeyStandardSchedule)electronicKey.ScheduleData;
                        if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.AlwaysValid.AlwaysValid)
                        {
                            stdSchedule.Sunday.Enabled = true;
                            stdSchedule.Sunday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Sunday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            stdSchedule.Monday.Enabled = true;
                            stdSchedule.Monday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Monday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            stdSchedule.Tuesday.Enabled = true;
                            stdSchedule.Tuesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Tuesday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            stdSchedule.Wednesday.Enabled = true;
                            stdSchedule.Wednesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Wednesday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            stdSchedule.Thursday.Enabled = true;
                            stdSchedule.Thursday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Thursday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            stdSchedule.Friday.Enabled = true;
                            stdSchedule.Friday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Friday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            stdSchedule.Saturday.Enabled = true;
                            stdSchedule.Saturday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Saturday.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                        }
                        else if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.NeverValid.NeverValid)
                        {
                            stdSchedule.Sunday.Enabled = false;
                            stdSchedule.Sunday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Sunday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Monday.Enabled = false;
                            stdSchedule.Monday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Monday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Tuesday.Enabled = false;
                            stdSchedule.Tuesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Tuesday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Wednesday.Enabled = false;
                            stdSchedule.Wednesday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Wednesday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Thursday.Enabled = false;
                            stdSchedule.Thursday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Thursday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Friday.Enabled = false;
                            stdSchedule.Friday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Friday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Saturday.Enabled = false;
                            stdSchedule.Saturday.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            stdSchedule.Saturday.ToTime = new DateTime(1, 1, 1, 0, 0, 0);
                        }
                        else
                        {
                            // Each day's times come first, and Enabled is computed from them, so a
                            // day with a missing or 00:00 end time is turned off.
                            stdSchedule.Sunday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.StartTime);
                            stdSchedule.Sunday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.EndTime);
                            stdSchedule.Sunday.Enabled = IsStandardScheduleDayValid(stdSchedule.Sunday);
                            stdSchedule.Monday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.StartTime);
                            stdSchedule.Monday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.EndTime);
                            stdSchedule.Monday.Enabled = IsStandardScheduleDayValid(stdSchedule.Monday);
                            stdSchedule.Tuesday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.StartTime);
                            stdSchedule.Tuesday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.EndTime);
                            stdSchedule.Tuesday.Enabled = IsStandardScheduleDayValid(stdSchedule.Tuesday);
                            stdSchedule.Wednesday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.StartTime);
                            stdSchedule.Wednesday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.EndTime);
                            stdSchedule.Wednesday.Enabled = IsStandardScheduleDayValid(stdSchedule.Wednesday);
                            stdSchedule.Thursday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.StartTime);
                            stdSchedule.Thursday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.EndTime);
                            stdSchedule.Thursday.Enabled = IsStandardScheduleDayValid(stdSchedule.Thursday);
                            stdSchedule.Friday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.StartTime);
                            stdSchedule.Friday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.EndTime);
                            stdSchedule.Friday.Enabled = IsStandardScheduleDayValid(stdSchedule.Friday);
                            stdSchedule.Saturday.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.StartTime);
                            stdSchedule.Saturday.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.EndTime);
                            stdSchedule.Saturday.Enabled = IsStandardScheduleDayValid(stdSchedule.Saturday);
                        }
                    }
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                    {
                        // The slots the stored Advanced schedule already holds are replaced by the
                        // slots from the file.
                        KeyAdvancedSchedule advSchedule = (KeyAdvancedSchedule)electronicKey.ScheduleData;
                        advSchedule.Slots.Clear();

                        if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.AlwaysValid.AlwaysValid)
                        {
                            KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                            slot.FromDayOfWeek = ScheduleDayOfWeek.Sunday;
                            slot.FromTime = new DateTime(1, 1, 1, 0, 0, 0);
                            slot.ToDayOfWeek = ScheduleDayOfWeek.Saturday;
                            slot.ToTime = new DateTime(1, 1, 1, 23, 59, 0);
                            advSchedule.Slots.Add(slot);
                        }
                        else if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.NeverValid.NeverValid)
                        {
                            KeyScheduleUtils keyScheduleUtils = new KeyScheduleUtils();

                            for (int j = 0; j < 32; j++)
                            {
                                KeyAdvancedScheduleSlot slot = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();
                                advSchedule.Slots.Add(slot);
                            }
                        }
                        else
                        {
                            int slotsQty = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Count;
                            for (int j = 0; j < slotsQty; j++)
                            {
                                KeyAdvancedScheduleSlot slot = new KeyAdvancedScheduleSlot();
                                slot.FromDayOfWeek = GetScheduleDayOfWeek(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].StartDay);
                                slot.FromTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].StartTime);
                                slot.ToDayOfWeek = GetScheduleDayOfWeek(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].EndDay);
                                slot.ToTime = GetTime(xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows[j].EndTime);
                                advSchedule.Slots.Add(slot);
                            }
                        }
                    }
                }
                // Validity follows the same rules as Save, but only for new or Planned keys; other
                // stored keys keep their validity mode and dates.
                if (isNewElectronicKey || electronicKeyWasPlanned)
                {
                    if (xmlElectronicKey.Quartz)
                    {
                        electronicKey.ValidityMode = KeyValidityMode.Always;
                        if (!xmlElectronicKey.UserKeyConfiguration.ValidityStartDateSpecified)
                        {
                            if (!xmlElectronicKey.UserKeyConfiguration.ValidityEndDateSpecified)
                            {
                                electronicKey.ValidityMode = KeyValidityMode.Always;
                                electronicKey.ValidityFrom = null;
                                electronicKey.ValidityTo = null;
                            }
                        }
                        if (xmlElectronicKey.UserKeyConfiguration.ValidityStartDateSpecified)
                        {
                            if (xmlElectronicKey.UserKeyConfiguration.ValidityEndDateSpecified)
                            {
                                if (xmlElectronicKey.UserKeyConfiguration.ValidityStartDate > xmlElectronicKey.UserKeyConfiguration.ValidityEndDate)
                                {
                                    electronicKey.ValidityMode = KeyValidityMode.Never;
                                    electronicKey.ValidityFrom = null;
                                    electronicKey.ValidityTo = null;
                                }
                                else
                                {
                                    electronicKey.ValidityFrom = xmlElectronicKey.UserKeyConfiguration.ValidityStartDate;
                                    electronicKey.ValidityTo = xmlElectronicKey.UserKeyConfiguration.ValidityEndDate;
                                    electronicKey.ValidityMode = KeyValidityMode.FromTo;
                                }
                            }
                        }
                        if (!xmlElectronicKey.UserKeyConfiguration.ValidityStartDateSpecified)
                        {
                            if (xmlElectronicKey.UserKeyConfiguration.ValidityEndDateSpecified)
                            {
                                electronicKey.ValidityFrom = new DateTime(2000, 1, 1);
                                electronicKey.ValidityTo = xmlElectronicKey.UserKeyConfiguration.ValidityEndDate;
                                electronicKey.ValidityMode = KeyValidityMode.FromTo;
                            }
                        }

                        if (electronicKey.ScheduleMode == KeyScheduleMode.None)
                        {
                            electronicKey.ValidityMode = KeyValidityMode.Always;
                            electronicKey.ValidityFrom = null;
                            electronicKey.ValidityTo = null;
                        }
                    }
                    else
                    {
                        electronicKey.ValidityMode = KeyValidityMode.Always;
                        electronicKey.ValidityFrom = null;
                        electronicKey.ValidityTo = null;
                    }
                }

                // DST dates are set only on new keys; stored keys, including Planned ones, keep
                // their DST values.
                if (isNewElectronicKey)
                {
                    if (xmlElectronicKey.Quartz)
                    {
                        DateTime DSTStartDate = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTStartDate;
                        electronicKey.DSTSummer = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTStartDate;
                        DateTime DSTEndDate = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTEndDate;
                        electronicKey.DSTWinter = xmlElectronicKey.UserKeyConfiguration.QuartzSettings.DSTEndDate;
                    }
                    else
                    {
                        electronicKey.DSTSummer = null;
                        electronicKey.DSTWinter = null;
                    }
                }

                // These tracking fields are set to their initial values only on new keys, so
                // stored tracking data is kept.
                if (isNewElectronicKey)
                {
                    electronicKey.JobElementStatus = JobElementStatus.None;
                }
                if (isNewElectronicKey)
                {
                    electronicKey.LastDSTUpdate = null;
                }
                if (isNewElectronicKey)
                {
                    electronicKey.StatusChangedNotes = "";
                }
                if (isNewElectronicKey)
                {
                    electronicKey.LastAuditTrailSavingDateTime = DateTime.MinValue;
                }
                if (isNewElectronicKey)
                {
                    electronicKey.ArticleNumber = "";
                }

                // New or Planned keys get UseSchedule as in Save. Other stored keys keep their
                // setting, except that the else branch turns it off when their stored schedule has
                // no information; it never turns it on.
                if (isNewElectronicKey || electronicKeyWasPlanned)
                {
                    if (xmlElectronicKey.Quartz)
                    {
                        if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                        {
                            electronicKey.UseSchedule = true;
                            if ((xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.AlwaysValid.AlwaysValid) ||
                                (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.BasicSchedule.NeverValid.NeverValid))
                            {
                                electronicKey.UseSchedule = false;
                            }
                        }
                        if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                        {
                            if (xmlElectronicKey.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Count > 0)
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
                        electronicKey.UseSchedule = false;
                    }
                }
                else
                {
                    // HasInformation is checked on the schedule object already stored with the
                    // key, not on the XML.
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Standard)
                    {
                        if (!((KeyStandardSchedule)electronicKey.ScheduleData).HasInformation())
                        {
                            electronicKey.UseSchedule = false;
                        }
                    }
                    if (electronicKey.ScheduleMode == KeyScheduleMode.Advanced)
                    {
                        if (!((KeyAdvancedSchedule)electronicKey.ScheduleData).HasInformation())
                        {
                            electronicKey.UseSchedule = false;
                        }
                    }
                }

                // List sizes are applied to new and stored keys alike, and -1 again leaves the two
                // optional sizes unchanged.
                electronicKey.LOALMaxSize = xmlElectronicKey.ListSizes.LOALMaxSize;

                if (xmlElectronicKey.ListSizes.ScheduleMaxSize != -1)
                {
                    electronicKey.ScheduleMaxSize = xmlElectronicKey.ListSizes.ScheduleMaxSize;
                }

                if (xmlElectronicKey.ListSizes.LOTMaxSize != -1)
                {
                    electronicKey.LOTMaxSize = xmlElectronicKey.ListSizes.LOTMaxSize;
                }

                if (isNewElectronicKey)
                {
                    electronicKey.LastRemoteUpdate = DateTime.MinValue;
                }

                // LOAL
                ProcessXMLElectronicKeyImportingLOAL(xmlElectronicKey);

                // New keys are created and stored keys are updated, after all fields and LOAL
                // accesses have been filled in.
                if (isNewElectronicKey)
                {
                    ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().CreateElectronicKey(electronicKey);
                }
                else
                {
                    ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().UpdateElectronicKey(electronicKey);
                }

                // Both new and stored keys go into ImportedElectronicKeys, but only new ones go
                // into ExtendedElectronicKeys.
                AdapterContext.DataLookups.ImportedElectronicKeys.Add(electronicKey.IDExternal, electronicKey);
                if (isNewElectronicKey)
                {
                    AdapterContext.DataLookups.ExtendedElectronicKeys.Add(electronicKey.IDExternal, electronicKey);
                }

                int idKeyGroup = electronicKey.IDKeyGroup;
                // Every key handled here, new or stored, raises its group's count by one.
                AdapterContext.DataLookups.KeyGroupElectronicKeysQty[idKeyGroup]++;

                // Eventos

                if (isNewElectronicKey)
                {
                    // The creation event and the imported count apply only to new keys; updated
                    // keys add neither.
                    ServiceLocator.Current.GetService<IEventActions>().GenerateElectronicKeyImportCreationEvent(electronicKey, DateTime.Now, AdapterContext.MasterCKey);

                    AdapterContext.Issues.ImportedCount++;
                }

                // Logs

                {
                    // Operaciones de log

                    ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                    // New keys are logged with ImportExtension and stored keys with
                    // UpdateExtension; the entity data is the same in both.
                    if (isNewElectronicKey)
                    {
                        logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, "Electronic Key", LogBusinessEntityType.ElectronicKey, new LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, GetLogBusinessEntityFCode(keyGroup), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.ImportExtension));
                    }
                    else
                    {
                        logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, "Electronic Key", LogBusinessEntityType.ElectronicKey, new LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.Data.MKSInfo.MKSName, GetLogBusinessEntityFCode(keyGroup), electronicKey.CLIQGroup, electronicKey.CLIQUID), LogBusinessAction.UpdateExtension));
                    }
                }
            }

            // As in Save, the keys service is reset once for the system after the loop.
            ServiceLocator.Current.GetService<ICKeysService>().Reset(AdapterContext.IDSystem);
        }

        /// <summary>
        /// Comprueba si la clave electrónica es compatible
        /// </summary>
        private bool CheckElectronicKeyCompatibility(XMLElectronicKey xmlElectronicKey)
        {
            // a) Si el identificador de la clave no tiene underscore
            if (xmlElectronicKey.ID.IndexOf('_') == -1)
            {
                // An ID with no underscore returns false, so Save and Update keep that key.
                return false;
            }

            // b) Si el KeyGroup de la clave no es de 35
            byte keyGroupPrefix;
            // Only the text before the first underscore is parsed as a byte. For example, "35_7"
            // gives 35 and returns true, so the key is left out; "36_7", "-1_7" and "x_7" return
            // false, so the key is kept.
            if (!Byte.TryParse(xmlElectronicKey.ID.Split('_')[0], out keyGroupPrefix) || keyGroupPrefix != 0x23)
            {
                return false;
            }

            // True is returned only for a prefix of exactly 35, the one case in which Save and
            // Update leave the key out.
            return true;
        }

        /// <summary>
        /// Obtiene el tipo de dispositivo a partir de los datos XML
        /// </summary>
        /// <param name="keyGroup">El grupo de claves, necesario para poder averiguar el FCode</param>
        /// <returns>El tipo del dispositivo apartir de los datos XML</returns>
        private KeyDeviceType GetDeviceType(XMLElectronicKey xmlElectronicKey, KeyGroup keyGroup)
        {
            // DynamicKey groups give DynamicKey whatever the Quartz flag is. NormalKey groups give
            // QuartzKey or NormalKey depending on the flag, and any other FCode gives None, which
            // both callers treat as fatal.
            if (keyGroup.CLIQFCode == CLIQAPIFCode.DynamicKey)
            {
                return KeyDeviceType.DynamicKey;
            }
            if (keyGroup.CLIQFCode == CLIQAPIFCode.NormalKey)
            {
                if (xmlElectronicKey.Quartz)
                {
                    return KeyDeviceType.QuartzKey;
                }
                else
                {
                    return KeyDeviceType.NormalKey;
                }
            }

            return KeyDeviceType.None;
        }

        /// <summary>
        /// Obtiene el tipo de entidad del log business a partir de los datos de la clave
        /// </summary>
        /// <param name="keyGroup">Grupo de claves</param>
        /// <returns>El tipo de la entidad del log business</returns>
        private LogBusinessEntityFCode GetLogBusinessEntityFCode(KeyGroup keyGroup)
        {
            // This mirrors GetDeviceType without the Quartz split, so Quartz keys in NormalKey
            // groups are logged as NormalKey.
            if (keyGroup.CLIQFCode == CLIQAPIFCode.DynamicKey)
            {
                return LogBusinessEntityFCode.DynamicKey;
            }
            if (keyGroup.CLIQFCode == CLIQAPIFCode.NormalKey)
            {
                return LogBusinessEntityFCode.NormalKey;
            }

            return LogBusinessEntityFCode.None;
        }

        /// <summary>
        /// Obtiene la versión ASIC de la clave
        /// </summary>
        private byte GetASICVersion(XMLElectronicKey xmlElectronicKey)
        {
            // ASIC_1, ASIC_2 and GEN_3 map to 1, 2 and 3. Any other value gives 0, which the
            // callers turn into an import error.
            if (xmlElectronicKey.ASICVersion == XMLASICVersion.ASIC_1)
            {
                return 1;
            }
            else if (xmlElectronicKey.ASICVersion == XMLASICVersion.ASIC_2)
            {
                return 2;
            }
            else if (xmlElectronicKey.ASICVersion == XMLASICVersion.GEN_3)
            {
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// Obtiene la versión del Firmware de la clave
        /// </summary>
        private FirmwareVersion GetFirmwareVersion(XMLElectronicKey xmlElectronicKey)
        {
            // A new FirmwareVersion is built from the three XML version fields, so the XML key
            // must carry Firmware.Version.
            FirmwareVersion retVal = new FirmwareVersion();
            retVal.Major = xmlElectronicKey.Firmware.Version.Major;
            retVal.Minor = xmlElectronicKey.Firmware.Version.Minor;
            retVal.Stamp = xmlElectronicKey.Firmware.Version.Stamp;

            return retVal;
        }

        /// <summary>
        /// Obtiene el ScheduleMode XML
        /// </summary>
        /// <returns>Tipo Standard Schedule si no, Advanced Schedule si MultiWindow</returns>
        private KeyScheduleMode GetScheduleMode(XMLElectronicKey xmlElectronicKey)
        {
            // Only the firmware's MultiWindowSchedule capability is read, so this returns Advanced
            // or Standard but never None; None is set by the callers when the key has no Quartz.
            if (xmlElectronicKey.Firmware.Capabilities.MultiWindowSchedule)
            {
                return KeyScheduleMode.Advanced;
            }
            else
            {
                return KeyScheduleMode.Standard;
            }
        }

        /// <summary>
        /// Obtiene el día de la semana del horario
        /// </summary>
        /// <param name="weekDay">Día de la semana de horario XML</param>
        /// <returns>El día de la semana del formato XML</returns>
        private ScheduleDayOfWeek GetScheduleDayOfWeek(XMLWeekDay weekDay)
        {
            // Each XML week day maps to the day of the same name, and any value outside the seven
            // listed ones falls back to Sunday.
            switch (weekDay)
            {
                case XMLWeekDay.SUNDAY: return ScheduleDayOfWeek.Sunday;
                case XMLWeekDay.MONDAY: return ScheduleDayOfWeek.Monday;
                case XMLWeekDay.TUESDAY: return ScheduleDayOfWeek.Tuesday;
                case XMLWeekDay.WEDNESDAY: return ScheduleDayOfWeek.Wednesday;
                case XMLWeekDay.THURSDAY: return ScheduleDayOfWeek.Thursday;
                case XMLWeekDay.FRIDAY: return ScheduleDayOfWeek.Friday;
                case XMLWeekDay.SATURDAY: return ScheduleDayOfWeek.Saturday;
                default: return ScheduleDayOfWeek.Sunday;
            }
        }

        /// <summary>
        /// Comprueba si un día de la horario standard se encuentra activo
        /// </summary>
        /// <param name="standardScheduleDay">Un objeto KeyStandardScheduleDay</param>
        /// <returns>True si está activo</returns>
        private bool IsStandardScheduleDayValid(KeyStandardScheduleDay standardScheduleDay)
        {
            // A day is enabled only when both times are present, the start is not after the end,
            // and the end is not exactly 00:00. For example, 22:00–06:00 and 00:00–00:00 give
            // false, while 00:00–23:59 gives true.
            if (standardScheduleDay.FromTime == null)
            {
                return false;
            }

            if (standardScheduleDay.ToTime == null)
            {
                return false;
            }

            if ((standardScheduleDay.FromTime > standardScheduleDay.ToTime))
            {
                return false;
            }

            // An end of exactly midnight turns the day off even when the start is also 00:00; a
            // start of 00:00 with an end of 00:01 is still valid.
            if (standardScheduleDay.ToTime.Value.Hour == 0)
            {
                if (standardScheduleDay.ToTime.Value.Minute == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Obtiene una fecha y hora en formato DateTime a partir de una fecha y hora formato XML
        /// </summary>
        /// <param name="xmlTime">Una fecha y hora formato XML</param>
        /// <returns>La fecha y hora en un objeto DateTime</returns>
        private DateTime? GetTime(string xmlTime)
        {
            // Null, empty or blank text gives null, which later turns the schedule day off.
            if (xmlTime == null)
            {
                return null;
            }

            if (xmlTime.Trim() == "")
            {
                return null;
            }

            // The text must split into exactly three parts on colons, like "08:30:45"; "08:30"
            // gives null.
            string[] xmlTimeSplited = xmlTime.Split(':');

            if (xmlTimeSplited.Length != 3)
            {
                return null;
            }

            // Hour and minute are parsed as integers and the seconds part is ignored and set to 0.
            // Int32.Parse throws on non-numeric parts, and the DateTime constructor throws on an
            // hour above 23 or a minute above 59.
            int hour = Int32.Parse(xmlTimeSplited[0]);
            int minute = Int32.Parse(xmlTimeSplited[1]);
            int second = 0;

            // Only the time of day matters; the date is fixed at 1/1/1. For example, "08:30:45"
            // becomes 08:30:00 on that date.
            return new DateTime(1, 1, 1, hour, minute, second);
        }

        /// <summary>
        /// Obtiene la cantidad de claves de una aplicación
        /// </summary>
        /// <param name="idSystem">La aplicación</param>
        /// <returns>La cantidad de claves electrónicas</returns>
        private int GetNumberOfElectronicKeysInSystem(int idSystem)
        {
            // Loads the full list of keys for the system from IElectronicKeysService and returns
            // its count.
            return ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(idSystem).Count;
        }

        /// <summary>
        /// Obtiene una clave electrónica por id externo
        /// </summary>
        /// <param name="externalID">La ID externa</param>
        /// <returns>Una clave electrónica</returns>
        private ElectronicKey GetElectronicKeyByExternalID(string externalID)
        {
            // The lookup is limited to the system being imported, so the same external ID in
            // another system is not matched.
            return ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByExternalID(AdapterContext.IDSystem, externalID);
        }

        /// <summary>
        /// Añade a los accesos de la clave los cilindros autorizados indicados en sus etiquetas
        /// </summary>
        /// <param name="xmlElectronicKey">La clave electrónica XML</param>
        private void ProcessXMLElectronicKeyImportingLOAL(XMLElectronicKey xmlElectronicKey)
        {
            // Tags are read as "/side/ref". A tag like "/A/C12" splits into "", "A" and "C12" and
            // adds cylinder C12 on side A. Tags without a leading slash, or with any other number
            // of parts, are skipped.
            for (int i = 0; i < xmlElectronicKey.Tags.Count; i++)
            {
                string[] tagParts = xmlElectronicKey.Tags[i].Tag.Split('/');

                if (tagParts.Length == 3)
                {
                    if (tagParts[0] == "")
                    {
                        // At most one XMLKeyAccess per key ID is kept in the parsed data. The
                        // first valid tag creates it, and later tags, from this call or a later
                        // one, add to the same entry.
                        XMLKeyAccess keyAccess = AdapterContext.Data.KeyAccesses.Find(k => k.Ref == xmlElectronicKey.ID);
                        if (keyAccess == null)
                        {
                            keyAccess = new XMLKeyAccess();
                            keyAccess.Ref = xmlElectronicKey.ID;
                            AdapterContext.Data.KeyAccesses.Add(keyAccess);
                        }

                        XMLAuthorisedCylinder authorisedCylinder = new XMLAuthorisedCylinder();
                        authorisedCylinder.Ref = tagParts[2];
                        authorisedCylinder.Side = tagParts[1];
                        // Cylinders are added without checking for duplicates, so two tags naming
                        // the same cylinder and side give two entries.
                        keyAccess.LOALCylinders.Add(authorisedCylinder);
                    }
                }
            }
        }
    }
}
