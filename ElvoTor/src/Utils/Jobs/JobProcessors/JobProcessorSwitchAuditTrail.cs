/*
 * Switches the audit-trail flag in a cylinder's option block through a key port, and parses
 * audit-trail records read from a cylinder. ProcessJob reads two 8-byte option blocks from the
 * job's first and third key tasks. It sets or clears bit 0 of byte 1 as the job's extra data
 * requests, stores the result on the cylinder and saves it. If the two blocks differ in anything
 * other than the audit-trail flag, it queues a synchronisation job and returns false.
 * ParseCylinderAuditTrailEvents walks a buffer of 12-byte records, resolves each key identity and
 * filters the items by serialized filter settings; CutListByDate then trims undated items from
 * both ends.
 */
using System;
using System.Collections.Generic;
using System.Security.Policy;

using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Utils.Arrays;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.Lockchart;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Types.AuditTrail;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Job processor whose methods resolve every service they need through ServiceLocator at call
    /// time rather than holding them as fields.
    /// </summary>
    public class JobProcessorSwitchAuditTrail : JobProcessorBase
    {
        /// <summary>
        /// Lazily resolves the message manager on first access and caches it in the backing field
        /// below for later reads.
        /// </summary>
        private IMessageManager _messageManager { get { if (_messageManagerValue == null) { _messageManagerValue = ServiceLocator.Current.GetService<IMessageManager>(); } return _messageManagerValue; } }
        private IMessageManager _messageManagerValue = null;

        public JobProcessorSwitchAuditTrail()
        {

        }
        /// <summary>
        /// Returns true only when the option block was switched and saved and both sides already
        /// agree apart from the audit-trail flag. It returns false on a short or missing read, on a
        /// needed synchronisation, or on any exception.
        /// </summary>
        public bool ProcessJob(Job job, CLIQAPIPDPort cliqPort)
        {
            try
            {
                ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

                var tasks = cKeyTasksService.GetCKeyTasksByJob(job);
                // Exactly three tasks are expected because the code reads side A from task 0 and
                // side B from task 2. Any other count throws here, and the catch below turns that
                // into a logged false.
                if (tasks.Count != 3)
                {
                    throw new Exception("errInvalidDate");
                }

                var cliqObject = ServiceLocator.Current.GetService<ICLIQAPI>();
                var dbManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Database.Interfaces.IDatabaseManager>();

                // Both reads use data block 1, including the read for side B.
                int dataBlockForAccessSideA = 1;
                byte[] optionsSideB = new byte[0]; ;
                byte[] optionsSideA = new byte[0];

                CLIQAPIReadTaskFromCKeyResultInformation resultA = cliqObject.CKeyTasks.ReadCKeyTaskDataBlock(cliqPort, (short)tasks[0].TaskMark, (short)dataBlockForAccessSideA);
                if (resultA.Data == null)
                    return false;
                // A block must be exactly 16 bytes; only its first 8 bytes are used as the option
                // block.
                if (resultA.Data.Length != 16)
                    return false;

                Array.Resize(ref optionsSideA, 8);
                Array.Copy(resultA.Data, 0, optionsSideA, 0, 8);

                CLIQAPIReadTaskFromCKeyResultInformation resultB = cliqObject.CKeyTasks.ReadCKeyTaskDataBlock(cliqPort, (short)tasks[2].TaskMark, (short)dataBlockForAccessSideA);
                if (resultB.Data == null)
                    return false;
                if (resultB.Data.Length != 16)
                    return false;

                Array.Resize(ref optionsSideB, 8);
                Array.Copy(resultB.Data, 0, optionsSideB, 0, 8);

                bool enableAuditTrail = false;

                // The flag requested in the job's extra data decides the new parity of byte 1. An
                // odd value means the flag is on.
                if (job.CylinderSide == LockchartAccessSide.A)
                {
                    JobExtraDataSwitchAuditTrail extraData = new JobExtraDataSwitchAuditTrail();
                    extraData.Deserialize(job.ExtraData);
                    enableAuditTrail = extraData.EnableAuditTrail;

                    // Example: byte 1 = 0x04 with enabling requested becomes 0x05; byte 1 = 0x07
                    // with disabling requested becomes 0x06. At most one of the two checks can
                    // apply, since they need opposite flag values.
                    if ((optionsSideA[1] % 2 == 0) && (enableAuditTrail == true))
                        optionsSideA[1] = (byte)(optionsSideA[1] + 1);
                    if ((optionsSideA[1] % 2 != 0) && (enableAuditTrail == false))
                        optionsSideA[1] = (byte)(optionsSideA[1] - 1);
                    
                    job.Cylinder.COptionsA = new CLIQAPICOptions(optionsSideA);
                    job.Cylinder.COptionsA.AuditTrailEnabled = enableAuditTrail;
                }
                else
                {
                    // Applies the same parity rule to the side-A block read above and stores the
                    // result as the cylinder's side-B options.
                    JobExtraDataSwitchAuditTrail extraData = new JobExtraDataSwitchAuditTrail();
                    extraData.Deserialize(job.ExtraData);
                    enableAuditTrail = extraData.EnableAuditTrail;

                    if ((optionsSideA[1] % 2 == 0) && (enableAuditTrail == true))
                        optionsSideA[1] = (byte)(optionsSideA[1] + 1);
                    if ((optionsSideA[1] % 2 != 0) && (enableAuditTrail == false))
                        optionsSideA[1] = (byte)(optionsSideA[1] - 1);

                    job.Cylinder.COptionsB = new CLIQAPICOptions(optionsSideA);
                    job.Cylinder.COptionsB.AuditTrailEnabled = enableAuditTrail;
                }

                // Set new COptions                 
                if (job.Reason == JobReason.SwitchAuditTrail)
                {
                    // For jobs of this reason the requested flag is written again onto the options
                    // of the side the job targets.
                    var options = job.Cylinder.COptionsA;
                    if (job.CylinderSide == LockchartAccessSide.B) options = job.Cylinder.COptionsB;

                    JobExtraDataSwitchAuditTrail extraData = new JobExtraDataSwitchAuditTrail();
                    extraData.Deserialize(job.ExtraData);
                    bool enableAuditTrail1 = extraData.EnableAuditTrail;

                    options.AuditTrailEnabled = enableAuditTrail1;
                }

                // Persists the cylinder with its new options before the synchronisation check, so
                // the change is saved even when false is returned below.
                cylindersService.UpdateCylinder(job.Cylinder);

                bool sa = (new CLIQAPICOptions(optionsSideA)).AuditTrailEnabled;

                // Check if cylinder is in synch
                ArrayUtils array = new ArrayUtils();

                // The comparison works on clones of the adjusted side-A block and the side-B block
                // as read from the key.
                var dataA = array.CloneArray(optionsSideA);
                var dataB = array.CloneArray(optionsSideB);

                var coptA = new CLIQAPICOptions(dataA);
                var coptB = new CLIQAPICOptions(dataB);

                // Clearing the flag on both copies makes the comparison ignore the audit-trail
                // setting and catch only other differences.
                coptA.AuditTrailEnabled = false;
                coptB.AuditTrailEnabled = false;
                if (!CLIQAPICOptions.Compare(coptA, coptB))
                {
                    // Not in synch -> Create Synch Job.
                    IJobActions actions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IJobActions>();
                    // The synchronisation job carries the side-A options with the requested
                    // audit-trail flag restored.
                    coptA.AuditTrailEnabled = enableAuditTrail;
                    JobExtraDataSyncCOptions jobExtraData = new JobExtraDataSyncCOptions(coptA.COptions);
                    actions.CreateCylinderJob(job.Cylinder, JobType.AuditTrail, JobReason.SynchronizeCOptions, 0, job.CylinderSide, jobExtraData.Serialize());

                    MessageDialogManager.ShowInformation(LanguageManager["msgSynchWithCylinderBegins"]);
                    // Returns false after queueing the synchronisation job and telling the user
                    // that synchronisation begins.
                    return false;
                }

                return true;
            }
            catch(Exception e)
            {
                // Every failure, including the task-count check, is logged and reported as false
                // rather than rethrown.
                LogManager.LogException(e);
                return false;
            }
        }
        /// <summary>
        /// The buffer is read as consecutive 12-byte records, and each becomes one audit-trail item
        /// for the given system and cylinder. The do-while body runs before any length check, so
        /// the buffer must hold at least one full record.
        /// </summary>
        public List<CylinderAuditTrailItem> ParseCylinderAuditTrailEvents(int idSystem, int idCylinder, byte[] data, byte[] extraData)
        {
            List<CylinderAuditTrailItem> events = new List<CylinderAuditTrailItem>();
            CLIQAPICommand _cliqApiCommand = new CLIQAPICommand();
            CLIQDateTime _cliqDateTime = new CLIQDateTime();

            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            IElectronicKeysService eKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IUsersService userService = ServiceLocator.Current.GetService<IUsersService>();
            IPersonsService personService = ServiceLocator.Current.GetService<IPersonsService>();

            JobExtraDataAuditTrailFilter filterSettings = new JobExtraDataAuditTrailFilter();
            filterSettings.Deserialize(extraData);

            // countOfEntries counts only the items added, and the NumberLastEvents mode uses it to
            // stop.
            int pos = 0;
            int countOfEntries = 0;
            do
            {
                // Record layout: 1-byte medium type, 2-byte key id, 2-byte second identity word,
                // 5-byte timestamp, 1-byte command and 1-byte command result.
                byte mediumTypeFromData = data[pos];                                  // 1 byte
                pos++;

                int idFromKeyFromData = _cliqApiCommand.GetWordFromData(data, pos);   // 2 byte       
                pos += 2;

                int ohFromKeyFromData = _cliqApiCommand.GetWordFromData(data, pos);   // 2 byte       
                pos += 2;

                // Only the first four of the five timestamp bytes are passed to the conversion, as
                // two words; pos still advances by 5 to stay aligned with the next field.
                DateTime dateTime = _cliqDateTime.CLIQDateTimeToDateTime(_cliqApiCommand.GetWordFromData(data, pos), _cliqApiCommand.GetWordFromData(data, pos+2)); // 5 byte
                pos += 5;

                byte commandFromData = data[pos];                                     // 1 byte
                pos++;

                byte commandResultFromData = data[pos];                               // 1 byte
                pos++;

                ElectronicKey eKey = null;

                CylinderAuditTrailItem cylinderAuditTrailItem = new CylinderAuditTrailItem();

                cylinderAuditTrailItem.IDSystem = idSystem;
                // When the medium-type byte is 0x23, the identity is looked up as a C-key;
                // otherwise it is looked up as an electronic key. The other id stays 0.
                if (mediumTypeFromData == 0x23)
                {
                    cylinderAuditTrailItem.IDElectronicKey = 0;

                    var key = cKeysService.GetCKeyByCLIQOIdentity(idSystem, idFromKeyFromData, ohFromKeyFromData);
                    if(key != null)
                    {
                        cylinderAuditTrailItem.IDCKey = key.ID;
                        cylinderAuditTrailItem.IDKeyHolder = key.IDUser;
                    }
                }
                else
                {
                    cylinderAuditTrailItem.IDCKey = 0;

                    eKey = eKeyService.GetElectronicKeyByCLIQOIdentity(idSystem, idFromKeyFromData, ohFromKeyFromData);
                    if (eKey != null)
                    {
                        cylinderAuditTrailItem.IDElectronicKey = eKey.ID;
                        cylinderAuditTrailItem.IDKeyHolder = eKey.IDKeyHolder;
                    }
                }

                cylinderAuditTrailItem.IDCylinder = idCylinder;

                // Only a matched C-key, or an electronic key whose device type is not NormalKey,
                // keeps its timestamp. Every other item gets DateTime.MinValue, which later code
                // treats as undated.
                if (cylinderAuditTrailItem.IDCKey != 0)
                {
                    cylinderAuditTrailItem.DateTime = dateTime;
                }
                else if (eKey != null)
                {
                    if (eKey.DeviceType != Types.Keys.KeyDeviceType.NormalKey)
                    {
                        cylinderAuditTrailItem.DateTime = dateTime;
                    }
                    else
                    {
                        cylinderAuditTrailItem.DateTime = DateTime.MinValue;
                    }
                }
                else
                {
                    cylinderAuditTrailItem.DateTime = DateTime.MinValue;
                }

                cylinderAuditTrailItem.Command = commandFromData;
                cylinderAuditTrailItem.CommandResult = commandResultFromData;

                // Complete mode keeps every record. A mode matching none of the three branches
                // adds nothing but still reads the whole buffer.
                if (filterSettings.FilterMode == AuditTrailFilterMode.Complete)
                {
                    events.Add(cylinderAuditTrailItem);
                    countOfEntries++;
                }

                // In date mode undated items are always kept, and dated ones are kept when
                // FromDate <= time <= ToDate.
                if (filterSettings.FilterMode == AuditTrailFilterMode.SpecificDates)
                {
                    if(cylinderAuditTrailItem.DateTime == DateTime.MinValue)
                    {
                        events.Add(cylinderAuditTrailItem);
                        countOfEntries++;
                    }
                    else
                    {
                        if(cylinderAuditTrailItem.DateTime >= filterSettings.FromDate)
                        {
                            if(cylinderAuditTrailItem.DateTime <= filterSettings.ToDate)
                            {
                                events.Add(cylinderAuditTrailItem);
                                countOfEntries++;
                            }
                        }

                        // The first dated item later than ToDate stops parsing, so records after
                        // it are never read.
                        if (cylinderAuditTrailItem.DateTime > filterSettings.ToDate)
                        {
                            break;
                        }
                    }
                }

                // Keeps the first N records in buffer order. With N = 3, records 1 to 3 are added
                // and the fourth breaks the loop; with N = 0 the list stays empty.
                if (filterSettings.FilterMode == AuditTrailFilterMode.NumberLastEvents)
                {
                    if (countOfEntries >= filterSettings.NumberOfLastEvents)
                    {
                        break;
                    }
                    else
                    {
                        events.Add(cylinderAuditTrailItem);
                        countOfEntries++;
                    }
                }
                
            } while (pos < data.Length);

            // Date mode can leave undated items around the range, so they are trimmed from both
            // ends afterwards.
            if(filterSettings.FilterMode == AuditTrailFilterMode.SpecificDates)
            {
                events = CutListByDate(events);
            }

            return events;
        }
        /// <summary>
        /// Drops leading and trailing undated items but keeps undated items between dated ones.
        /// Example: [Min, t1, Min, t2, Min] becomes [t1, Min, t2]. An all-undated list becomes
        /// empty.
        /// </summary>
        private List<CylinderAuditTrailItem> CutListByDate(List<CylinderAuditTrailItem> _events)
        {
            List<CylinderAuditTrailItem> returnEvents = new List<CylinderAuditTrailItem>();
            int itemCount = _events.Count;

            bool validDateFound = false;

            // Skips items until the first dated one, then copies every remaining item.
            for (int i = 0; i < itemCount; i++)
            {
                if (!validDateFound)
                {
                    if (_events[i].DateTime == DateTime.MinValue)
                    {
                        continue;
                    }
                }

                returnEvents.Add(_events[i]);
                validDateFound = true;
            }

            // Removes undated items from the end until a dated one is last or the list is empty.
            while(true)
            {
                if (returnEvents.Count == 0)
                    break;

                if(returnEvents[returnEvents.Count-1].DateTime != DateTime.MinValue)
                    break;

                returnEvents.RemoveAt(returnEvents.Count - 1);
            }

            return returnEvents;
        }
    }
}
