/*
 * Reads a cylinder's audit trail and list sizes from a CLIQ device through a job's two CKey tasks
 * and stores them. ProcessJob joins the first task's data blocks into one buffer and passes it to
 * ParseCylinderAuditTrailEvents. It then replaces the stored trail for the cylinder side, between
 * a start and a finish message. Parsing turns each record's key into a CKey or electronic key,
 * picks a key holder from hand-out history and applies the filter read from the job's extra data;
 * the date filter then trims undated items at both ends through RemoveLockhartItems. Last, the
 * second task's first block is decoded into list sizes for the cylinder side, and any exception is
 * logged and reported as false.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// The only state kept between calls is the lazily resolved message manager; every other
    /// service is fetched from ServiceLocator on each call.
    /// </summary>
    public class JobProcessorReadCylinderAuditTrail : JobProcessorBase
    {
        public JobProcessorReadCylinderAuditTrail()
        {
        }

        #region gestione messaggi
        /// <summary>
        /// Cache for MessageManager; it stays null until the property is first read.
        /// </summary>
        IMessageManager? _messageManager;
        private IMessageManager MessageManager
        {
            get
            {
                // The manager is resolved on first access and reused afterwards; the
                // null-forgiving return assumes the locator supplies an instance.
                if (_messageManager == null)
                    _messageManager = ServiceLocator.Current.GetService<IMessageManager>();

                return _messageManager!;
            }
        }

        #endregion

        /// <summary>
        /// Returns true once the trail and sizes are stored and false when any step throws; the
        /// exception goes to LogManager instead of the caller, and the port is passed to every
        /// device read.
        /// </summary>
        public bool ProcessJob(DataModel.Job job, CLIQAPIPDPort cLIQAPIPDPort)
        {
            try
            {
                ICKeyTasksService cKeyTasksService = ServiceLocator.Current.GetService<ICKeyTasksService>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                List<DataModel.CKeyTask> cylinderCKeyTasks = cKeyTasksService.GetCKeyTasksByJob(job);

                // Both tasks are indexed directly below, so any other count aborts with the code
                // JBPR006 as the message, which the outer catch logs.
                if (cylinderCKeyTasks.Count != 2)
                    throw new Exception("JBPR006");

                ICLIQAPI cLIQApi = ServiceLocator.Current.GetService<ICLIQAPI>();


                IDatabaseManager databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
                IAuditTrailCylindersService auditTrailCylindersService = ServiceLocator.Current.GetService<IAuditTrailCylindersService>();
                // Block numbers start at 1 and rise until the device returns no data.
                int taskBlockData = 1;
                byte[] auditTrailData = new byte[0];
                // There is no upper bound: the loop ends only on a null or empty block.
                while (true)
                {
                    // il primo blocco dati è la traccia di controllo, il secondo le dimensioni
                    var res = cLIQApi.CKeyTasks.ReadCKeyTaskDataBlock(cLIQAPIPDPort, (short)cylinderCKeyTasks[0].TaskMark, (short)taskBlockData);
                    if (res.Data == null)
                        break;
                    if (res.Data.Length == 0)
                        break;
                    // Each block is appended to the buffer; for example, blocks of 96 and 48 bytes
                    // give a 144-byte buffer, with the second block copied at offset 96.
                    int auditTrailDataStartIndex = auditTrailData.Length;
                    Array.Resize(ref auditTrailData, auditTrailData.Length + res.Data!.Length);
                    Array.Copy(res.Data, 0, auditTrailData, auditTrailDataStartIndex, res.Data!.Length);
                    taskBlockData++;
                }

                // Parsing runs before anything is deleted, so a parse exception leaves the stored
                // trail untouched.
                List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem> cylinderAuditTrail = ParseCylinderAuditTrailEvents(job.IDSystem, job.Cylinder.ID, auditTrailData, job.ExtraData, job.CylinderSide);
                try
                {
                    // The finally block pairs this start message with a finish message even if
                    // saving throws.
                    MessageManager.Process(new StartSavingAuditTrailsMessage());
                    // The previous trail for this cylinder side is removed first, so afterwards
                    // the store holds only what this read produced.
                    auditTrailCylindersService.DeleteCylinderAuditTrail(job.Cylinder, job.CylinderSide);
                    int nAuditItems = cylinderAuditTrail.Count;
                    for (int i = 0; i < nAuditItems; i++)
                    {
                        DataModel.Lists.AuditTrailList.CylinderAuditTrailItem newCylinderAuditTrailItem = auditTrailCylindersService.CreateAuditTrailItem(cylinderAuditTrail[i]);
                    }
                    // This is local time from DateTime.Now, and it is set only after every item
                    // was created.
                    job.Cylinder.LastAuditTrailSavingDateTime = DateTime.Now;
                    cylindersService.UpdateCylinder(job.Cylinder);
                }
                finally
                {
                    MessageManager.Process(new FinishSavingAuditTrailsMessage());
                }

                // Sizes come only from block 1 of the second task; a null or empty result leaves
                // the cylinder's list sizes as they were.
                var sizeDataResult = cLIQApi.CKeyTasks.ReadCKeyTaskDataBlock(cLIQAPIPDPort, (short)cylinderCKeyTasks[1].TaskMark, 1);
                if (sizeDataResult.Data != null && sizeDataResult.Data.Length > 0)
                {
                    // For a length other than 24 or 20 bytes neither branch runs, and this newly
                    // constructed object is stored as it is.
                    ElvoTor.DataModel.SubModel.Cylinders.CylinderListSizes cylinderListSizes = new DataModel.SubModel.Cylinders.CylinderListSizes();
                    // The 24-byte layout has reserved words at offsets 8 and 20.
                    if (sizeDataResult.Data.Length == 24) // dati dimensione del locking system classici
                    {
                        // Each value is a little-endian 16-bit word: maximum sizes at offsets 0 to
                        // 6, the SysLog maximum at 10, and current sizes at 12 to 18.
                        cylinderListSizes.LOAKMaxSize = GetWordFromData(sizeDataResult.Data, 0);
                        cylinderListSizes.LOUKMaxSize = GetWordFromData(sizeDataResult.Data, 2);
                        cylinderListSizes.NATMaxSize = GetWordFromData(sizeDataResult.Data, 4);
                        cylinderListSizes.FATMaxSize = GetWordFromData(sizeDataResult.Data, 6);
                        // 2 byte riservati!
                        cylinderListSizes.SysLogMaxSize = GetWordFromData(sizeDataResult.Data, 10);
                        cylinderListSizes.LOAKCurrentSize = GetWordFromData(sizeDataResult.Data, 12);
                        cylinderListSizes.LOUKCurrentSize = GetWordFromData(sizeDataResult.Data, 14);
                        cylinderListSizes.NATCurrentSize = GetWordFromData(sizeDataResult.Data, 16);
                        cylinderListSizes.FATCurrentSize = GetWordFromData(sizeDataResult.Data, 18);
                        // 2 byte riservati!
                    }
                    else if (sizeDataResult.Data.Length == 20) // dati dimensione del locking system diversi (V6)
                    {
                        // This layout has no SysLog word, so after the reserved word at 8 the
                        // current sizes sit at 10 to 16, two bytes earlier than in the 24-byte
                        // layout.
                        cylinderListSizes.LOAKMaxSize = GetWordFromData(sizeDataResult.Data, 0);
                        cylinderListSizes.LOUKMaxSize = GetWordFromData(sizeDataResult.Data, 2);
                        cylinderListSizes.NATMaxSize = GetWordFromData(sizeDataResult.Data, 4);
                        cylinderListSizes.FATMaxSize = GetWordFromData(sizeDataResult.Data, 6);
                        // 2 byte riservati!
                        cylinderListSizes.SysLogMaxSize = 0;
                        cylinderListSizes.LOAKCurrentSize = GetWordFromData(sizeDataResult.Data, 10);
                        cylinderListSizes.LOUKCurrentSize = GetWordFromData(sizeDataResult.Data, 12);
                        cylinderListSizes.NATCurrentSize = GetWordFromData(sizeDataResult.Data, 14);
                        cylinderListSizes.FATCurrentSize = GetWordFromData(sizeDataResult.Data, 16);
                    }
                    // Only sides A and B receive the sizes; for any other side, UpdateCylinder
                    // still runs but nothing has changed.
                    if (job.CylinderSide == LockchartAccessSide.A)
                        job.Cylinder.ListSizesA = cylinderListSizes;
                    if (job.CylinderSide == LockchartAccessSide.B)
                        job.Cylinder.ListSizesB = cylinderListSizes;

                    cylindersService.UpdateCylinder(job.Cylinder);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure ends here, including the task-count check and device read errors.
                LogManager.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Combines two bytes little-endian: 0x34 at firstByteIndex0B and 0x12 after it give
        /// 0x1234. Both indexes must lie inside data, or the array access throws.
        /// </summary>
        public UInt16 GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            return (ushort)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]);
        }

        /// <summary>
        /// Builds items in data order, one for each 12-byte record, carrying the system and
        /// cylinder IDs passed in; the filter in extraData decides which are kept. The services are
        /// resolved once here and reused for every record.
        /// </summary>
        public List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem> ParseCylinderAuditTrailEvents(int idSystem, int idCylinder, byte[] data, byte[] extraData, LockchartAccessSide cylinderSide)
        {
            List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem> list = new List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem>();

            CLIQAPICommand cLIQAPICommand = new CLIQAPICommand();
            CLIQDateTime cLIQDateTime = new CLIQDateTime();

            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
            IPersonsService personsService = ServiceLocator.Current.GetService<IPersonsService>();

            JobExtraDataAuditTrailFilter jobExtraDataAuditTrailFilter = new JobExtraDataAuditTrailFilter();
            // The filter comes only from the job's extra data; a FilterMode other than the three
            // handled below adds no items.
            jobExtraDataAuditTrailFilter.Deserialize(extraData);

            int index = 0;

            int numberOfEventsIn = 0;
            // The loop assumes the data holds whole records; a trailing partial record makes an
            // index read past the end, which throws to the caller.
            while (index < data.Length)
            {
                // Each record is 12 bytes: command (1), key OId (2), key index (2), time (5, of
                // which four are read), status (2). Decoding stops once the data is exhausted.
                byte cmd = data[index];
                index += 1;
                int keyOId = cLIQAPICommand.GetWordFromData(data, index);
                index += 2;
                int keyIdx = cLIQAPICommand.GetWordFromData(data, index);
                index += 2;
                // The time word follows the date word, and only its low 14 bits are kept: 0xC123
                // becomes 0x0123.
                UInt16 rawCliqTime = cLIQAPICommand.GetWordFromData(data, index + 2);
                UInt16 cliqDate = cLIQAPICommand.GetWordFromData(data, index);
                UInt16 cliqTime = (UInt16)(rawCliqTime & 0x3FFF);

                DateTime eventDateTime = cLIQDateTime.CLIQDateTimeToDateTime(cliqDate, cliqTime);
                // Skips all five time bytes, although only the first four were read.
                index += 5;
                byte commandValue = data[index];
                index += 1;
                byte commandResultValue = data[index];
                index += 1;

                DataModel.ElectronicKey? electronicKey = null;

                DataModel.Lists.AuditTrailList.CylinderAuditTrailItem cylinderAuditTrailItem = new DataModel.Lists.AuditTrailList.CylinderAuditTrailItem();
                cylinderAuditTrailItem.IDSystem = idSystem;
                // Records with command 0x23 are matched against CKeys and all others against
                // electronic keys; the ID for the other key kind is set to 0.
                if (cmd == 0x23)
                {
                    cylinderAuditTrailItem.IDElectronicKey = 0;
                    DataModel.CKey? cKey = cKeysService.GetCKeyByCLIQOIdentity(idSystem, keyOId, keyIdx);
                    if (cKey != null)
                    {
                        cylinderAuditTrailItem.IDCKey = cKey.ID;
                        // Picks the first hand-out that began before the event and was handed in
                        // after it. Hand-outs without a hand-in never match, and the strict
                        // comparisons exclude events at exactly either time.
                        DataModel.HandOut? handOut = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutsByElement(
                            cylinderAuditTrailItem.IDSystem,
                            HandOutKeyType.CKey,
                            cKey.ID).ToList().Find(x => (x.HandOutDateTime < eventDateTime) && (x.HandIn != null && x.HandIn.CreationDateTime > eventDateTime));
                        // Without a matching hand-out, the CKey's own user is recorded as the
                        // holder.
                        if (handOut != null)
                        {
                            cylinderAuditTrailItem.IDKeyHolder = handOut.IDPerson;
                        }
                        else
                        {
                            cylinderAuditTrailItem.IDKeyHolder = cKey.IDUser;
                        }
                    }

                }
                else
                {
                    // When no electronic key matches, no holder is assigned and the item keeps its
                    // defaults for that field.
                    cylinderAuditTrailItem.IDCKey = 0;
                    electronicKey = electronicKeysService.GetElectronicKeyByCLIQOIdentity(idSystem, keyOId, keyIdx);
                    if (electronicKey != null)
                    {
                        cylinderAuditTrailItem.IDElectronicKey = electronicKey.ID;
                        // Uses the same hand-out selection as for CKeys, falling back to the
                        // electronic key's assigned holder.
                        DataModel.HandOut? handOut = ServiceLocator.Current.GetService<IHandOutsService>().GetHandOutsByElement(
                            cylinderAuditTrailItem.IDSystem,
                            HandOutKeyType.ElectronicKey,
                            electronicKey.ID).ToList().Find(x => (x.HandOutDateTime < eventDateTime) && (x.HandIn != null && x.HandIn.CreationDateTime > eventDateTime));
                        if (handOut != null)
                        {
                            cylinderAuditTrailItem.IDKeyHolder = handOut.IDPerson;
                        }
                        else
                        {
                            cylinderAuditTrailItem.IDKeyHolder = electronicKey.IDKeyHolder;
                        }
                    }
                }
                cylinderAuditTrailItem.IDCylinder = idCylinder;
                // Items with a CKey ID keep the decoded time directly; for electronic keys the
                // device type decides below.
                if (cylinderAuditTrailItem.IDCKey != 0)
                {
                    cylinderAuditTrailItem.DateTime = eventDateTime;
                } else
                {
                    // Se il device è un inserto o un modulo di import export, il tempo letto è completo di data e ora
                    // In caso contrario il dispositivo non ha un orologio al suo interno e imposto la data ad 1/1/0001
                    if (electronicKey != null)
                    {
                        if (electronicKey.DeviceType != Types.Keys.KeyDeviceType.NormalKey)
                            cylinderAuditTrailItem.DateTime = eventDateTime;
                        else
                            cylinderAuditTrailItem.DateTime = DateTime.MinValue;
                    } else
                    {
                        // il dispositivo non è conosciuto...lo matricola a data 1/1/0001
                        cylinderAuditTrailItem.DateTime = DateTime.MinValue;
                    }
                }
                cylinderAuditTrailItem.Command = commandValue;
                cylinderAuditTrailItem.CommandResult = commandResultValue;
                // Only side B is written explicitly, as 2; other sides leave CylinderSide at its
                // default.
                if (cylinderSide == LockchartAccessSide.B)
                    cylinderAuditTrailItem.CylinderSide = 2;

                // FilterMode holds one value, so at most one of the following three blocks adds
                // the item.
                if (jobExtraDataAuditTrailFilter.FilterMode == AuditTrailFilterMode.Complete)
                {
                    list.Add(cylinderAuditTrailItem);
                    numberOfEventsIn++;
                }

                if (jobExtraDataAuditTrailFilter.FilterMode == AuditTrailFilterMode.SpecificDates)
                {
                    // Undated items are always kept here; RemoveLockhartItems later drops those at
                    // either end of the list.
                    if (cylinderAuditTrailItem.DateTime == DateTime.MinValue)
                    {
                        list.Add(cylinderAuditTrailItem);
                        numberOfEventsIn++;
                    }
                    else
                    {
                        // Both bounds are inclusive, so an item dated exactly FromDate or ToDate
                        // is kept. The continue skips the end check below, which the loop
                        // condition repeats.
                        if (cylinderAuditTrailItem.DateTime < jobExtraDataAuditTrailFilter.FromDate)
                        {
                            numberOfEventsIn++;
                            continue;
                        }
                        if (cylinderAuditTrailItem.DateTime > jobExtraDataAuditTrailFilter.ToDate)
                        {
                            numberOfEventsIn++;
                            continue;
                        }
                        list.Add(cylinderAuditTrailItem);
                        numberOfEventsIn++;
                    }
                }

                if (jobExtraDataAuditTrailFilter.FilterMode == AuditTrailFilterMode.NumberLastEvents)
                {
                    // Decoding stops once the count is reached, which keeps the first
                    // NumberOfLastEvents records in data order. With 3, the fourth record is
                    // decoded and looked up but not added, and the loop ends; with 0, nothing is
                    // added.
                    if (numberOfEventsIn >= jobExtraDataAuditTrailFilter.NumberOfLastEvents)
                        break;
                    list.Add(cylinderAuditTrailItem);
                    numberOfEventsIn++;
                }

                if (index >= data.Length)
                    break;
            }

            // The trimming applies only under the date filter.
            if (jobExtraDataAuditTrailFilter.FilterMode == AuditTrailFilterMode.SpecificDates)
                list = RemoveLockhartItems(list);

            return list;
        }

        /// <summary>
        /// Drops undated items before the first dated item and after the last one, keeping undated
        /// items between them: [Min, D1, Min, D2, Min] becomes [D1, Min, D2]. A list with no dated
        /// item becomes empty.
        /// </summary>
        private List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem> RemoveLockhartItems(List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem> items)
        {
            List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem> newItems = new List<DataModel.Lists.AuditTrailList.CylinderAuditTrailItem>();
            int nItems = items.Count;
            bool firstDateTimeItemFound = false;
            for (int i = 0; i < nItems; i++)
            {
                // Once a dated item is found, every later item is copied, whether dated or not.
                if (!firstDateTimeItemFound)
                {
                    if (items[i].DateTime == DateTime.MinValue)
                        continue;
                }
                newItems.Add(items[i]);
                firstDateTimeItemFound = true;
            }

            // Removes undated items from the end; the Count check stops the loop when the list has
            // been emptied.
            while (true)
            {
                if (newItems.Count == 0)
                    break;
                if (newItems[newItems.Count - 1].DateTime != DateTime.MinValue)
                    break;
                newItems.RemoveAt(newItems.Count - 1);
            }
            return newItems;
        }
    }
}
