namespace ElvoTor.FileFormats.A2B.Adapters
{

    using ElvoTor.FileFormats.ELS.AdapterUtils;
    using ElvoTor.FileFormats.ELS.Adapters.Base;
    using System.Collections.Generic;
    using System.Linq;
    using ElvoTor.UIModel.ViewProgressTasks;
    using ElvoTor.FileFormats.SGUFIEngine.DataModel.Lookups;
    using ElvoTor.CLIQApi.Types;
    using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
    using ElvoTor.DataModel.SubModel;
    using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
    using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors;
    using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders;
    using ElvoTor.CLIQApi;
    using ElvoTor.CLIQ.CLIQObjects;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.FileFormats.Types;
    using ElvoTor.DataModel.Sizes;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
    using ElvoTor.Managers.Logs.Types;
    using ElvoTor.DataModel;
    using System;
    using ElvoTor.Managers.Logs.LogBusinessDataModel;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.Transceivers.Interfaces;
    using ElvoTor.Actions.Interfaces;

    /// <summary>
    /// Class that implements the adapter to convert from SGUFI Cylinders to CM.
    /// </summary>
    public class SGUFIA2BCylindersAdapter : SGUFIELSAdapterBase
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SGUFIA2BCylindersAdapter"/> class.
        /// </summary>
        /// <param name="context">The context to convert.</param>
        public SGUFIA2BCylindersAdapter(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Save
        /// </summary>
        public void Save()
        {
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            //Order the cylinders by X block
            AdapterContext.ImportedData.Cylinders.Sort((c, o) => c.XBlock.CompareTo(o.XBlock));

            int count = AdapterContext.ImportedData.Cylinders.Count;
            // remainingCylinders is a separate copy, so removing skipped records from it never shifts the indices
            // that the loop reads from ImportedData.Cylinders.
            var remainingCylinders = new List<SGUFISectionCylinders_1_20>(AdapterContext.ImportedData.Cylinders);

            // Set the task progress
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, count, 0);


            //SGUFI pid 0 is reserved, so this is the last position with PID data
            int positionA2BNoDoor = AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinderGroups.Count + 1;


            // Holds only the records that were actually created, keyed by loop index; IDExternal
            // suffixes are counted from it.
            Dictionary<int, SGUFISectionCylinders_1_20> cylinders = new Dictionary<int, SGUFISectionCylinders_1_20>();

            for (int i = 0; i < count; i++)
            {

                // Checked once per record, before any work, so a cancel never leaves a cylinder
                // half-created.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, count, i + 1);


                SGUFISectionCylinders_1_20 cylinder = AdapterContext.ImportedData.Cylinders[i];


                // Create the CM version
                Cylinder c = new Cylinder();
                c.IDSystem = AdapterContext.IDSystem;


                // Assigne IDCylinder 0 is for the transceiver cylinder
                // Not in SGUFI DB

                c.ID = cylinder.IDCylinder;
                // Each record gets the next free ID, and the counter moves before any validation.
                // A record skipped further down still uses up an ID, which leaves gaps in the
                // sequence.
                c.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder + 1;
                AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder++;


                if (cylinder.PIDParent != -1)
                {
                    // A child record has a PIDParent other than -1. Its external ID gets a suffix
                    // counting earlier created records with the same IDCylinder. Example: if
                    // IDCylinder 12 was already created twice, this gives "12->2".
                    c.IDExternal = cylinder.IDCylinder.ToString() + "->" + cylinders.Values.ToList().FindAll(x => x.IDCylinder == cylinder.IDCylinder).Count.ToString();
                }
                else
                {
                    c.IDExternal = cylinder.IDCylinder.ToString();
                }



                // Cylinder context data
                c.Name = GetString(cylinder.CylName, DataModelSizes.Cylinders.Name);
                c.SecondName = GetString(cylinder.SecondName, DataModelSizes.Cylinders.SecondName);
                c.Marking = GetString(cylinder.CylMark, DataModelSizes.Cylinders.Marking);
                c.AltMarking = GetString(cylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);


                // The three blocks below set ArticleNumber. With both fields present it is
                // "type-locktype". With only one present it is that field alone. With neither
                // present it is not set.
                if (!IsEmptyField(cylinder.CylTypeName))
                {
                    if (!IsEmptyField(cylinder.LockType))
                    {
                        // Each part is cut to the ArticleNumber size on its own, so the joined
                        // string can be up to twice that size plus one.
                        c.ArticleNumber = GetString(cylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + "-" + GetString(cylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                    }
                }

                if (!IsEmptyField(cylinder.CylTypeName))
                {
                    if (IsEmptyField(cylinder.LockType))
                    {
                        c.ArticleNumber = GetString(cylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                    }
                }


                if (IsEmptyField(cylinder.CylTypeName))
                {
                    if (!IsEmptyField(cylinder.LockType))
                    {
                        c.ArticleNumber = GetString(cylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                    }
                }


                // FuturePlanned is applied after the conversion, so it takes precedence over
                // CylStatus.
                c.Status = ConvertStatus(cylinder.CylStatus);


                // When a cylinder is future planned, it is set as planned
                if (cylinder.FuturePlanned == true)
                {
                    c.Status = CylinderStatus.Planned;
                }


                c.Type = ConvertType(cylinder.CLIQType);
                c.Color = GetString(cylinder.Colour, DataModelSizes.Cylinders.Color);
                c.LengthA = GetLengthA(cylinder);
                c.LengthB = GetLengthB(cylinder);
                c.Notes = GetString(cylinder.AdditionalInfo);

                // New A2B is always imported data
                c.CreationMode = CylinderCreationMode.Imported;
                // IDCylinder 0 marks the transceiver cylinder, which counts as manual. The manual
                // checks further down then force both programming modes to Unprogrammed.
                if (cylinder.IDCylinder == 0)
                {
                    c.CreationMode = CylinderCreationMode.Manually;
                }
                // The default is 1; only the ASIC2 flag raises it to 2.
                c.ASICVersion = 1;


                if (cylinder.ASIC2)
                {
                    c.ASICVersion = 2;
                }


                // New A2B decoding
                if (ModelIsElectronic(c) == false)
                {
                    // Only device type 1 maps to NormalLock. Any other value is Unknown, so a
                    // mechanical record with that value is skipped.
                    c.CLIQFCode = ConvertREBAFCode(cylinder.DeviceType);


                    // Non A2B in A1B
                    if (c.CLIQFCode != CLIQAPIFCode.NormalLock)
                    {
                        // Some cylinders are undefined but linked to an issue
                        // We remove them from the list to later offline update them
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.wrongfcodeforelsimport"], cylinder.DeviceType.ToString());

                        continue;
                    }
                }


                // Programming mode and wrong combinations
                c.ProgrammedModeA = GetProgrammingMode(cylinder.ProgrammedModeA);


                // Checking that manual cylinders don't have data
                if (c.CreationMode == CylinderCreationMode.Manually)
                {
                    // Forcing Unprogrammed here makes a manual cylinder pass the mode, group and
                    // UID checks whatever the file holds.
                    c.ProgrammedModeA = CLIQAPIProgrammingMode.Unprogrammed;
                }


                // Only Unprogrammed and Functional are accepted. Any other mode skips the whole
                // record before side B is read.
                if (c.ProgrammedModeA != CLIQAPIProgrammingMode.Unprogrammed)
                {
                    if (c.ProgrammedModeA != CLIQAPIProgrammingMode.Functional)
                    {
                        // Some cylinders are undefined but linked to an issue
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.programmingmodeprogrammedmechanichalmism"] + "fileformats.a2b.programmingmodeincomplete0", c.ProgrammedModeA.ToString());

                        continue;
                    }

                }
                c.ProgrammedModeB = GetProgrammingMode(cylinder.ProgrammedModeB);


                // Checking that manual cylinders don't have data
                if (c.CreationMode == CylinderCreationMode.Manually)
                {
                    c.ProgrammedModeB = CLIQAPIProgrammingMode.Unprogrammed;
                }


                if (c.ProgrammedModeB != CLIQAPIProgrammingMode.Unprogrammed)
                {
                    if (c.ProgrammedModeB != CLIQAPIProgrammingMode.Functional)
                    {
                        // Some cylinders are undefined but linked to an issue
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.programmingmodeprogrammedmechanichalmism"] + "fileformats.a2b.programmingmodeincomplete1", c.ProgrammedModeB.ToString());

                        continue;
                    }
                }


                // On mechanical cylinders, if unprogrammed, they are planned as in a1b
                if (ModelIsElectronic(c) == false)
                {
                    // This runs after FuturePlanned and CylStatus, so a mechanical cylinder with
                    // both sides unprogrammed ends up Planned whatever its stored status.
                    if (c.ProgrammedModeA == CLIQAPIProgrammingMode.Unprogrammed)
                    {
                        if (c.ProgrammedModeB == CLIQAPIProgrammingMode.Unprogrammed)
                        {
                            c.Status = CylinderStatus.Planned;
                        }
                    }
                }


                // CLIQ A groups checking
                c.CLIQGroupA = cylinder.HWGRIDA;

                // A group is required only on a Functional side. For unprogrammed sides, zero or
                // negative values are copied through unchanged.
                if (c.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                {
                    if (c.CLIQGroupA <= 0)
                    {
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.missingCLIQAgroup"] + "fileformats.a2b.programmingmodeincomplete0", c.CLIQGroupA.ToString());
                        continue;
                    }
                }


                // CLIQ B groups checking
                c.CLIQGroupB = cylinder.HWGRIDB;

                if (c.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                {
                    if (c.CLIQGroupB <= 0)
                    {
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.missingCLIQAgroup"] + "fileformats.a2b.programmingmodeincomplete1", c.CLIQGroupB.ToString());


                        continue;
                    }
                }


                // CLIQ A id checking
                c.CLIQUIDA = cylinder.HWUIDA;

                // Same rule for the hardware UID: a Functional side needs a value greater than 0.
                if (c.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                {
                    if (c.CLIQUIDA <= 0)
                    {
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.missingCLIQAid"] + "fileformats.a2b.programmingmodeincomplete0", c.CLIQUIDA.ToString());


                        continue;
                    }
                }


                // CLIQ B id checking
                c.CLIQUIDB = cylinder.HWUIDB;

                if (c.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                {
                    if (c.CLIQUIDB <= 0)
                    {
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager["fileformats.a2b.missingCLIQAid"] + "fileformats.a2b.programmingmodeincomplete1", c.CLIQUIDB.ToString());


                        continue;
                    }
                }


                // Optionstring/ Sizes and firmware - supported also in A1B
                int pidElectronicProduct;
                // Each side starts with all-zero options. These stay in place when no electronic
                // product PID is found.
                c.COptionsA = new CLIQAPICOptions(new byte[8]);
                pidElectronicProduct = cylinder.PIDElecProductA;


                // In A2B, ELS are managed from PIDELEC ELEKTRONIKPRODUKT
                if (pidElectronicProduct == 0)
                {
                    pidElectronicProduct = cylinder.PIDElecProductAHW;
                }


                if (pidElectronicProduct > 0)
                {
                    //We get the electronic product
                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(pidElectronicProduct, out SGUFISectionElectronicProducts_1_20 electronicProduct))
                    {
                        // General sizes
                        c.ListSizesA.LOAKMaxSize = electronicProduct.LSLoak;
                        c.ListSizesA.LOUKMaxSize = electronicProduct.LSLouk;
                        c.ListSizesA.NATMaxSize = electronicProduct.LSNat;
                        c.ListSizesA.FATMaxSize = electronicProduct.LSFat;
                        c.ListSizesA.SysLogMaxSize = electronicProduct.LSSysLog;


                        // Cylinder options string transformation from SGUFI to CM
                        var cOptionsBytes = new byte[8];
                        // SGUFI option values are shifted down by one, and both 0 and 32 become 0.
                        // Example: {0, 1, 2, 32} becomes {0, 0, 1, 0}. Only the first 8 bytes fit
                        // in cOptionsBytes, so a longer source array would overflow the index.
                        for (int optionIndex = 0; optionIndex < cylinder.COptionsA.Length; optionIndex++)
                        {
                            if (cylinder.COptionsA[optionIndex] != 0)
                            {
                                if (cylinder.COptionsA[optionIndex] == 32)
                                {
                                    cOptionsBytes[optionIndex] = 0;
                                    continue;
                                }

                                cOptionsBytes[optionIndex] = (byte)(cylinder.COptionsA[optionIndex] - 1);
                            }
                        }


                        // The COptionsString object already allocate last 3 bits as data by default, and when you create you give it the size of the data, which is 64 - 3 = 61 bits
                        // Since all the options are 1-2 bits data and no let 1, no issue will occur
                        c.COptionsA = new CLIQAPICOptions(cOptionsBytes);


                        // Set the firmwareVersion
                        pidElectronicProduct = electronicProduct.PIDFirmware;


                        // A product with no firmware PID gets a default FirmwareVersion. A
                        // firmware PID not found in the lookup gets an explicit 0.0.0.
                        if (pidElectronicProduct > 0)
                        {
                            //We get the pid of firmware
                            if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(pidElectronicProduct, out SGUFISectionFirmwares_1_15 firmware))
                            {
                                c.FirmwareVersionA = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                            }

                            else
                            {
                                c.FirmwareVersionA = new FirmwareVersion(0, 0, 0);
                            }


                        }
                        else
                        {
                            c.FirmwareVersionA = new FirmwareVersion();
                        }

                    }
                    else
                    {
                        // Some cylinders are undefined but linked to an issue
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        // The issue shows the HW PID even when the lookup used the non-HW PID.
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["fileformats.a2b.undefinedelectronicproduct"] + "fileformats.a2b.programmingmodeincomplete0", cylinder.PIDElecProductAHW.ToString());


                        continue;
                    }

                }


                // Optionstring/ Sizes and firmware - supported also in A1B
                pidElectronicProduct = cylinder.PIDElecProductB;
                // Side B follows the same product, options and firmware rules as side A.
                c.COptionsB = new CLIQAPICOptions(new byte[8]);


                // In A2B, ELS are managed from PIDELEC ELEKTRONIKPRODUKT
                if (pidElectronicProduct == 0)
                {
                    pidElectronicProduct = cylinder.PIDElecProductBHW;
                }


                if (pidElectronicProduct > 0)
                {
                    //We get the electronic product
                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(pidElectronicProduct, out SGUFISectionElectronicProducts_1_20 electronicProduct))
                    {


                        // General sizes
                        c.ListSizesB.LOAKMaxSize = electronicProduct.LSLoak;
                        c.ListSizesB.LOUKMaxSize = electronicProduct.LSLouk;
                        c.ListSizesB.NATMaxSize = electronicProduct.LSNat;
                        c.ListSizesB.FATMaxSize = electronicProduct.LSFat;
                        c.ListSizesB.SysLogMaxSize = electronicProduct.LSSysLog;


                        // Cylinder options string transformation from SGUFI to CM
                        var cOptionsBytes = new byte[8];
                        for (int optionIndex = 0; optionIndex < cylinder.COptionsB.Length; optionIndex++)
                        {
                            if (cylinder.COptionsB[optionIndex] != 0)
                            {
                                if (cylinder.COptionsB[optionIndex] == 32)
                                {
                                    cOptionsBytes[optionIndex] = 0;
                                    continue;
                                }

                                // Same mapping as side A: 32 becomes 0, and any other nonzero
                                // value is reduced by one.
                                cOptionsBytes[optionIndex] = (byte)(cylinder.COptionsB[optionIndex] - 1);
                            }
                        }


                        // The COptionsString object already allocate last 3 bits as data by default, and when you create you give it the size of the data, which is 64 - 3 = 61 bits
                        // Since all the options are 1-2 bits data and no let 1, no issue will occur
                        c.COptionsB = new CLIQAPICOptions(cOptionsBytes);


                        // Set the firmwareVersion
                        pidElectronicProduct = electronicProduct.PIDFirmware;


                        if (pidElectronicProduct > 0)
                        {
                            //We get the pid of firmware
                            if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(pidElectronicProduct, out SGUFISectionFirmwares_1_15 firmware))
                            {
                                c.FirmwareVersionB = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                            }
                            else
                            {
                                c.FirmwareVersionB = new FirmwareVersion(0, 0, 0);
                            }

                        }
                        else
                        {
                            c.FirmwareVersionB = new FirmwareVersion();
                        }

                    }
                    else
                    {
                        // Some cylinders are undefined but linked to an issue
                        bool cylinderRemoved = remainingCylinders.Remove(cylinder);
                        // The issue shows the HW PID for side B even when the lookup used the
                        // non-HW PID.
                        SkipElement(FileFormatsImportIssueElementType.Cylinder, c.Marking, c.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["fileformats.a2b.undefinedelectronicproduct"] + "fileformats.a2b.programmingmodeincomplete1", cylinder.PIDElecProductBHW.ToString());

                        continue;
                    }

                }


                // Cylinder group
                if (cylinder.PIDDoor != 0)
                {
                    //We get the pid of cylinder group
                    if (AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinderGroups.TryGetValue(cylinder.PIDDoor, out CylinderGroup cylinderGroup))
                    {
                        // A door PID not found among the cylinder groups leaves IDCylinderGroup
                        // unset. The cylinder can then only pick up door naming from a discarded
                        // door.
                        c.IDCylinderGroup = cylinderGroup.ID;
                    }
                    else
                    {

                        // If PID door is defined but not matched to any CG, may be discarded (STP01 links door doors with cylinders)
                        if (AdapterContext.ImportedData.Lookups.DictionaryPIDDiscardedDoors.TryGetValue(cylinder.PIDDoor, out SGUFISectionDoors_1_2 discardedDoor))
                        {
                            //We add second name if the door is a physical one
                            if (string.IsNullOrEmpty(c.SecondName))
                            {
                                // When the cylinder name equals the door name, the door number is
                                // used so the name is not repeated. Otherwise the door name is
                                // used. An existing SecondName is kept and the new part is added
                                // after a "-".
                                if (c.Name == GetString(discardedDoor.DoorName, DataModelSizes.Cylinders.Name))
                                {
                                    c.SecondName = discardedDoor.DoorNo;
                                }

                                else
                                {
                                    c.SecondName = discardedDoor.DoorName;
                                }
                            }
                            else
                            {
                                if (c.Name == GetString(discardedDoor.DoorName, DataModelSizes.Cylinders.Name))
                                {
                                    // SecondName is not cut to its model size here, so the
                                    // appended text can go past it.
                                    c.SecondName = c.SecondName + "-" + discardedDoor.DoorNo;
                                }

                                else
                                {
                                    c.SecondName = c.SecondName + "-" + discardedDoor.DoorName;
                                }
                            }
                        }
                    }
                }




                // Check RECFolge, when a pid cylinder is defined, positions are here.
                // This new A2B values are prioritary to NonScheduledCylinderPosition.txt ones
                // Keep track if using physical or virtual door.
                if (cylinder.PIDDoor != 0)
                {
                    // Positions are looked up by a pair: 0 with the PID for a physical door, 2
                    // with the PID for a virtual one.
                    if (AdapterContext.ImportedData.Lookups.DictionaryDoorCylPositions.TryGetValue(new Tuple<int, int>(0, cylinder.PID), out int physicalDoorCylinderPosition))
                    {
                        c.Position = physicalDoorCylinderPosition;
                    }

                    else
                    {
                        // This non used door at start could contain cylinders, therefore position them after the cylinder group positions
                        c.Position = 100000 + positionA2BNoDoor;
                    }


                }
                else
                {

                    if (AdapterContext.ImportedData.Lookups.DictionaryDoorCylPositions.TryGetValue(new Tuple<int, int>(2, cylinder.PID), out int virtualDoorCylinderPosition))
                    {
                        c.Position = virtualDoorCylinderPosition;
                    }

                    else
                    {
                        // Same fallback for records with no door, taken from the shared counter.
                        c.Position = 100000 + positionA2BNoDoor;
                    }

                }



                // No condition for series key
                // GroupWrong used to set the protocol
                c.GroupSIDWrong = cylinder.GroupSIDWrong;



                // Accesses index for balanced balnaced binary tree -> Accesses must be indexed by A2B data
                c.AccessesIndex = positionA2BNoDoor;


                // Quantity
                // Not cheking TypQty, in A2B is always working as A1B or unused in CM (used in A1B)
                c.CylQuantity = cylinder.Qty;


                // Lock type
                c.LockType = cylinder.LockType;


                // Create cylinder
                ServiceLocator.Current.GetService<ICylindersTransceiver>().CreateCylinder(c);


                // Dictionary.Add throws if two created records share a PID, so a duplicate PID
                // stops the import after the cylinder has already been created.
                AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinders.Add(cylinder.PID, c);

                AdapterContext.ImportedCylinders++;
                // Incremented only after creation. This keeps AccessesIndex and fallback positions
                // gap-free.
                positionA2BNoDoor++;

                cylinders.Add(i, cylinder);

                // Both maps are keyed by XBlock, and Add throws on a repeated XBlock.
                AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.Add(cylinder.XBlock, c);
                AdapterContext.ImportedData.Lookups.CylinderAccessesIndexConversor.Add(cylinder.XBlock, c.AccessesIndex);


                // Log and event
                var d = cylinder.ChangedDate;
                var pdA = cylinder.ProgrammingDateA;
                var pdB = cylinder.ProgrammingDateB;


                // The event carries the import time, not the record's ChangedDate or programming
                // dates.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(c, DateTime.Now, AdapterContext.MasterCKey);
                var logManager = ServiceLocator.Current.GetService<ILogManager>();

                if (!ModelIsElectronic(c))
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Import", LogBusinessEntityType.Cylinder, new LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, c.Name, c.Marking), LogBusinessAction.MigrateSystem));
                }
                else
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Import", LogBusinessEntityType.Cylinder, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(c.CLIQFCode).ToLogBusiness(), c.CLIQGroupA, c.CLIQGroupB, c.CLIQUIDA, c.CLIQUIDB), LogBusinessAction.MigrateSystem));
                }

                // Calulate the processed elements
                AdapterContext.Issues.ImportedCount++;
            }

        }

        private void HandleElectronicProduct()
        {
        }



        /// <summary>
        /// Codes 2 to 4 are mechanical and 5 to 9 are electronic. Any other code gives None, which
        /// ModelIsElectronic treats as electronic.
        /// </summary>
        private CylinderType ConvertType(short cylinderPropertiesType)
        {
            switch (cylinderPropertiesType)
            {

                // EM
                case 2:
                    return CylinderType.M_;
                case 3:
                    return CylinderType._M;
                case 4:
                    return CylinderType.MM;

                //ME
                case 5:
                    return CylinderType.E_;
                case 6:
                    return CylinderType._E;
                case 7:
                    return CylinderType.EM;
                case 8:
                    return CylinderType.ME;
                case 9:
                    return CylinderType.EE;
                default:

                    // Unused enumeration documented
                    return CylinderType.None;
            }
        }


        /// <summary>
        /// A null or whitespace-only length becomes a single space, never an empty string. Other
        /// values are returned without trimming.
        /// </summary>
        private string GetLengthA(SGUFISectionCylinders_1_20 cylinderObj)
        {
            if (cylinderObj.LengthA == null)
            {
                return " ";
            }
            else
            {
                if (string.IsNullOrEmpty(cylinderObj.LengthA.Trim()))
                {
                    return " ";
                }
                else
                {
                    return cylinderObj.LengthA;
                }
            }
        }

        /// <summary>
        /// Same rule as GetLengthA, for side B.
        /// </summary>
        private string GetLengthB(SGUFISectionCylinders_1_20 cylinderObj)
        {
            if (cylinderObj.LengthB == null)
            {
                return " ";
            }
            else
            {
                if (string.IsNullOrEmpty(cylinderObj.LengthB.Trim()))
                {
                    return " ";
                }
                else
                {
                    return cylinderObj.LengthB;
                }
            }
        }


        // Converts the device type to a CLIQ function code
        private CLIQAPIFCode ConvertREBAFCode(short faccesCode)
        {
            if (faccesCode == 1)
            {
                return CLIQAPIFCode.NormalLock;
            }
            else
            {
                return CLIQAPIFCode.Unknown;
            }
        }


        // Verifies if the cylinder is electronic
        private bool ModelIsElectronic(Cylinder cylinder)
        {
            // Only these three types count as mechanical. Every other type, including None, is
            // treated as electronic.
            if (cylinder.Type == CylinderType.M_ || cylinder.Type == CylinderType._M || cylinder.Type == CylinderType.MM)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        // Cylinder status
        private CylinderStatus ConvertStatus(int status)
        {
            // Unknown status codes fall back to Installed.
            switch (status)
            {
                case 0:
                    return CylinderStatus.InStock;
                case 1:
                    return CylinderStatus.Installed;
                case 2:
                    return CylinderStatus.Lost;
                case 3:
                    return CylinderStatus.Broken;
                default:
                    return CylinderStatus.Installed;
            }

        }
    }
}
