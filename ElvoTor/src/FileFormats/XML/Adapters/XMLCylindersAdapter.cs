/*
 * Turns the cylinder entries of a parsed XML document into Cylinder records and hands each one to
 * the cylinders transceiver, logging and counting every one. Save builds a fresh set numbered from
 * 1 with a local counter. Update looks each entry up by its external ID and fills in only the
 * fields a stored record lacks, or that a new or Planned record must take, drawing IDs and
 * accesses indexes from the system counters service. Both walk the programmed list first and the
 * unprogrammed list second, derive the cylinder type from which plugs exist, and register each
 * record in the AdapterContext lookups keyed by external ID. Custom tags on an entry add cylinder
 * access entries to the shared XML data and can create extra cylinders of type None for mechanical
 * elements.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// Shared state lives in AdapterContext (Data, DataLookups, Issues, MaxIDCylinderUsed,
    /// IDSystem), not in this class. Most helpers come in A and B pairs that differ only in which
    /// XML side they read.
    /// </summary>
    public class XMLCylindersAdapter : XMLAdapterBase
    {
        public XMLCylindersAdapter(XMLAdapterContext context) : base(context)
        {

        }

        /// <summary>
        /// Builds a new Cylinder for every XML entry and creates it, without looking for stored
        /// records. Index i runs over both lists as one sequence: with 5 programmed and 2
        /// unprogrammed entries, i = 0..4 reads Data.Cylinders and i = 5..6 reads
        /// UnprogrammedElements.Cylinders at i - 5. The order of assignments matters, because later
        /// helpers read fields already set on cylinderDB, chiefly Type.
        /// </summary>
        public void Save()
        {
            int importedCylindersCount = AdapterContext.Data.Cylinders.Count;
            int unprogrammedCylindersCount = AdapterContext.Data.UnprogrammedElements.Cylinders.Count;

            // id becomes both the ID and the AccessesIndex of each cylinder. It is passed by ref
            // to the tag processing, where each mechanical element tag advances it, so cylinders
            // and element records draw from one sequence.
            int id = 1;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, importedCylindersCount + unprogrammedCylindersCount, 0);
            for (int i = 0; i < (importedCylindersCount + unprogrammedCylindersCount); i++)
            {
                // The cancel check comes before any field is read or any record is created for
                // this item. The bar value is then set to i + 1, out of the total of both lists.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, importedCylindersCount + unprogrammedCylindersCount, i + 1);

                XMLCylinder cylinderDataXML;
                // Entries below importedCylindersCount come from the programmed list. Later
                // entries come from the unprogrammed list, and their sides are forced to
                // Unprogrammed further down.
                if (i < importedCylindersCount)
                {
                    cylinderDataXML = AdapterContext.Data.Cylinders[i];
                }
                else
                {
                    cylinderDataXML = AdapterContext.Data.UnprogrammedElements.Cylinders[i - importedCylindersCount];
                }


                Cylinder cylinderDB = new Cylinder();
                cylinderDB.IDSystem = AdapterContext.IDSystem;
                // MaxIDCylinderUsed rises by one for each record created, in step with id.
                // Mechanical element tags raise both as well.
                cylinderDB.ID = id; AdapterContext.MaxIDCylinderUsed++;
                cylinderDB.Name = GetString(cylinderDataXML.Name, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.Name);
                cylinderDB.SecondName = GetString(cylinderDataXML.SecondName, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.SecondName);
                cylinderDB.Marking = GetString(cylinderDataXML.Marking, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.Marking);
                cylinderDB.AltMarking = GetString(cylinderDataXML.SecondMarking, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.AltMarking);
                // Status is decided in steps that overwrite one another: first the inventory
                // status, then FuturePlanned sets Planned, then Broken sets Broken, so Broken wins
                // over FuturePlanned. The Planned rule after the programmed modes can still
                // replace the result.
                cylinderDB.Status = GetCylinderStatus(cylinderDataXML);
                if (cylinderDataXML.FuturePlanned) cylinderDB.Status = CylinderStatus.Planned;
                if (cylinderDataXML.Broken) cylinderDB.Status = CylinderStatus.Broken;
                // Type must be set before the programmed modes, ASIC version, broken SID flag and
                // mechanical check. All of these switch on cylinderDB.Type rather than reading the
                // XML sides again.
                cylinderDB.Type = GetCylinderType(cylinderDataXML);
                cylinderDB.Color = "";
                cylinderDB.LengthA = GetCylinderALength(cylinderDataXML);
                cylinderDB.LengthB = GetCylinderBLength(cylinderDataXML);
                cylinderDB.Notes = "";
                cylinderDB.CreationMode = CylinderCreationMode.Imported;
                cylinderDB.CLIQFCode = GetCylinderCLIQFCode(cylinderDataXML);
                // Programmed entries get their modes from the type: side A is Functional for EM,
                // EE and E_, side B is Functional for ME, EE and _E, and every other side is
                // Unprogrammed. Entries from the unprogrammed list get Unprogrammed on both sides,
                // whatever plugs they have.
                if (i < importedCylindersCount) cylinderDB.ProgrammedModeA = GetCylinderProgrammedMode(cylinderDB, LockchartAccessSide.A);
                else cylinderDB.ProgrammedModeA = CLIQAPIProgrammingMode.Unprogrammed;
                if (i < importedCylindersCount) cylinderDB.ProgrammedModeB = GetCylinderProgrammedMode(cylinderDB, LockchartAccessSide.B);
                else cylinderDB.ProgrammedModeB = CLIQAPIProgrammingMode.Unprogrammed;
                // A non-mechanical cylinder with no Functional side becomes Planned, overriding
                // Broken or Installed. For example, an EE entry from the unprogrammed list has
                // both sides Unprogrammed and ends up Planned. A type None entry is not mechanical
                // either, so it also becomes Planned.
                if (!IsMechanicalCylinder(cylinderDB)) if ((cylinderDB.ProgrammedModeA == CLIQAPIProgrammingMode.Unprogrammed) && (cylinderDB.ProgrammedModeB == CLIQAPIProgrammingMode.Unprogrammed)) cylinderDB.Status = CylinderStatus.Planned;
                cylinderDB.CLIQGroupA = GetCylinderCLIQGroupA(cylinderDataXML);
                // A group or UID of 65535 read from a plug is stored as 0, the same value the
                // getters return when the side or its electronic plug is missing.
                if (cylinderDB.CLIQGroupA == 65535) cylinderDB.CLIQGroupA = 0;
                cylinderDB.CLIQGroupB = GetCylinderCLIQGroupB(cylinderDataXML);
                if (cylinderDB.CLIQGroupB == 65535) cylinderDB.CLIQGroupB = 0;
                cylinderDB.CLIQUIDA = GetCylinderCLIQUIDA(cylinderDataXML);
                if (cylinderDB.CLIQUIDA == 65535) cylinderDB.CLIQUIDA = 0;
                cylinderDB.CLIQUIDB = GetCylinderCLIQUIDB(cylinderDataXML);
                if (cylinderDB.CLIQUIDB == 65535) cylinderDB.CLIQUIDB = 0;
                // Position follows the combined index, so the first entry gets 1. A
                // Custom:Numbering:Position: tag replaces it when the custom tags are processed
                // below.
                cylinderDB.Position = i + 1;
                // ASIC version and the broken SID flag read the plug of the side chosen by Type,
                // so they need Type already set.
                cylinderDB.ASICVersion = GetCylinderASICVersion(cylinderDataXML, cylinderDB);
                cylinderDB.IDExternal = cylinderDataXML.ID;
                cylinderDB.FirmwareVersionA = GetCylinderFirwareA(cylinderDataXML);
                cylinderDB.FirmwareVersionB = GetCylinderFirwareB(cylinderDataXML);
                cylinderDB.IDCylinderGroup = 0;
                // AccessesIndex takes the same value as ID.
                cylinderDB.AccessesIndex = id;
                cylinderDB.JobElementStatus = JobElementStatus.None;
                cylinderDB.StatusChangedNotes = "";
                cylinderDB.ListSizesA = GetCylindersListSizesA(cylinderDataXML);
                cylinderDB.ListSizesB = GetCylindersListSizesB(cylinderDataXML);
                cylinderDB.LastAuditTrailSavingDateTime = DateTime.MinValue;
                cylinderDB.ArticleNumber = GetString(cylinderDataXML.Model, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.ArticleNumber);
                cylinderDB.GroupSIDWrong = GetCylinderBrokenSID(cylinderDataXML, cylinderDB);
                cylinderDB.COptionsA = GetCylinderCOptionsA(cylinderDataXML);
                cylinderDB.COptionsB = GetCylinderCOptionsB(cylinderDataXML);
                // Side group IDs come from ImportedCLIQCylinderGroups, so they resolve only for
                // groups already registered there; any other reference yields 0.
                cylinderDB.IDCLIQCylinderGroupSideA = GetCylinderIDCLIQCylinderGroupSideA(cylinderDataXML);
                cylinderDB.IDCLIQCylinderGroupSideB = GetCylinderIDCLIQCylinderGroupSideB(cylinderDataXML);
                // Runs after Position is set, so a position tag wins over i + 1. Mechanical
                // element tags advance id here and create their own cylinders before this one is
                // created.
                ProcessCylinderCustomTags(cylinderDataXML, ref cylinderDB, ref id);

                // Both lookups are keyed by the XML ID and are filled before CreateCylinder is
                // called.
                AdapterContext.DataLookups.ImportedCylinders.Add(cylinderDB.IDExternal, cylinderDB);
                AdapterContext.DataLookups.ImportedCylindersXML.Add(cylinderDB.IDExternal, cylinderDataXML);


                ServiceLocator.Current.GetService<ICylindersTransceiver>().CreateCylinder(cylinderDB);

                // Counts this cylinder; mechanical elements from its tags were already counted
                // when they were created.
                AdapterContext.Issues.ImportedCount++;
                // Incrementing after the tag processing keeps IDs unique. A cylinder with ID 5 and
                // one mechanical element tag gives that element ID 6, and the next XML cylinder
                // gets ID 7.
                id++;

                // The creation event takes the current local time and the context's MasterCKey.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(cylinderDB, DateTime.Now, AdapterContext.MasterCKey);

                ILogManager logger = ServiceLocator.Current.GetService<ILogManager>();
                // Mechanical cylinders (MM, M_, _M) are logged by name and marking. All others,
                // type None included, are logged with the AA code, function code and both sides'
                // groups and UIDs, after the 65535 mapping.
                if (IsMechanicalCylinder(cylinderDB))
                {
                    logger.LogBusiness(
                        new LogBusinessSGUFIImportMechanicalElementMessage(
                            logger.GetCurrentUserInformation(),
                            AdapterContext.Data.MKSInfo.MKSName,
                            "Cylinder",
                            LogBusinessEntityType.Cylinder,
                            new LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName,
                            cylinderDB.Name,
                            cylinderDB.Marking),
                            LogBusinessAction.Import)
                        );
                }
                else
                {
                    logger.LogBusiness(
                        new LogBusinessSGUFIImportMessage(
                            logger.GetCurrentUserInformation(),
                            AdapterContext.Data.MKSInfo.MKSName,
                            "Cylinder",
                            LogBusinessEntityType.Cylinder,
                            new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                            AdapterContext.Data.MKSInfo.MKSName,
                            FCode.FromCLIQAPIFCode(cylinderDB.CLIQFCode).ToLogBusiness(),
                            cylinderDB.CLIQGroupA,
                            cylinderDB.CLIQGroupB,
                            cylinderDB.CLIQUIDA,
                            cylinderDB.CLIQUIDB),
                            LogBusinessAction.Import)
                        );
                }
            }
        }

        /// <summary>
        /// Merges the XML entries into an existing system. Each entry is matched by external ID. A
        /// miss creates a new record with a counter-issued ID and accesses index, placed after the
        /// ungrouped cylinders. A hit is kept mostly as stored and sent through UpdateCylinder.
        /// Stored records whose status is Planned are handled almost like new ones and take status,
        /// type, CLIQ numbers, options and group sides from the XML.
        /// </summary>
        public void Update()
        {
            ISystemCountersService sysCtrsSvc = ServiceLocator.Current.GetService<ISystemCountersService>();
            // New cylinders are placed after the ungrouped cylinders: with 12 ungrouped, the first
            // new record takes position 13. The value is shared by ref with the tag processing, so
            // mechanical element records take positions from the same sequence.
            int minPosition = ServiceLocator.Current.GetService<ICylindersService>().GetUngroupedCylinders(AdapterContext.IDSystem).Count + 1;

            int importedCylindersCount = AdapterContext.Data.Cylinders.Count;
            int unprogrammedCylindersCount = AdapterContext.Data.UnprogrammedElements.Cylinders.Count;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, importedCylindersCount + unprogrammedCylindersCount, 0);
            for (int i = 0; i < (importedCylindersCount + unprogrammedCylindersCount); i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, importedCylindersCount + unprogrammedCylindersCount, i + 1);

                XMLCylinder cylinderDataXML;
                if (i < importedCylindersCount)
                {
                    cylinderDataXML = AdapterContext.Data.Cylinders[i];
                }
                else
                {
                    cylinderDataXML = AdapterContext.Data.UnprogrammedElements.Cylinders[i - importedCylindersCount];
                }


                // newCylinder means no stored record has this external ID. plannedCylinder means a
                // stored record was Planned before this import; it stays false for new records.
                bool newCylinder = false;
                bool plannedCylinder = false;

                // The XML ID, passed through ToString, is looked up among the stored cylinders of
                // this system.
                Cylinder cylinderDB = GetCylinder(cylinderDataXML.ID.ToString());
                if (cylinderDB == null)
                {
                    cylinderDB = new Cylinder();
                    newCylinder = true;
                }
                else
                {
                    plannedCylinder = (cylinderDB.Status == CylinderStatus.Planned);
                }

                if (newCylinder) cylinderDB.IDSystem = AdapterContext.IDSystem;
                // Each counter read is followed by UpdateSystemCounters, both for the ID here and
                // for the accesses index further down.
                if (newCylinder)
                {
                    cylinderDB.ID = sysCtrsSvc.GetNextIDCylinder(AdapterContext.IDSystem);
                    sysCtrsSvc.UpdateSystemCounters();
                }

                // Text fields are filled only where IsEmptyField reports the stored value empty,
                // so names and markings already set in the system are kept.
                if (IsEmptyField(cylinderDB.Name)) cylinderDB.Name = GetString(cylinderDataXML.Name, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.Name);
                if (IsEmptyField(cylinderDB.SecondName)) cylinderDB.SecondName = GetString(cylinderDataXML.SecondName, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.SecondName);
                if (IsEmptyField(cylinderDB.Marking)) cylinderDB.Marking = GetString(cylinderDataXML.Marking, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.Marking);
                if (IsEmptyField(cylinderDB.AltMarking)) cylinderDB.AltMarking = GetString(cylinderDataXML.SecondMarking, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.AltMarking);
                // Status and Type are refreshed only for new or Planned records. For other records
                // the stored Type keeps driving the programmed modes, ASIC version and mechanical
                // check below.
                if (newCylinder || plannedCylinder)
                {
                    cylinderDB.Status = GetCylinderStatus(cylinderDataXML);
                    if (cylinderDataXML.FuturePlanned) cylinderDB.Status = CylinderStatus.Planned;
                    if (cylinderDataXML.Broken) cylinderDB.Status = CylinderStatus.Broken;
                }
                if (newCylinder || plannedCylinder) cylinderDB.Type = GetCylinderType(cylinderDataXML);
                if (newCylinder || cylinderDB.Color == "") cylinderDB.Color = "";
                // Lengths are replaced only for new records or when the stored value is exactly
                // "". An existing non-empty length is kept even if the XML differs.
                if (newCylinder || cylinderDB.LengthA == "") cylinderDB.LengthA = GetCylinderALength(cylinderDataXML);
                if (newCylinder || cylinderDB.LengthB == "") cylinderDB.LengthB = GetCylinderBLength(cylinderDataXML);
                if (newCylinder) cylinderDB.Notes = "";
                if (newCylinder) cylinderDB.CreationMode = CylinderCreationMode.Imported;
                if (newCylinder) cylinderDB.CLIQFCode = GetCylinderCLIQFCode(cylinderDataXML);
                // Programmed modes are recomputed for every record, new or not, by the same rules
                // as Save. Entries from the unprogrammed list again get Unprogrammed on both
                // sides.
                if (i < importedCylindersCount) cylinderDB.ProgrammedModeA = GetCylinderProgrammedMode(cylinderDB, LockchartAccessSide.A);
                else cylinderDB.ProgrammedModeA = CLIQAPIProgrammingMode.Unprogrammed;
                if (i < importedCylindersCount) cylinderDB.ProgrammedModeB = GetCylinderProgrammedMode(cylinderDB, LockchartAccessSide.B);
                else cylinderDB.ProgrammedModeB = CLIQAPIProgrammingMode.Unprogrammed;
                // The Planned rule also applies to stored records. A stored Installed,
                // non-mechanical cylinder whose entry now sits in the unprogrammed list becomes
                // Planned.
                if (!IsMechanicalCylinder(cylinderDB)) if ((cylinderDB.ProgrammedModeA == CLIQAPIProgrammingMode.Unprogrammed) && (cylinderDB.ProgrammedModeB == CLIQAPIProgrammingMode.Unprogrammed)) cylinderDB.Status = CylinderStatus.Planned;
                // The flag is true only for a stored cylinder that was Planned and no longer is.
                // Example: a stored Planned EE record whose entry is Installed in the programmed
                // list gets Status Installed, both sides Functional and the flag set. A new record
                // always gets false.
                if (!newCylinder && plannedCylinder && cylinderDB.Status != CylinderStatus.Planned) cylinderDB.UpdateAccessesOnImport = true; else cylinderDB.UpdateAccessesOnImport = false;
                // Groups and UIDs come from the XML for new or Planned records, or when the stored
                // value is 0 or less. The 65535 mapping runs after each of them in every case.
                if (newCylinder || plannedCylinder || cylinderDB.CLIQGroupA <= 0) cylinderDB.CLIQGroupA = GetCylinderCLIQGroupA(cylinderDataXML);
                if (cylinderDB.CLIQGroupA == 65535) cylinderDB.CLIQGroupA = 0;
                if (newCylinder || plannedCylinder || cylinderDB.CLIQGroupB <= 0) cylinderDB.CLIQGroupB = GetCylinderCLIQGroupB(cylinderDataXML);
                if (cylinderDB.CLIQGroupB == 65535) cylinderDB.CLIQGroupB = 0;
                if (newCylinder || plannedCylinder || cylinderDB.CLIQUIDA <= 0) cylinderDB.CLIQUIDA = GetCylinderCLIQUIDA(cylinderDataXML);
                if (cylinderDB.CLIQUIDA == 65535) cylinderDB.CLIQUIDA = 0;
                if (newCylinder || plannedCylinder || cylinderDB.CLIQUIDB <= 0) cylinderDB.CLIQUIDB = GetCylinderCLIQUIDB(cylinderDataXML);
                if (cylinderDB.CLIQUIDB == 65535) cylinderDB.CLIQUIDB = 0;
                // ASIC version and firmware are taken from the XML on every run. The ASIC version
                // reads the plug of the side chosen by the record's Type, which for a stored,
                // non-Planned record is the stored Type.
                cylinderDB.ASICVersion = GetCylinderASICVersion(cylinderDataXML, cylinderDB);
                if (newCylinder) cylinderDB.IDExternal = cylinderDataXML.ID;
                cylinderDB.FirmwareVersionA = GetCylinderFirwareA(cylinderDataXML);
                cylinderDB.FirmwareVersionB = GetCylinderFirwareB(cylinderDataXML);
                if (newCylinder) cylinderDB.IDCylinderGroup = 0;
                if (newCylinder)
                {
                    cylinderDB.AccessesIndex = sysCtrsSvc.GetNextCylinderAccessesIndex(AdapterContext.IDSystem);
                    sysCtrsSvc.UpdateSystemCounters();
                }
                if (newCylinder) cylinderDB.JobElementStatus = JobElementStatus.None;
                if (newCylinder) cylinderDB.StatusChangedNotes = "";
                // A LOAKMaxSize of 0 marks the sizes as unset, and only then is the side's whole
                // size set read again. A record whose stored LOAK size is nonzero keeps all of its
                // sizes.
                if (cylinderDB.ListSizesA.LOAKMaxSize == 0) cylinderDB.ListSizesA = GetCylindersListSizesA(cylinderDataXML);
                if (cylinderDB.ListSizesB.LOAKMaxSize == 0) cylinderDB.ListSizesB = GetCylindersListSizesB(cylinderDataXML);
                if (newCylinder) cylinderDB.LastAuditTrailSavingDateTime = DateTime.MinValue;
                if (newCylinder || cylinderDB.ArticleNumber == "") cylinderDB.ArticleNumber = GetString(cylinderDataXML.Model, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.ArticleNumber);
                if (newCylinder) cylinderDB.GroupSIDWrong = GetCylinderBrokenSID(cylinderDataXML, cylinderDB);
                // Options are replaced for new or Planned records, or when the stored option bytes
                // are empty. Without a plug configuration the getter supplies eight zero bytes
                // with the audit trail enabled.
                if (newCylinder || plannedCylinder || cylinderDB.COptionsA.COptions.Length == 0) cylinderDB.COptionsA = GetCylinderCOptionsA(cylinderDataXML);
                if (newCylinder || plannedCylinder || cylinderDB.COptionsB.COptions.Length == 0) cylinderDB.COptionsB = GetCylinderCOptionsB(cylinderDataXML);
                if (newCylinder || plannedCylinder) cylinderDB.IDCLIQCylinderGroupSideA = GetCylinderIDCLIQCylinderGroupSideA(cylinderDataXML);
                if (newCylinder || plannedCylinder) cylinderDB.IDCLIQCylinderGroupSideB = GetCylinderIDCLIQCylinderGroupSideB(cylinderDataXML);
                // Tags run before the new record's position is assigned, so a new cylinder's
                // mechanical elements take positions first. With minPosition 10 and two mechanical
                // element tags, the elements get 10 and 11, the cylinder gets 12, and minPosition
                // ends at 13. For stored cylinders only the access tags are processed.
                ProcessCylinderCustomTags(cylinderDataXML, newCylinder, ref minPosition);
                if (newCylinder)
                {
                    cylinderDB.Position = minPosition;
                    minPosition++;
                }

                // Stored records are registered too, under the IDExternal that matched the XML ID
                // in the lookup.
                AdapterContext.DataLookups.ImportedCylinders.Add(cylinderDB.IDExternal, cylinderDB);
                AdapterContext.DataLookups.ImportedCylindersXML.Add(cylinderDB.IDExternal, cylinderDataXML);


                // Only new records join ExtendedCylinders. The four position-move calls receive
                // the new position and 1, for cylinders and for cylinder groups, in the database
                // and in memory, and all of them run before CreateCylinder.
                if (newCylinder)
                {
                    AdapterContext.DataLookups.ExtendedCylinders.Add(cylinderDB.IDExternal, cylinderDB);
                    ServiceLocator.Current.GetService<ICylindersService>().MoveCylinderPositionsInDB(cylinderDB.IDSystem, cylinderDB.Position, 1);
                    ServiceLocator.Current.GetService<ICylindersService>().MoveCylinderPositionsInMemory(cylinderDB.IDSystem, cylinderDB.Position, 1);
                    ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInDB(cylinderDB.IDSystem, cylinderDB.Position, 1);
                    ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInMemory(cylinderDB.IDSystem, cylinderDB.Position, 1);
                    ServiceLocator.Current.GetService<ICylindersTransceiver>().CreateCylinder(cylinderDB);
                }
                else
                {
                    ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinderDB);

                }

                if (newCylinder)
                {
                    // Only new records get a creation event; no event is raised here for updates.
                    ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(cylinderDB, DateTime.Now, AdapterContext.MasterCKey);
                }

                // New records are logged with ImportExtension and stored ones with
                // UpdateExtension. Each is split into a mechanical form and a CLIQ form, as in
                // Save.
                ILogManager logger = ServiceLocator.Current.GetService<ILogManager>();
                if (newCylinder)
                {
                    if (IsMechanicalCylinder(cylinderDB))
                    {
                        logger.LogBusiness(
                            new LogBusinessSGUFIImportMechanicalElementMessage(
                                logger.GetCurrentUserInformation(),
                                AdapterContext.Data.MKSInfo.MKSName,
                                "Cylinder",
                                LogBusinessEntityType.Cylinder,
                                new LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName,
                                cylinderDB.Name,
                                cylinderDB.Marking),
                                LogBusinessAction.ImportExtension)
                            );
                    }
                    else
                    {
                        logger.LogBusiness(
                            new LogBusinessSGUFIImportMessage(
                                logger.GetCurrentUserInformation(),
                                AdapterContext.Data.MKSInfo.MKSName,
                                "Cylinder",
                                LogBusinessEntityType.Cylinder,
                                new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                AdapterContext.Data.MKSInfo.MKSName,
                                FCode.FromCLIQAPIFCode(cylinderDB.CLIQFCode).ToLogBusiness(),
                                cylinderDB.CLIQGroupA,
                                cylinderDB.CLIQGroupB,
                                cylinderDB.CLIQUIDA,
                                cylinderDB.CLIQUIDB),
                                LogBusinessAction.ImportExtension)
                            );
                    }
                    // Only new records are counted here; stored records are updated without
                    // counting.
                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    if (IsMechanicalCylinder(cylinderDB))
                    {
                        logger.LogBusiness(
                            new LogBusinessSGUFIImportMechanicalElementMessage(
                                logger.GetCurrentUserInformation(),
                                AdapterContext.Data.MKSInfo.MKSName,
                                "Cylinder",
                                LogBusinessEntityType.Cylinder,
                                new LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName,
                                cylinderDB.Name,
                                cylinderDB.Marking),
                                LogBusinessAction.UpdateExtension)
                            );
                    }
                    else
                    {
                        logger.LogBusiness(
                            new LogBusinessSGUFIImportMessage(
                                logger.GetCurrentUserInformation(),
                                AdapterContext.Data.MKSInfo.MKSName,
                                "Cylinder",
                                LogBusinessEntityType.Cylinder,
                                new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                AdapterContext.Data.MKSInfo.MKSName,
                                FCode.FromCLIQAPIFCode(cylinderDB.CLIQFCode).ToLogBusiness(),
                                cylinderDB.CLIQGroupA,
                                cylinderDB.CLIQGroupB,
                                cylinderDB.CLIQUIDA,
                                cylinderDB.CLIQUIDB),
                                LogBusinessAction.UpdateExtension)
                            );
                    }

                }

            }
        }

        /// <summary>
        /// Maps the XML inventory status to the model's status. Save and Update then let
        /// FuturePlanned and Broken override the result.
        /// </summary>
        private CylinderStatus GetCylinderStatus(XMLCylinder cylinderDataXML)
        {
            // Any inventory status other than Installed is imported as InStock.
            switch (cylinderDataXML.InventoryStatus)
            {
                case XMLInventoryStatus.Installed: return CylinderStatus.Installed;
                case XMLInventoryStatus.InStock: return CylinderStatus.InStock;
            }
            return CylinderStatus.InStock;
        }

        /// <summary>
        /// Classifies the cylinder by which plug objects exist on each side: E for an electronic
        /// plug, M for a mechanical one, _ for neither, and a missing side counts as having no
        /// plugs. The rules are tried in order and the first match wins, so the electronic plug
        /// decides for a side that has both. Side A with both plugs and an empty side B yields E_;
        /// with an electronic side B it yields EE. With no plugs at all the result is None.
        /// </summary>
        private CylinderType GetCylinderType(XMLCylinder cylinderDataXML)
        {
            bool sideATypeE = false;
            bool sideBTypeE = false;
            bool sideATypeM = false;
            bool sideBTypeM = false;
            if (cylinderDataXML.SideA != null)
            {
                sideATypeE = cylinderDataXML.SideA.ElectronicPlug != null;
                sideATypeM = cylinderDataXML.SideA.MechanicalPlug != null;
            }
            if (cylinderDataXML.SideB != null)
            {
                sideBTypeE = cylinderDataXML.SideB.ElectronicPlug != null;
                sideBTypeM = cylinderDataXML.SideB.MechanicalPlug != null;
            }

            if (sideATypeE && !sideBTypeE && !sideBTypeM) return CylinderType.E_;
            if (sideBTypeE && !sideATypeE && !sideATypeM) return CylinderType._E;

            if (sideATypeE && sideBTypeE) return CylinderType.EE;
            if (sideATypeE && sideBTypeM) return CylinderType.EM;
            if (sideBTypeE && sideATypeM) return CylinderType.ME;
            if (sideATypeM && sideBTypeM) return CylinderType.MM;

            if (sideATypeM && !sideBTypeM && !sideBTypeE) return CylinderType.M_;
            if (sideBTypeM && !sideATypeM && !sideATypeE) return CylinderType._M;

            if (sideATypeM && sideBTypeM) return CylinderType.MM;

            return CylinderType.None;
        }

        /// <summary>
        /// Returns the side's length string unchanged, or empty when the side, its length or its
        /// trimmed length is missing. So " 30 " comes back as " 30 ", while "   " comes back empty.
        /// </summary>
        private string GetCylinderALength(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA == null) return string.Empty;
            if (cylinderDataXML.SideA.Length == null) return string.Empty;
            if (string.IsNullOrEmpty(cylinderDataXML.SideA.Length.Trim())) return string.Empty;
            return cylinderDataXML.SideA.Length;
        }
        /// <summary>
        /// Same rules as side A, applied to side B.
        /// </summary>
        private string GetCylinderBLength(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideB == null) return string.Empty;
            if (cylinderDataXML.SideB.Length == null) return string.Empty;
            if (string.IsNullOrEmpty(cylinderDataXML.SideB.Length.Trim())) return string.Empty;
            return cylinderDataXML.SideB.Length;
        }

        /// <summary>
        /// An electronic plug on either side makes the cylinder NormalLock. With none, as for
        /// mechanical-only or type None cylinders, the function code is None.
        /// </summary>
        private CLIQAPIFCode GetCylinderCLIQFCode(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    return CLIQAPIFCode.NormalLock;
                }
            }
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    return CLIQAPIFCode.NormalLock;
                }
            }
            return CLIQAPIFCode.None;
        }


        /// <summary>
        /// Reads GR from side A's electronic plug, or 0 when there is none; the callers map 65535
        /// to 0.
        /// </summary>
        private int GetCylinderCLIQGroupA(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    return cylinderDataXML.SideA.ElectronicPlug.GR;
                }
            }
            return 0;
        }
        private int GetCylinderCLIQGroupB(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    return cylinderDataXML.SideB.ElectronicPlug.GR;
                }
            }
            return 0;
        }

        /// <summary>
        /// The UID getters follow the group getters: the plug's value, or 0 when the side or its
        /// electronic plug is missing.
        /// </summary>
        private int GetCylinderCLIQUIDA(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    return cylinderDataXML.SideA.ElectronicPlug.UID;
                }
            }
            return 0;
        }
        private int GetCylinderCLIQUIDB(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    return cylinderDataXML.SideB.ElectronicPlug.UID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Picks the electronic plug by Type: side A for EM, EE and E_, side B for ME and _E. These
        /// plugs are read without null checks, because GetCylinderType returns those types only
        /// when that side's electronic plug exists. Mechanical types return 0. Any other type, such
        /// as None, skips the switch and keeps the ASIC_1 default, so it returns 1. ASIC_1, ASIC_2
        /// and GEN_3 map to 1, 2 and 3; any other XML value gives 0.
        /// </summary>
        private byte GetCylinderASICVersion(XMLCylinder cylinderDataXML, Cylinder cylinderDB)
        {
            XMLASICVersion asicVersion = XMLASICVersion.ASIC_1;
            switch (cylinderDB.Type)
            {
                case CylinderType.EM:
                case CylinderType.EE:
                case CylinderType.E_:
                    asicVersion = cylinderDataXML.SideA.ElectronicPlug.ASICVersion;
                    break;
                case CylinderType.ME:
                case CylinderType._E:
                    asicVersion = cylinderDataXML.SideB.ElectronicPlug.ASICVersion;
                    break;
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    return 0;
            }
            if (asicVersion == XMLASICVersion.ASIC_1) return 1;
            if (asicVersion == XMLASICVersion.ASIC_2) return 2;
            if (asicVersion == XMLASICVersion.GEN_3) return 3;
            return 0;
        }

        /// <summary>
        /// Copies Major, Minor and Stamp from side A's plug firmware. When the side, plug or
        /// firmware is missing, the result holds the values of a default FirmwareVersion. Either
        /// way a new FirmwareVersion is built from the three parts.
        /// </summary>
        private FirmwareVersion GetCylinderFirwareA(XMLCylinder cylinderDataXML)
        {
            FirmwareVersion externalFirmwareVersion = new FirmwareVersion();
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideA.ElectronicPlug.Firmware != null)
                    {
                        externalFirmwareVersion.Major = cylinderDataXML.SideA.ElectronicPlug.Firmware.Version.Major;
                        externalFirmwareVersion.Minor = cylinderDataXML.SideA.ElectronicPlug.Firmware.Version.Minor;
                        externalFirmwareVersion.Stamp = cylinderDataXML.SideA.ElectronicPlug.Firmware.Version.Stamp;
                    }
                }
            }
            return new FirmwareVersion(externalFirmwareVersion.Major, externalFirmwareVersion.Minor, externalFirmwareVersion.Stamp);
        }
        /// <summary>
        /// Same rules as side A, reading side B's plug firmware.
        /// </summary>
        private FirmwareVersion GetCylinderFirwareB(XMLCylinder cylinderDataXML)
        {
            FirmwareVersion externalFirmwareVersion = new FirmwareVersion();
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideB.ElectronicPlug.Firmware != null)
                    {
                        externalFirmwareVersion.Major = cylinderDataXML.SideB.ElectronicPlug.Firmware.Version.Major;
                        externalFirmwareVersion.Minor = cylinderDataXML.SideB.ElectronicPlug.Firmware.Version.Minor;
                        externalFirmwareVersion.Stamp = cylinderDataXML.SideB.ElectronicPlug.Firmware.Version.Stamp;
                    }
                }
            }
            return new FirmwareVersion(externalFirmwareVersion.Major, externalFirmwareVersion.Minor, externalFirmwareVersion.Stamp);
        }

        /// <summary>
        /// Copies only the sizes whose Specified flag is set and leaves the others at the
        /// CylinderListSizes defaults. With no side, plug or sizes element, the whole result is the
        /// default. Update tests LOAKMaxSize against 0 to decide whether to read these sizes again.
        /// </summary>
        private CylinderListSizes GetCylindersListSizesA(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideA.ElectronicPlug.CylinderListSizes != null)
                    {
                        XMLListSizes externalListSizes = cylinderDataXML.SideA.ElectronicPlug.CylinderListSizes;
                        CylinderListSizes listSizes = new CylinderListSizes();
                        if (externalListSizes.LOAKMaxSizeSpecified)
                        {
                            listSizes.LOAKMaxSize = externalListSizes.LOAKMaxSize;
                        }
                        if (externalListSizes.LOUKMaxSizeSpecified)
                        {
                            listSizes.LOUKMaxSize = externalListSizes.LOUKMaxSize;
                        }
                        if (externalListSizes.NATMaxSizeSpecified)
                        {
                            listSizes.NATMaxSize = externalListSizes.NATMaxSize;
                        }
                        if (externalListSizes.FATMaxSizeSpecified)
                        {
                            listSizes.FATMaxSize = externalListSizes.FATMaxSize;
                        }
                        if (externalListSizes.SysLogMaxSizeSpecified)
                        {
                            listSizes.SysLogMaxSize = externalListSizes.SysLogMaxSize;
                        }
                        return listSizes;
                    }
                }
            }
            return new CylinderListSizes();
        }
        private CylinderListSizes GetCylindersListSizesB(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideB.ElectronicPlug.CylinderListSizes != null)
                    {
                        XMLListSizes externalListSizes = cylinderDataXML.SideB.ElectronicPlug.CylinderListSizes;
                        CylinderListSizes listSizes = new CylinderListSizes();
                        if (externalListSizes.LOAKMaxSizeSpecified)
                        {
                            listSizes.LOAKMaxSize = externalListSizes.LOAKMaxSize;
                        }
                        if (externalListSizes.LOUKMaxSizeSpecified)
                        {
                            listSizes.LOUKMaxSize = externalListSizes.LOUKMaxSize;
                        }
                        if (externalListSizes.NATMaxSizeSpecified)
                        {
                            listSizes.NATMaxSize = externalListSizes.NATMaxSize;
                        }
                        if (externalListSizes.FATMaxSizeSpecified)
                        {
                            listSizes.FATMaxSize = externalListSizes.FATMaxSize;
                        }
                        if (externalListSizes.SysLogMaxSizeSpecified)
                        {
                            listSizes.SysLogMaxSize = externalListSizes.SysLogMaxSize;
                        }
                        return listSizes;
                    }
                }
            }
            return new CylinderListSizes();
        }

        /// <summary>
        /// Reads BrokenSID from the electronic plug of the side chosen by Type, using the same side
        /// mapping as the ASIC version. Every other type, None and the mechanical types included,
        /// gives false.
        /// </summary>
        private bool GetCylinderBrokenSID(XMLCylinder cylinderDataXML, Cylinder cylinderDB)
        {
            switch (cylinderDB.Type)
            {
                case CylinderType.EM:
                case CylinderType.EE:
                case CylinderType.E_:
                    return cylinderDataXML.SideA.ElectronicPlug.BrokenSID;
                case CylinderType.ME:
                case CylinderType._E:
                    return cylinderDataXML.SideB.ElectronicPlug.BrokenSID;
            }
            return false;
        }

        /// <summary>
        /// Turns the plug configuration's COptions hex text into bytes, so that text must hold an
        /// even number of hex digits. Without a side, plug or configuration, it returns eight zero
        /// bytes with AuditTrailEnabled set.
        /// </summary>
        private CLIQAPICOptions GetCylinderCOptionsA(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideA.ElectronicPlug.ElectronicPlugConfiguration != null)
                    {
                        return new CLIQAPICOptions(StringToByteArray(cylinderDataXML.SideA.ElectronicPlug.ElectronicPlugConfiguration.COptions));
                    }
                }
            }
            return new CLIQAPICOptions(new byte[8]) { AuditTrailEnabled = true };
        }
        private CLIQAPICOptions GetCylinderCOptionsB(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideB.ElectronicPlug.ElectronicPlugConfiguration != null)
                    {
                        return new CLIQAPICOptions(StringToByteArray(cylinderDataXML.SideB.ElectronicPlug.ElectronicPlugConfiguration.COptions));
                    }
                }
            }
            return new CLIQAPICOptions(new byte[8]) { AuditTrailEnabled = true };
        }


        /// <summary>
        /// Only MM, M_ and _M count as mechanical. None does not, so the Planned rule and the
        /// CLIQ-style logging also apply to type None records.
        /// </summary>
        private bool IsMechanicalCylinder(Cylinder cylinderDB)
        {
            if (cylinderDB.Type == CylinderType.MM) return true;
            if (cylinderDB.Type == CylinderType.M_) return true;
            if (cylinderDB.Type == CylinderType._M) return true;
            return false;
        }

        /// <summary>
        /// Looks up a stored cylinder of this system by external ID; Update treats a null result as
        /// a new cylinder.
        /// </summary>
        private Cylinder GetCylinder(string cID)
        {
            return ServiceLocator.Current.GetService<ICylindersService>().GetCylinderByExternalID(AdapterContext.IDSystem, cID);
        }

        /// <summary>
        /// Side A is Functional only for types with an electronic plug on A (EM, EE, E_), and side
        /// B only for ME, EE and _E. The other side of a one-sided or mixed cylinder stays
        /// Unprogrammed. An accessSide other than A or B falls through to Functional.
        /// </summary>
        private CLIQAPIProgrammingMode GetCylinderProgrammedMode(Cylinder cylinderDB, LockchartAccessSide accessSide)
        {
            if (accessSide == LockchartAccessSide.A)
            {
                switch (cylinderDB.Type)
                {
                    case CylinderType.EM:
                    case CylinderType.EE:
                    case CylinderType.E_:
                        return CLIQAPIProgrammingMode.Functional;
                    default:
                        return CLIQAPIProgrammingMode.Unprogrammed;
                }
            }
            else
            if (accessSide == LockchartAccessSide.B)
            {
                switch (cylinderDB.Type)
                {
                    case CylinderType.ME:
                    case CylinderType.EE:
                    case CylinderType._E:
                        return CLIQAPIProgrammingMode.Functional;
                    default:
                        return CLIQAPIProgrammingMode.Unprogrammed;
                }
            }
            return CLIQAPIProgrammingMode.Functional;
        }

        /// <summary>
        /// Reads two hex digits per byte: "0A1B" has length 4 and gives two bytes, 0x0A then 0x1B.
        /// An empty string gives an empty array. With an odd length, the last Substring runs past
        /// the end and throws ArgumentOutOfRangeException. A pair that is not hex makes
        /// Convert.ToByte throw FormatException.
        /// </summary>
        private static byte[] StringToByteArray(string cHex)
        {
            int NumberChars = cHex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(cHex.Substring(i, 2), 16);
            return bytes;
        }


        /// <summary>
        /// Used by Save. Scans the tags in order and acts only on those starting with "Custom:".
        /// The three access prefixes go to the access handler, a numbering tag overwrites
        /// cylinderDB.Position, and a mechanical element tag creates another cylinder. Other
        /// Custom: tags are ignored. With two position tags the last one wins.
        /// </summary>
        private void ProcessCylinderCustomTags(XMLCylinder cylinderDataXML, ref Cylinder cylinderDB, ref int numberingIndex)
        {
            for (int i = 0; i < cylinderDataXML.Tags.Count; i++)
            {
                string tag = cylinderDataXML.Tags[i].Tag;
                if (tag.StartsWith("Custom:"))
                {
                    if (tag.StartsWith("Custom:Clearance:") ||
                        tag.StartsWith("Custom:Authorisation:") ||
                        tag.StartsWith("Custom:UnauthorisedAccess:"))
                    {
                        ProcessCylinderCustomAccessTag(tag, cylinderDataXML.ID);
                    }
                    else
                    if (tag.StartsWith("Custom:Numbering:Position:"))
                    {
                        // Splitting "Custom:Numbering:Position:N" on ':' gives
                        // ["Custom","Numbering","Position","N"], so element [3] is the number at
                        // the end. int.Parse throws FormatException on a non-numeric part, and a
                        // throw here ends the whole Save loop.
                        cylinderDB.Position = int.Parse(tag.Split(new char[] { ':' })[3]);
                    }
                    else
                    if (tag.StartsWith("Custom:MechanicalElement:"))
                    {
                        ProcessCylinderMechanicalElementTag(tag, ref numberingIndex, cylinderDataXML.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Tags are split on '/' and must give exactly three parts, or they are ignored. For
        /// example, "Custom:Clearance:/B/G1" gives ["Custom:Clearance:", "B", "G1"], meaning side B
        /// and reference G1. Only a middle part of exactly "B" selects side B; anything else means
        /// A.
        /// </summary>
        private void ProcessCylinderCustomAccessTag(string tagData, string idCylinder)
        {
            string tagDataTmp = tagData;
            string[] tagDataList = tagDataTmp.Split(new char[] { '/' });
            if (tagDataList.Length != 3)
            {
                return;
            }

            XMLCylinderSideType cylinderAccessSide = XMLCylinderSideType.A;
            if (tagDataList[1] == "B")
            {
                cylinderAccessSide = XMLCylinderSideType.B;
            }

            // Reuses the access entry for this cylinder ID and side if CylinderAccesses already
            // has one, or appends a new one, so all tags for one cylinder side collect into a
            // single entry.
            XMLCylinderAccess cylinderAccessData = AdapterContext.Data.CylinderAccesses.Find(
                delegate (XMLCylinderAccess cylinderAccessTmp)
                {
                    if (cylinderAccessTmp.Ref == idCylinder) return cylinderAccessTmp.Side == cylinderAccessSide;
                    return false;
                });
            if (cylinderAccessData == null)
            {
                cylinderAccessData = new XMLCylinderAccess() { Ref = idCylinder, Side = cylinderAccessSide };
                AdapterContext.Data.CylinderAccesses.Add(cylinderAccessData);
            }

            // The first part must equal the prefix exactly. Clearance adds a key group,
            // Authorisation adds an electronic key, and any other first part adds an unauthorised
            // electronic key; each keeps the third part as its reference.
            if (tagDataList[0] == "Custom:Clearance:")
            {
                cylinderAccessData.LOAKGroups.Add(new XMLAuthorisedKeyGroup() { Ref = tagDataList[2] });
            }
            else
            if (tagDataList[0] == "Custom:Authorisation:")
            {
                cylinderAccessData.LOAKElecKeys.Add(new XMLAuthorisedElectronicKey() { Ref = tagDataList[2] });
            }
            else
            {
                cylinderAccessData.LOUKElecKeys.Add(new XMLUnauthorisedElectronicKey() { Ref = tagDataList[2] });
            }
        }

        /// <summary>
        /// Save path: creates one extra cylinder of type None for a mechanical element tag, InStock
        /// and marked as created Manually, numbered from the Save id sequence. If the third tag
        /// part is not numeric, int.Parse throws FormatException and the Save loop stops.
        /// </summary>
        private void ProcessCylinderMechanicalElementTag(string tagData, ref int numberingIndex, string idExternal)
        {
            string[] tagDataList = tagData.Split(new char[] { ':' });
            if (tagDataList.Length < 3) return;

            // Splitting on ':' puts "MechanicalElement" at index 1 for a
            // "Custom:MechanicalElement:..." tag, so the position is read from index 2. This
            // overload is reached only through the Save path.
            int position = int.Parse(tagDataList[2]);
            // The name joins the parts from index 2 onward without their ':' separators, then
            // turns each ';' into ':'. For example, "Custom:MechanicalElement:3:Door;1" splits
            // into ["Custom", "MechanicalElement", "3", "Door;1"], which gives position 3 and the
            // name "3Door:1".
            string name = "";
            for (int i = 2; i < tagDataList.Length; i++) name += tagDataList[i];
            name = name.Replace(";", ":");
            name = name.Replace("#;#", ";");
            name = name.Replace("$:$", "#");
            Cylinder logicalCylider = new Cylinder();
            logicalCylider.Name = name;
            logicalCylider.CreationMode = CylinderCreationMode.Manually;
            logicalCylider.IDSystem = AdapterContext.IDSystem;
            // ID and AccessesIndex both become numberingIndex + 1, and the caller's id advances by
            // one. With id 5 coming in, the element gets ID 6 and AccessesIndex 6, and id leaves
            // as 6.
            logicalCylider.ID = numberingIndex + 1; AdapterContext.MaxIDCylinderUsed++;
            // The external ID joins the parent cylinder's ID with the third tag part. Two tags
            // that give the same key make Dictionary.Add throw ArgumentException.
            logicalCylider.IDExternal = idExternal + "_Mechanical:" + tagDataList[2];
            logicalCylider.Type = CylinderType.None;
            logicalCylider.Status = CylinderStatus.InStock;
            logicalCylider.AccessesIndex = ++numberingIndex;
            // The position comes from the tag, not from the parent cylinder's position.
            logicalCylider.Position = position;
            AdapterContext.Issues.ImportedCount++;

            // Unlike the Update overload, this one adds no entry to ImportedCylindersXML or
            // ExtendedCylinders.
            AdapterContext.DataLookups.ImportedCylinders.Add(logicalCylider.IDExternal, logicalCylider);
            ServiceLocator.Current.GetService<ICylindersTransceiver>().CreateCylinder(logicalCylider);
        }

        /// <summary>
        /// Used by Update. Access tags are processed for every cylinder and mechanical element tags
        /// only for new ones. Custom:Numbering:Position: tags are ignored, since Update positions
        /// new records itself.
        /// </summary>
        private void ProcessCylinderCustomTags(XMLCylinder cylinderDataXML, bool isNewCylinder, ref int numberingIndex)
        {
            for (int i = 0; i < cylinderDataXML.Tags.Count; i++)
            {
                string tag = cylinderDataXML.Tags[i].Tag;
                if (tag.StartsWith("Custom:"))
                {
                    if (tag.StartsWith("Custom:Clearance:") ||
                        tag.StartsWith("Custom:Authorisation:") ||
                        tag.StartsWith("Custom:UnauthorisedAccess:"))
                    {
                        ProcessCylinderCustomAccessTag(tag, cylinderDataXML.ID);
                    }
                    else
                    if (isNewCylinder)
                    {
                        if (tag.StartsWith("Custom:MechanicalElement:"))
                        {
                            ProcessCylinderMechanicalElementTag(tag, cylinderDataXML.ID, ref numberingIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update path: the element takes its ID and accesses index from the system counters, with
        /// the counters saved after each read. It is placed at inventoryIndex, which then advances
        /// for the caller. The position-move calls run with its position and 1 before
        /// CreateCylinder, as for a new cylinder in Update.
        /// </summary>
        private void ProcessCylinderMechanicalElementTag(string tagData, string idExternal, ref int inventoryIndex)
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            string[] tagDataList = tagData.Split(new char[] { ':' });
            if (tagDataList.Length < 3) return;

            // Same name rule as the Save overload. A bare "Custom:MechanicalElement:" tag splits
            // into three parts with an empty third, so it creates an element with an empty name
            // and an IDExternal ending in "_Mechanical:".
            string name = "";
            for (int i = 2; i < tagDataList.Length; i++) name += tagDataList[i];
            name = name.Replace(";", ":");
            name = name.Replace("#;#", ";");
            name = name.Replace("$:$", "#");
            Cylinder logicalCylider = new Cylinder();
            logicalCylider.Name = name;
            logicalCylider.CreationMode = CylinderCreationMode.Manually;
            logicalCylider.IDSystem = AdapterContext.IDSystem;
            logicalCylider.ID = systemCountersService.GetNextIDCylinder(AdapterContext.IDSystem);
            systemCountersService.UpdateSystemCounters();
            logicalCylider.IDExternal = idExternal + "_Mechanical:" + tagDataList[2];
            logicalCylider.Type = CylinderType.None;
            logicalCylider.Status = CylinderStatus.InStock;
            logicalCylider.AccessesIndex = systemCountersService.GetNextCylinderAccessesIndex(AdapterContext.IDSystem);
            systemCountersService.UpdateSystemCounters();
            logicalCylider.Position = inventoryIndex;
            inventoryIndex++;
            AdapterContext.Issues.ImportedCount++;

            AdapterContext.DataLookups.ImportedCylinders.Add(logicalCylider.IDExternal, logicalCylider);
            // The element is paired with an empty XMLCylinder in ImportedCylindersXML, so both
            // lookups hold its key.
            AdapterContext.DataLookups.ImportedCylindersXML.Add(logicalCylider.IDExternal, new XMLCylinder());
            AdapterContext.DataLookups.ExtendedCylinders.Add(logicalCylider.IDExternal, logicalCylider);
            ServiceLocator.Current.GetService<ICylindersService>().MoveCylinderPositionsInDB(logicalCylider.IDSystem, logicalCylider.Position, 1);
            ServiceLocator.Current.GetService<ICylindersService>().MoveCylinderPositionsInMemory(logicalCylider.IDSystem, logicalCylider.Position, 1);
            ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInDB(logicalCylider.IDSystem, logicalCylider.Position, 1);
            ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInMemory(logicalCylider.IDSystem, logicalCylider.Position, 1);
            ServiceLocator.Current.GetService<ICylindersTransceiver>().CreateCylinder(logicalCylider);
        }

        /// <summary>
        /// Resolves side A's CylinderGroupRef through ImportedCLIQCylinderGroups to that group's
        /// ID. A missing side, plug or reference, or a reference not in the lookup, gives 0, so
        /// groups must be registered there before this runs in order to match.
        /// </summary>
        private int GetCylinderIDCLIQCylinderGroupSideA(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideA != null)
            {
                if (cylinderDataXML.SideA.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideA.ElectronicPlug.CylinderGroupRef != null)
                    {
                        if (AdapterContext.DataLookups.ImportedCLIQCylinderGroups.TryGetValue(cylinderDataXML.SideA.ElectronicPlug.CylinderGroupRef.Ref, out CLIQCylinderGroup cylinderGroup))
                        {
                            return cylinderGroup.ID;
                        }
                        return 0;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same rules as side A, applied to side B's CylinderGroupRef.
        /// </summary>
        private int GetCylinderIDCLIQCylinderGroupSideB(XMLCylinder cylinderDataXML)
        {
            if (cylinderDataXML.SideB != null)
            {
                if (cylinderDataXML.SideB.ElectronicPlug != null)
                {
                    if (cylinderDataXML.SideB.ElectronicPlug.CylinderGroupRef != null)
                    {
                        if (AdapterContext.DataLookups.ImportedCLIQCylinderGroups.TryGetValue(cylinderDataXML.SideB.ElectronicPlug.CylinderGroupRef.Ref, out CLIQCylinderGroup cylinderGroup))
                        {
                            return cylinderGroup.ID;
                        }
                        return 0;
                    }
                }
            }
            return 0;
        }
    }
}
