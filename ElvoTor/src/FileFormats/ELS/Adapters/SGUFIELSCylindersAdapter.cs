/*
 * Converts the cylinder records of an imported SGUFI/ELS data set into Cylinder entities and
 * writes them to the system, either as a fresh import (Save) or by merging into cylinders already
 * stored (Update). Both methods walk AdapterContext.ImportedData.Cylinders one record at a time.
 * For each record they map the fields and check the programming mode, group, UID, firmware and
 * electronic product of sides A and B, and they skip the record through SkipElement when a value
 * is rejected. Accepted cylinders are persisted, recorded in the shared lookups keyed by XBlock,
 * given a creation event and a business log entry, and counted in AdapterContext. The private
 * helpers map type codes, device types and lengths and decide whether a cylinder is mechanical, so
 * Type must be set before that check runs. Any exception is logged with the current record's
 * marking and PID and then rethrown, and cylinders written before it stay in place.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.Cylinders;
using ElvoTor.CustomExceptions.Firmwares;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Cylinders;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Adapter that translates SGUFI data model into Cylinder ones
    /// </summary>
    public class SGUFIELSCylindersAdapter : SGUFIELSAdapterBase
    {
        //#region CONSTRUCTOR
        public SGUFIELSCylindersAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }
        //#endregion

        //#region PUBLIC METHODS
        /// <summary>
        /// Insert in CLIQ the SGUFI data loaded
        /// </summary>
        public void Save()
        {
            // Save creates every accepted record as a new cylinder and never looks for an existing
            // one. It takes IDs from the in-memory MaxIDCylinder counter, and Position and
            // AccessesIndex from a local counter that starts at 1. Update is the path that matches
            // records against cylinders already stored.
            SGUFIAdapterConverters converters = new SGUFIAdapterConverters();

            // Order by old index, to ensure import is on same order
            AdapterContext.ImportedData.Cylinders.Sort((x, y) => x.XBlock.CompareTo(y.XBlock));

            // Get the number of cylinders to be imported
            int lNumberCylinders = AdapterContext.ImportedData.Cylinders.Count;

            // Set progress view
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, lNumberCylinders, 0);

            // Store the last position value to generate an auto increment position
            int lLastPosition = 1;

            // Store where we are in the for so we can launch a correct action on exception
            int lForIndex = 0;

            // Insert all the cylinders
            try
            {
                // The loop index is declared outside the try so that the catch can name the record
                // that failed. A skipped record leaves through continue, so lLastPosition,
                // ImportedCylinders, the lookups and ImportedCount are not touched for it. Because
                // of the sort above, records are created in XBlock order. For example, XBlocks 7,
                // 3 and 5 are handled as 3, 5 and 7.
                for (lForIndex = 0; lForIndex < lNumberCylinders; ++lForIndex)
                {
                    // Update progress view
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                    // Progress is reported as the 1-based number of the record about to be
                    // handled, so with 20 records the bar shows 20 while the last one is still
                    // being converted. A skipped record still advances the bar.
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, lNumberCylinders, lForIndex + 1);

                    // Get data
                    SGUFISectionCylinders_1_20 lSGUFICylinder = AdapterContext.ImportedData.Cylinders[lForIndex];

                    // Convert
                    Cylinder lCylinder = new Cylinder();

                    // Satic data
                    lCylinder.IDSystem = AdapterContext.IDSystem;
                    lCylinder.ID = lSGUFICylinder.PID;
                    // The new ID is the running MaxIDCylinder plus one, and the counter is
                    // advanced at once, before any of the checks below. A record that is skipped
                    // later therefore still uses up an ID. Example: with MaxIDCylinder at 40,
                    // three records get 41, 42 and 43 even if the second one is skipped.
                    lCylinder.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder + 1;
                    ++AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinder;
                    // The source PID is kept only as text in IDExternal. Update calls
                    // GetCylinderByExternalID with the same PID.ToString() to find this cylinder
                    // again on a later import.
                    lCylinder.IDExternal = lSGUFICylinder.PID.ToString();

                    // Each text field is passed to the base GetString together with the
                    // DataModelSizes limit of the field it fills.
                    lCylinder.Name = GetString(lSGUFICylinder.CylName, DataModelSizes.Cylinders.Name);
                    lCylinder.SecondName = GetString(lSGUFICylinder.SecondName, DataModelSizes.Cylinders.SecondName);
                    lCylinder.Marking = GetString(lSGUFICylinder.CylMark, DataModelSizes.Cylinders.Marking);
                    lCylinder.AltMarking = GetString(lSGUFICylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);

                    //Article number
                    if(!IsEmptyField(lSGUFICylinder.CylTypeName))
                    {
                        // The three blocks cover the four combinations of type name and lock type.
                        // Both present gives "TypeName LockType", a single one present gives that
                        // one alone, and both empty leaves ArticleNumber unassigned. Example:
                        // CylTypeName "K10" and LockType "D" give "K10 D". Each part is passed to
                        // GetString with the full ArticleNumber size on its own, and a space joins
                        // them.
                        if (!IsEmptyField(lSGUFICylinder.LockType))
                        {
                            lCylinder.ArticleNumber = GetString(lSGUFICylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + " " + GetString(lSGUFICylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
				        }
                    }
                    // At most one of the three conditions can hold for a record, so the order of
                    // these blocks does not change the result.
                    if(!IsEmptyField(lSGUFICylinder.CylTypeName))
                    {
                        if(IsEmptyField(lSGUFICylinder.LockType))
                        {
                            lCylinder.ArticleNumber = GetString(lSGUFICylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                        }
                    }
                    // Reached when the file gives no type name; a lock type alone then becomes the
                    // whole article number.
                    if(IsEmptyField(lSGUFICylinder.CylTypeName))
                    {
                        if (!IsEmptyField(lSGUFICylinder.LockType))
                        {
                            lCylinder.ArticleNumber = GetString(lSGUFICylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                        }
                    }

                    // Status precedence: InStock by default, Planned when FuturePlanned is set,
                    // and Broken when DeletedStatus is 1. The later check on the programming modes
                    // can still force Planned. Example: a record with FuturePlanned true and
                    // DeletedStatus 1 ends as Broken, unless it is electronic and both of its
                    // sides turn out Unknown.
                    lCylinder.Status = CylinderStatus.InStock;
                    if (lSGUFICylinder.FuturePlanned)
                    {
                        lCylinder.Status = CylinderStatus.Planned;
                    }
                    // Only the exact value 1 marks the cylinder Broken; any other DeletedStatus
                    // keeps the status chosen above.
                    if (lSGUFICylinder.DeletedStatus == 1)
                    {
                        lCylinder.Status = CylinderStatus.Broken;                        
                    }
                    // Type must be assigned here, before IsMechanicalCylinder is called below,
                    // because that check reads lCylinder.Type. A CLIQType outside 2 to 9 yields
                    // None, which counts as mechanical.
                    lCylinder.Type = FromSGUFICylinderTypeToCKeyCylinderType(lSGUFICylinder.CLIQType);
                    lCylinder.Color = GetString(lSGUFICylinder.Colour, DataModelSizes.Cylinders.Color);
                    // Lengths are copied as text, and blank or missing values become
                    // FileFormatsConstants.Empty.
                    lCylinder.LengthA = ConvertMillimeterToMillimeterA(lSGUFICylinder);
                    lCylinder.LengthB = ConvertMillimeterToMillimeterB(lSGUFICylinder);
                    lCylinder.IDCylinderGroup = 0;
                    if (lCylinder.IDCylinderGroup != 0)
                    {
                        int lNewIDCylinderGroup;
                        if (!AdapterContext.ImportedData.Lookups.IDs.IDCylinderGroups.TryGetValue(lCylinder.IDCylinderGroup, out lNewIDCylinderGroup))
                        {
                            LogManager.LogException(new CylindersImportingInvalidDataException(lCylinder.IDCylinderGroup.ToString(), "Cylinders.IDCylinderGroup", lCylinder.IDCylinderGroup.ToString()));
                            throw new CylindersImportingInvalidDataException(lCylinder.IDCylinderGroup.ToString(), "Cylinders.IDCylinderGroup", lCylinder.IDCylinderGroup.ToString());
                        }
                        lCylinder.IDCylinderGroup = lNewIDCylinderGroup;
                    }
                    // Position uses the local counter, which only advances after a successful
                    // create. Created cylinders therefore get consecutive positions from 1, with
                    // no gaps for skipped records. Example: if records one and three are created
                    // and record two is skipped, they get positions 1 and 2.
                    lCylinder.Position = lLastPosition;
                    // Notes go through the GetString overload that takes no size argument.
                    lCylinder.Notes = GetString(lSGUFICylinder.AdditionalInfo);
                    lCylinder.CreationMode = CylinderCreationMode.Imported;
                    lCylinder.ASICVersion = 1;
                    if (lSGUFICylinder.ASIC2)
                    {
                        lCylinder.ASICVersion = 2;
                    }

                    // These values only apply if the cylinders is not a mechanical cylinder
                    if (!IsMechanicalCylinder(lCylinder))
                    {
                        // In CLIQ the DeviceType is not used, set the FCode instead
                        lCylinder.CLIQFCode = ConvertDeviceTypeToFCode(lSGUFICylinder.DeviceType);
                        // Only device type 1 converts to NormalLock. Any other device type gives
                        // Unknown here, and the whole record is skipped with the FCode reported as
                        // the rejected value. Mechanical cylinders bypass this check and keep the
                        // CLIQFCode a new Cylinder starts with.
                        if(lCylinder.CLIQFCode != CLIQAPIFCode.NormalLock)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.FC], lCylinder.CLIQFCode.ToString());
                           
                            // continue leaves this record before anything is persisted, and the ID
                            // already taken from MaxIDCylinder is not given back.
                            continue;
						}
                    }                              
                    // A side passes only if GetProgrammingMode returns Unknown or Functional. Any
                    // other mode skips the record, and the report shows the mode label with the
                    // side letter appended.
                    lCylinder.ProgrammedModeA = GetProgrammingMode(lSGUFICylinder.ProgrammedModeA);
                    if (lCylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Unknown)
                    {
                        if (lCylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Mode] + LanguageConstants.A, lCylinder.ProgrammedModeA.ToString());

                            continue;
                        }
                    }
                    // Side B is checked only after side A has passed, so when both sides are wrong
                    // only side A is reported.
                    lCylinder.ProgrammedModeB = GetProgrammingMode(lSGUFICylinder.ProgrammedModeB);
                    if (lCylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Unknown)
                    {
                        if (lCylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Mode] + LanguageConstants.B, lCylinder.ProgrammedModeB.ToString());

                            continue;
                        }
                    }

                    // An electronic cylinder whose two sides both have Unknown mode is stored as
                    // Planned. This overrides InStock and also a Broken status set above.
                    // Mechanical cylinders keep their status.
                    if (!IsMechanicalCylinder(lCylinder))
                    {
                        if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Unknown)
                        {
                            if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Unknown)
                            {
                                lCylinder.Status = CylinderStatus.Planned;
                            }
                        }
                    }

                    // These values only apply if the cylinder is in the Functional mode, because Mechanical and Bypass usually comes empty,
                    // making it fail if being applied to Mechanical
                    lCylinder.CLIQGroupA = lSGUFICylinder.HWGRIDA;
                    // Groups and UIDs are checked only for a Functional side, where they must be
                    // positive. On an Unknown side any value from the file is stored as it is,
                    // including zero or a negative number.
                    if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    {
                        if (lCylinder.CLIQGroupA <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Group] + LanguageConstants.A, lCylinder.CLIQGroupA.ToString());

                            continue;
                        }
                    }

                    // Side B follows the same rule: HWGRIDB is always stored, and only a
                    // Functional side B demands a positive group.
                    lCylinder.CLIQGroupB = lSGUFICylinder.HWGRIDB;
                    if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                    {
                        if (lCylinder.CLIQGroupB <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Group] + LanguageConstants.B, lCylinder.CLIQGroupB.ToString());

                            continue;
                        }
                    }

                    // UIDs follow the group rule. The checks run in the order group A, group B,
                    // UID A, UID B, so a record that fails several of them reports only the first.
                    lCylinder.CLIQUIDA = lSGUFICylinder.HWUIDA;
                    if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                    {
                        if (lCylinder.CLIQUIDA <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.UID] + LanguageConstants.A, lCylinder.CLIQUIDA.ToString());

                            continue;
                        }
                    }

                    lCylinder.CLIQUIDB = lSGUFICylinder.HWUIDB;
                    if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                    {
                        if (lCylinder.CLIQUIDB <= 0)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.UID] + LanguageConstants.B, lCylinder.CLIQUIDB.ToString());

                            continue;
                        }
                    }

                    // The hardware firmware PID is preferred. It is replaced by PIDFirmwareA only
                    // when it is 0 or 999999999 and side A is Functional. Otherwise the original
                    // value stays, so 999999999 on a side that is not Functional is kept and,
                    // being positive, is still looked up below.
                    int lFirmwareAID = lSGUFICylinder.PIDFirmwareAHW;
                    if (lFirmwareAID == 0 || lFirmwareAID == 999999999)
                    {
                        if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        {
                            lFirmwareAID = lSGUFICylinder.PIDFirmwareA;
                        }
                    }
                    // A positive ID must exist in DictionaryFirmwares. A zero or negative ID
                    // leaves the side with a FirmwareVersion built by the parameterless
                    // constructor.
                    if (lFirmwareAID > 0)
                    {
                        // Get the firmware version
                        SGUFISectionFirmwares_1_15 lFirmware;
                        // When the firmware is found, the side's version is built from its major
                        // version, minor version and version stamp.
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(lFirmwareAID, out lFirmware))
                        {
                            lCylinder.FirmwareVersionA = new FirmwareVersion(lFirmware.MajorVersion, lFirmware.MinorVersion, lFirmware.VersionStamp);
                        }
                        else
                        {
                            // A missing firmware does not stop Save: it is logged and the side
                            // gets version 0.0.0. Update throws in the same case, which ends the
                            // whole run.
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Firmwares.PID", lSGUFICylinder.PID.ToString(), "Cylinders.PIDFirmwareA", lFirmwareAID.ToString()));
                            lCylinder.FirmwareVersionA = new FirmwareVersion(0, 0, 0);
                        }
                    }
                    else
                    {
                        // The parameterless constructor is used here, rather than the explicit
                        // 0.0.0 given to a firmware that was referenced but not found.
                        lCylinder.FirmwareVersionA = new FirmwareVersion();
                    }

                    // Side B mirrors side A, using PIDFirmwareBHW, falling back to PIDFirmwareB,
                    // and checking the mode of side B.
                    int lFirmwareBID = lSGUFICylinder.PIDFirmwareBHW;
                    if (lFirmwareBID == 0 || lFirmwareBID == 999999999)
                    {
                        if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        {
                            lFirmwareBID = lSGUFICylinder.PIDFirmwareB;
                        }
                    }
                    if (lFirmwareBID > 0)
                    {
                        // Get the firmware version
                        SGUFISectionFirmwares_1_15 lFirmware;
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(lFirmwareBID, out lFirmware))
                        {
                            lCylinder.FirmwareVersionB = new FirmwareVersion(lFirmware.MajorVersion, lFirmware.MinorVersion, lFirmware.VersionStamp);
                        }
                        else
                        {
                            // The log entry names the side B field, so the message shows which
                            // reference failed.
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Firmwares.PID", lSGUFICylinder.PID.ToString(), "Cylinders.PIDFirmwareB", lFirmwareBID.ToString()));
                            lCylinder.FirmwareVersionB = new FirmwareVersion(0, 0, 0);
                        }
                    }
                    else
                    {
                        lCylinder.FirmwareVersionB = new FirmwareVersion();
                    }

                    // Electronic product resolution also starts from the hardware PID. The values
                    // 0, 999999999 and 999999998 fall back to PIDElecProductA when side A is
                    // Functional. The switch has no default, so every other value is used
                    // unchanged.
                    int lElectronicProductID = lSGUFICylinder.PIDElecProductAHW;
                    switch (lElectronicProductID)
                    {
                        case 0:
                        case 999999999:
                        case 999999998:
                            if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                            {
                                lElectronicProductID = lSGUFICylinder.PIDElecProductA;
                            }
                            break;
                    }

                    // COptionsA starts as eight zero bytes, and the cylinder keeps that when no
                    // electronic product applies to side A.
                    lCylinder.COptionsA = new CLIQAPICOptions(new byte[8]);
                    // The same three values are excluded again here because they can remain: the
                    // side may not be Functional, or the fallback PID may itself be one of them.
                    // In those cases the list sizes stay untouched and the zeroed options stay in
                    // place.
                    if (lElectronicProductID > 0 && lElectronicProductID != 999999999 && lElectronicProductID != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 lSGUFIElectronicProduct;
                        // A usable product ID with no entry in DictionaryElectronicProducts skips
                        // the whole record under CannotFindElectronicProduct.
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(lElectronicProductID, out lSGUFIElectronicProduct))
                        {
                            // Get the list sizes
                            lCylinder.ListSizesA.LOAKMaxSize = lSGUFIElectronicProduct.LSLoak;
                            lCylinder.ListSizesA.LOUKMaxSize = lSGUFIElectronicProduct.LSLouk;
                            lCylinder.ListSizesA.NATMaxSize = lSGUFIElectronicProduct.LSNat;
                            lCylinder.ListSizesA.FATMaxSize = lSGUFIElectronicProduct.LSFat;
                            lCylinder.ListSizesA.SysLogMaxSize = lSGUFIElectronicProduct.LSSysLog;

                            // And the c options
                            byte[] lByteCOptionsArray = new byte[8];
                            // Each non-zero source option is stored minus one, and zero stays
                            // zero. For example, source values 0, 1, 2 and 5 become bytes 0, 0, 1
                            // and 4. A product with more than eight options would overrun the
                            // 8-byte array and throw IndexOutOfRangeException, which the outer
                            // catch logs and rethrows.
                            for (int i = 0; i < lSGUFIElectronicProduct.COptions.Length; ++i)
                            {
                                if (lSGUFIElectronicProduct.COptions[i] != 0) // Empty values
                                {
                                    lByteCOptionsArray[i] = (byte)(lSGUFIElectronicProduct.COptions[i] - 1);
                                }
                            }
                            lCylinder.COptionsA = new CLIQAPICOptions(lByteCOptionsArray);
                        }
                        else
                        {
                            // The report carries the electronic products label with the side
                            // letter and the product ID that was not found.
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[LanguageConstants.ElectronicProducts] + LanguageConstants.A, lElectronicProductID.ToString());

                            continue;
                        }
                    }

                    // Side B repeats the resolution with PIDElecProductBHW, PIDElecProductB and
                    // the mode of side B, reusing the same local variable.
                    lElectronicProductID = lSGUFICylinder.PIDElecProductBHW;
                    switch (lElectronicProductID)
                    {
                        case 0:
                        case 999999999:
                        case 999999998:
                            if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                            {
                                lElectronicProductID = lSGUFICylinder.PIDElecProductB;
                            }
                            break;
                    }

                    // Side B's options are reset to eight zero bytes, as side A's were.
                    lCylinder.COptionsB = new CLIQAPICOptions(new byte[8]);
                    if (lElectronicProductID > 0 && lElectronicProductID != 999999999 && lElectronicProductID != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 lSGUFIElectronicProduct;
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(lElectronicProductID, out lSGUFIElectronicProduct))
                        {
                            // Get the list sizes
                            lCylinder.ListSizesB.LOAKMaxSize = lSGUFIElectronicProduct.LSLoak;
                            lCylinder.ListSizesB.LOUKMaxSize = lSGUFIElectronicProduct.LSLouk;
                            lCylinder.ListSizesB.NATMaxSize = lSGUFIElectronicProduct.LSNat;
                            lCylinder.ListSizesB.FATMaxSize = lSGUFIElectronicProduct.LSFat;
                            lCylinder.ListSizesB.SysLogMaxSize = lSGUFIElectronicProduct.LSSysLog;

                            // And the c options
                            byte[] lByteCOptionsArray = new byte[8];
                            for (int i = 0; i < lSGUFIElectronicProduct.COptions.Length; ++i)
                            {
                                if (lSGUFIElectronicProduct.COptions[i] != 0) // Empty values
                                {
                                    lByteCOptionsArray[i] = (byte)(lSGUFIElectronicProduct.COptions[i] - 1);
                                }
                            }
                            lCylinder.COptionsB = new CLIQAPICOptions(lByteCOptionsArray);
                        }
                        else
                        {
                            // Same skip as for side A, labelled with side B.
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[LanguageConstants.ElectronicProducts] + LanguageConstants.B, lElectronicProductID.ToString());

                            continue;
                        }
                    }

                    // Lastly, add the Groups have changed with wrong access flag
                    lCylinder.GroupSIDWrong = lSGUFICylinder.GroupSIDWrong;

                    // Set the system accesses index manually
                    lCylinder.AccessesIndex = lLastPosition;
                    // Quantity and lock type are copied unchanged from the record. LockType is
                    // stored in full here even though it also helped build ArticleNumber above.
                    lCylinder.CylQuantity = lSGUFICylinder.Qty;
                    lCylinder.LockType = lSGUFICylinder.LockType;

                    // Save log after all the transaction is completed. If any fails the log will be on error
                    ServiceLocator lServiceLocator = ServiceLocator.Current;

                    // Insert on the system
                    ICylindersTransceiver lTransceiver = lServiceLocator.GetService<ICylindersTransceiver>();
                    // The cylinder is persisted through the ICylindersTransceiver from the service
                    // locator. The counters, lookups, event and log are only updated after this
                    // call returns, so an exception here leaves them unchanged for this record.
                    lTransceiver.CreateCylinder(lCylinder);

                    // Update the imported cylinders
                    ++AdapterContext.ImportedCylinders;
                    // Advancing only after the create keeps Position and AccessesIndex equal, both
                    // being the cylinder's 1-based rank among the cylinders created in this run.
                    ++lLastPosition;

                    // Add the import to the lookups
                    AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.Add(lSGUFICylinder.XBlock, lCylinder);
                    // Both lookups are keyed by the source XBlock. One maps it to the created
                    // cylinder and the other to the new AccessesIndex, so a caller holding an old
                    // XBlock can reach the new cylinder and its new index.
                    AdapterContext.ImportedData.Lookups.CylinderAccessesIndexConversor.Add(lSGUFICylinder.XBlock, lCylinder.AccessesIndex);

                    // Generate event creation event
                    lServiceLocator.GetService<IEventActions>().GenerateCylinderImportCreationEvent(lCylinder, DateTime.Now, AdapterContext.MasterCKey);

                    // Log this transaction
                    ILogManager lLogManager = lServiceLocator.GetService<ILogManager>();
                    // Mechanical cylinders are logged with the MKS, their name and their marking.
                    // Electronic ones are logged with the CLIQ identity built from the company
                    // code, system number, FCode, and the groups and UIDs of both sides.
                    if (IsMechanicalCylinder(lCylinder))
                    {
                        lLogManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(lLogManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "ELS", LogBusinessEntityType.Cylinder, new LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, lCylinder.Name, lCylinder.Marking), LogBusinessAction.Import));
				    }
                    else
					{
                        lLogManager.LogBusiness(new LogBusinessSGUFIImportMessage(lLogManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "ELS", LogBusinessEntityType.Cylinder, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(lCylinder.CLIQFCode).ToLogBusiness(), lCylinder.CLIQGroupA, lCylinder.CLIQGroupB, lCylinder.CLIQUIDA, lCylinder.CLIQUIDB), LogBusinessAction.Import));
                    }

                    // Count this import on sucessfull elements
                    ++AdapterContext.Issues.ImportedCount;
                }
            
            }
            catch(Exception ex)
            {
                // The catch uses lForIndex to name the record being handled when the exception
                // escaped. Cylinders created before it remain, since nothing here undoes them, and
                // the exception is rethrown to the caller.
                LogManager.LogError(FileFormatsConstants.AdaptationError + " Cylinder " + AdapterContext.ImportedData.Cylinders[lForIndex].CylMark + " " + LanguageConstants.ID + ": " + AdapterContext.ImportedData.Cylinders[lForIndex].PID.ToString());
				throw ex;
            }
        }

        /// <summary>
        /// Update in CLIQ the SGUFI data loaded
        /// </summary>
        public void Update()
        {
            // Update merges the file into an existing system. Each record is matched to a stored
            // cylinder, and when none is found it is created with its ID, Position and
            // AccessesIndex taken from the persistent system services, not from in-memory
            // counters. Unlike Save, records are handled in list order, with no sort by XBlock.
            SGUFIAdapterConverters lConverters = new SGUFIAdapterConverters();
            ICylindersService lCylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            ICylinderGroupsService lCylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            ISystemCountersService lSystemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

            // Get the number of cylinders to be imported
            int lNumberCylinders = AdapterContext.ImportedData.Cylinders.Count;

            // Set progress view
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, lNumberCylinders, 0);

            // Store the last position value to generate an auto increment position
            int lLastPosition = 1;

            // Store where we are in the for so we can launch a correct action on exception
            int lForIndex = 0;

            // Insert all the cylinders
            try
            {
                for (lForIndex = 0; lForIndex < lNumberCylinders; ++lForIndex)
                {
                    // Update progress view
                    ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                    ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, lNumberCylinders, lForIndex + 1);

                    // Get data
                    SGUFISectionCylinders_1_20 lSGUFICylinder = AdapterContext.ImportedData.Cylinders[lForIndex];

                    // Three values drive each record: lIsNewCylinder, lWasPlanned and
                    // lPreviousCylStatus. All three are reset at the top of every iteration, so
                    // nothing carries over from the previous record.
                    bool lIsNewCylinder = false;
                    bool lWasPlanned = false;
                    CylinderStatus lPreviousCylStatus = CylinderStatus.None;

                    // Get existing cylinder, or create a new one
                    Cylinder lCylinder = lCylindersService.GetCylinderByExternalID(AdapterContext.IDSystem, lSGUFICylinder.PID.ToString());
                    // A record is matched first by IDExternal equal to the PID text, as written by
                    // Save or an earlier Update. Only if that fails, and both HWGRIDA and HWUIDA
                    // are non-zero, is it matched by its side A CLIQ group and UID.
                    if (lCylinder == null)
                    {
                        // Cannot locate cylinder by conventional means, try by location
                        if (lSGUFICylinder.HWGRIDA != 0)
                        {
                            if (lSGUFICylinder.HWUIDA != 0)
                            {
                                lCylinder = lCylindersService.GetCylinderByCLIQIdentity(AdapterContext.IDSystem, lSGUFICylinder.HWGRIDA, lSGUFICylinder.HWUIDA);
                            }
                        }
                    }
                    // A record matched by neither route becomes a new cylinder, and lWasPlanned
                    // stays false for it.
                    if(lCylinder == null)
                    {
                        lIsNewCylinder = true;
                        lCylinder = new Cylinder();
                    }
                    else
                    {
                        // An existing cylinder that is still Planned is treated like a new one for
                        // descriptive fields: they are overwritten from the file instead of only
                        // filling empty ones.
                        lWasPlanned = (lCylinder.Status == CylinderStatus.Planned);
                    }

                    // Static data
                    if (lIsNewCylinder)
                    {
                        // Identity fields are set only for new cylinders. An existing cylinder
                        // keeps its system, ID and IDExternal, even when it was matched by CLIQ
                        // identity and its IDExternal differs from this PID.
                        lCylinder.IDSystem = AdapterContext.IDSystem;
                    }
                    if (lIsNewCylinder)
                    {
                        // The ID comes from the system counter, which is saved at once, so the ID
                        // is used up even if the record is skipped further down.
                        lCylinder.ID = lSystemCountersService.GetNextIDCylinder(lCylinder.IDSystem);
                        lSystemCountersService.UpdateSystemCounters();
                    }
                    if (lIsNewCylinder)
                    {
                        lCylinder.IDExternal = lSGUFICylinder.PID.ToString();
                    }
                    
                    // Merge rule for text fields: new or planned cylinders take the file value,
                    // and other existing cylinders take it only when their current value is empty
                    // according to IsEmptyField. Example: an installed cylinder named "Door 1"
                    // keeps its name when the file says "Door 2", while one with an empty name
                    // gets "Door 2".
                    if(lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.Name = GetString(lSGUFICylinder.CylName, DataModelSizes.Cylinders.Name);
                    }
                    else
                    {
                        if(IsEmptyField(lCylinder.Name))
                        {
                            lCylinder.Name = GetString(lSGUFICylinder.CylName, DataModelSizes.Cylinders.Name);
                        }
                    }
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.SecondName = GetString(lSGUFICylinder.SecondName, DataModelSizes.Cylinders.SecondName);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.SecondName))
                        {
                            lCylinder.SecondName = GetString(lSGUFICylinder.SecondName, DataModelSizes.Cylinders.SecondName);
                        }
                    }
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.Marking = GetString(lSGUFICylinder.CylMark, DataModelSizes.Cylinders.Marking);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.Marking))
                        {
                            lCylinder.Marking = GetString(lSGUFICylinder.CylMark, DataModelSizes.Cylinders.Marking);
                        }
                    }
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.AltMarking = GetString(lSGUFICylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.AltMarking))
                        {
                            lCylinder.AltMarking = GetString(lSGUFICylinder.AltCylMark, DataModelSizes.Cylinders.AltMarking);
                        }
                    }
                    // The article number follows the same merge rule with Save's combination
                    // logic. An existing cylinder that is not planned gets one only if its current
                    // article number is empty, and then only when the file gives a type name or a
                    // lock type.
                    if (!lIsNewCylinder && !lWasPlanned)
                    {
                        //Article number
                        if (IsEmptyField(lCylinder.ArticleNumber))
                        {
                            if (!IsEmptyField(lSGUFICylinder.CylTypeName))
                            {
                                if (!IsEmptyField(lSGUFICylinder.LockType))
                                {
                                    lCylinder.ArticleNumber = GetString(lSGUFICylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + " " + GetString(lSGUFICylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                                }
                            }
                            if (!IsEmptyField(lSGUFICylinder.CylTypeName))
                            {
                                if (IsEmptyField(lSGUFICylinder.LockType))
                                {
                                    lCylinder.ArticleNumber = GetString(lSGUFICylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                                }
                            }
                            if (IsEmptyField(lSGUFICylinder.CylTypeName))
                            {
                                if (!IsEmptyField(lSGUFICylinder.LockType))
                                {
                                    lCylinder.ArticleNumber = GetString(lSGUFICylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                                }
                            }
                        }
                    }
                    else
                    {
                        // New or planned cylinders are overwritten when the file has a type name
                        // or a lock type. If both are empty, the current article number stays.
                        if (!IsEmptyField(lSGUFICylinder.CylTypeName))
                        {
                            if (!IsEmptyField(lSGUFICylinder.LockType))
                            {
                                lCylinder.ArticleNumber = GetString(lSGUFICylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber) + " " + GetString(lSGUFICylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                            }
                        }
                        if (!IsEmptyField(lSGUFICylinder.CylTypeName))
                        {
                            if (IsEmptyField(lSGUFICylinder.LockType))
                            {
                                lCylinder.ArticleNumber = GetString(lSGUFICylinder.CylTypeName, DataModelSizes.Cylinders.ArticleNumber);
                            }
                        }
                        if (IsEmptyField(lSGUFICylinder.CylTypeName))
                        {
                            if (!IsEmptyField(lSGUFICylinder.LockType))
                            {
                                lCylinder.ArticleNumber = GetString(lSGUFICylinder.LockType, DataModelSizes.Cylinders.ArticleNumber);
                            }
                        }
                    }
                    // The status before this import is captured here. For existing cylinders it is
                    // compared after the merge to decide whether a status change event is
                    // generated.
                    lPreviousCylStatus = lCylinder.Status;
                    // Status rules: a new cylinder uses the same precedence as Save, and a planned
                    // cylinder becomes InStock once the file no longer flags it FuturePlanned. Any
                    // other existing cylinder keeps its status, so DeletedStatus in the file does
                    // not mark it Broken.
                    if (lIsNewCylinder)
                    {
                        lCylinder.Status = CylinderStatus.InStock;
                        if (lSGUFICylinder.FuturePlanned)
                        {
                            lCylinder.Status = CylinderStatus.Planned;
                        }
                        if (lSGUFICylinder.DeletedStatus == 1)
                        {
                            lCylinder.Status = CylinderStatus.Broken;
                        }
                    }
                    else if (lWasPlanned)
                    {
                        // A planned cylinder still flagged FuturePlanned stays Planned, and
                        // DeletedStatus is not looked at for it.
                        if (!lSGUFICylinder.FuturePlanned)
                        {
                            lCylinder.Status = CylinderStatus.InStock;
                        }
                    }
                    // Type is overwritten for new or planned cylinders; otherwise it is filled
                    // only when it is None. It must be settled before the mechanical check that
                    // follows.
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.Type = FromSGUFICylinderTypeToCKeyCylinderType(lSGUFICylinder.CLIQType);
                    }
                    else
                    {
                        if (lCylinder.Type == CylinderType.None)
                        {
                            lCylinder.Type = FromSGUFICylinderTypeToCKeyCylinderType(lSGUFICylinder.CLIQType);
                        }
                    }
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.Color = GetString(lSGUFICylinder.Colour, DataModelSizes.Cylinders.Color);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.Color))
                        {
                            lCylinder.Color = GetString(lSGUFICylinder.Colour, DataModelSizes.Cylinders.Color);
                        }
                    }
                    // Lengths use the same IsEmptyField test as the text fields, so an existing
                    // length is kept unless it is empty.
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.LengthA = ConvertMillimeterToMillimeterA(lSGUFICylinder);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.LengthA))
                        {
                            lCylinder.LengthA = ConvertMillimeterToMillimeterA(lSGUFICylinder);
                        }
                    }
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        lCylinder.LengthB = ConvertMillimeterToMillimeterB(lSGUFICylinder);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.LengthB))
                        {
                            lCylinder.LengthB = ConvertMillimeterToMillimeterB(lSGUFICylinder);
                        }
                    }

                    if (lIsNewCylinder)
                    {
                        lCylinder.IDCylinderGroup = 0;
                        if (lCylinder.IDCylinderGroup != 0)
                        {
                            int lNewIDCylinderGroup;
                            if (!AdapterContext.ImportedData.Lookups.IDs.IDCylinderGroups.TryGetValue(lCylinder.IDCylinderGroup, out lNewIDCylinderGroup))
                            {
                                LogManager.LogException(new CylindersImportingInvalidDataException(lCylinder.IDCylinderGroup.ToString(), "Cylinders.IDCylinderGroup", lCylinder.IDCylinderGroup.ToString()));
                                throw new CylindersImportingInvalidDataException(lCylinder.IDCylinderGroup.ToString(), "Cylinders.IDCylinderGroup", lCylinder.IDCylinderGroup.ToString());
                            }
                            lCylinder.IDCylinderGroup = lNewIDCylinderGroup;
                        }
                    }
                    if (lIsNewCylinder)
                    {
                        // A new cylinder's Position is the number of cylinders plus the number of
                        // cylinder groups in the system, plus one. Example: 12 cylinders and 3
                        // groups give position 16. Existing cylinders keep their position.
                        lCylinder.Position = lCylindersService.CountCylinders(lCylinder.IDSystem) + lCylinderGroupsService.CountCylinderGroups(lCylinder.IDSystem) + 1;
                    }
                    if (lIsNewCylinder || lWasPlanned)
                    {
                        // Notes follow the same merge rule, using the GetString overload without a
                        // size.
                        lCylinder.Notes = GetString(lSGUFICylinder.AdditionalInfo);
                    }
                    else
                    {
                        if (IsEmptyField(lCylinder.Notes))
                        {
                            lCylinder.Notes = GetString(lSGUFICylinder.AdditionalInfo);
                        }
                    }
                    if (lIsNewCylinder)
                    {
                        lCylinder.CreationMode = CylinderCreationMode.Imported;
                    }
                    // ASICVersion is overwritten for every record, new or existing, from the ASIC2
                    // flag.
                    lCylinder.ASICVersion = 1;
                    if(lSGUFICylinder.ASIC2)
                    {
                        lCylinder.ASICVersion = 2;
                    }

                    // These values only apply if the cylinders is not a mechanical cylinder
                    if (!IsMechanicalCylinder(lCylinder))
                    {
                        // In CLIQ the DeviceType is not used, set the FCode instead
                        lCylinder.CLIQFCode = ConvertDeviceTypeToFCode(lSGUFICylinder.DeviceType);
                        // As in Save, an electronic cylinder whose device type does not map to
                        // NormalLock is skipped. UpdateCylinder is then never reached for this
                        // record, although a new cylinder has already used up an ID from the
                        // system counter.
                        if (lCylinder.CLIQFCode != CLIQAPIFCode.NormalLock)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.FC], lCylinder.CLIQFCode.ToString());

                            continue;
                        }
                    }
                    else if (lWasPlanned)
                    {
                        // A planned cylinder that is now mechanical has its FCode cleared to None.
                        // A mechanical cylinder that was not planned keeps its stored FCode.
                        lCylinder.CLIQFCode = CLIQAPIFCode.None;
                    }

                    // Programming modes are always overwritten from the file and, as in Save, must
                    // be Unknown or Functional.
                    lCylinder.ProgrammedModeA = GetProgrammingMode(lSGUFICylinder.ProgrammedModeA);
                    if (lCylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Unknown)
                    {
                        if (lCylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Mode] + LanguageConstants.A, lCylinder.ProgrammedModeA.ToString());

                            continue;
                        }
                    }
                    lCylinder.ProgrammedModeB = GetProgrammingMode(lSGUFICylinder.ProgrammedModeB);
                    if (lCylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Unknown)
                    {
                        if (lCylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional)
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Mode] + LanguageConstants.B, lCylinder.ProgrammedModeB.ToString());

                            continue;
                        }
                    }
                    
                    // An electronic cylinder with both modes Unknown becomes Planned even if it
                    // was InStock before, which can also trigger a status change event later.
                    if (!IsMechanicalCylinder(lCylinder))
                    {
                        if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Unknown)
                        {
                            if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Unknown)
                            {
                                lCylinder.Status = CylinderStatus.Planned;
                            }
                        }
                    }

                    // UpdateAccessesOnImport is true only for an existing cylinder that was
                    // Planned before this import and is no longer Planned after the status and
                    // mode rules above. Every other case clears the flag.
                    if (!lIsNewCylinder && lWasPlanned && lCylinder.Status != CylinderStatus.Planned)
                    {
                        lCylinder.UpdateAccessesOnImport = true;
                    }
                    else
                    {
                        lCylinder.UpdateAccessesOnImport = false;
                    }

                    // These values only apply if the cylinder is in the Functional mode, because Mechanical and Bypass usually comes empty,
                    // making it fail if being applied to Mechanical
                    if(lIsNewCylinder || lCylinder.CLIQGroupA == 0)
                    {
                        // CLIQ identity values are written only when the cylinder is new or the
                        // stored value is zero. An existing non-zero group is kept and not checked
                        // against the file. Example: a stored group A of 5 stays 5 even when
                        // HWGRIDA is 7.
                        lCylinder.CLIQGroupA = lSGUFICylinder.HWGRIDA;
                        if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        {
                            if (lCylinder.CLIQGroupA <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Group] + LanguageConstants.A, lCylinder.CLIQGroupA.ToString());

                                continue;
                            }
                        }
                    }

                    if(lIsNewCylinder || lCylinder.CLIQGroupB == 0)
                    {
                        // Side B's group follows the same fill-if-zero rule and must be positive
                        // when side B is Functional.
                        lCylinder.CLIQGroupB = lSGUFICylinder.HWGRIDB;
                        if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        {
                            if (lCylinder.CLIQGroupB <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.Group] + LanguageConstants.B, lCylinder.CLIQGroupB.ToString());

                                continue;
                            }
                        }
                    }

                    if (lIsNewCylinder || lCylinder.CLIQUIDA == 0)
                    {
                        // UIDs follow the same fill-if-zero rule and, when written, must be
                        // positive on a Functional side.
                        lCylinder.CLIQUIDA = lSGUFICylinder.HWUIDA;
                        if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        {
                            if (lCylinder.CLIQUIDA <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.UID] + LanguageConstants.A, lCylinder.CLIQUIDA.ToString());

                                continue;
                            }
                        }
                    }

                    if (lIsNewCylinder || lCylinder.CLIQUIDB == 0)
                    {
                        lCylinder.CLIQUIDB = lSGUFICylinder.HWUIDB;
                        if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        {
                            if (lCylinder.CLIQUIDB <= 0)
                            {
                                SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageConstants.UID] + LanguageConstants.B, lCylinder.CLIQUIDB.ToString());

                                continue;
                            }
                        }
                    }

                    // Firmware IDs resolve as in Save: the hardware PID is preferred, with a
                    // fallback only for 0 or 999999999 on a Functional side.
                    int lFirmwareAID = lSGUFICylinder.PIDFirmwareAHW;
                    if (lFirmwareAID == 0 || lFirmwareAID == 999999999)
                    {
                        if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                        {
                            lFirmwareAID = lSGUFICylinder.PIDFirmwareA;
                        }
                    }
                    if (lFirmwareAID > 0)
                    {
                        // Get the firmware version
                        SGUFISectionFirmwares_1_15 lFirmware;
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(lFirmwareAID, out lFirmware))
                        {
                            lCylinder.FirmwareVersionA = new FirmwareVersion(lFirmware.MajorVersion, lFirmware.MinorVersion, lFirmware.VersionStamp);
                        }
                        else
                        {
                            // Unlike Save, a missing firmware throws here. The outer catch logs
                            // the record and rethrows, which ends the whole Update with earlier
                            // records already written.
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Firmwares.PID", lSGUFICylinder.PID.ToString(), "Cylinders.PIDFirmwareA", lFirmwareAID.ToString()));
                            throw new FirmwaresMissingFirmwareException("Firmwares.PID", lSGUFICylinder.PID.ToString(), "Cylinders.PIDFirmwareA", lFirmwareAID.ToString());
                        }
                    }
                    else
                    {
                        lCylinder.FirmwareVersionA = new FirmwareVersion();
                    }

                    int lFirmwareBID = lSGUFICylinder.PIDFirmwareBHW;
                    if (lFirmwareBID == 0 || lFirmwareBID == 999999999)
                    {
                        if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                        {
                            lFirmwareBID = lSGUFICylinder.PIDFirmwareB;
                        }
                    }
                    if (lFirmwareBID > 0)
                    {
                        // Get the firmware version
                        SGUFISectionFirmwares_1_15 lFirmware;
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(lFirmwareBID, out lFirmware))
                        {
                            lCylinder.FirmwareVersionB = new FirmwareVersion(lFirmware.MajorVersion, lFirmware.MinorVersion, lFirmware.VersionStamp);
                        }
                        else
                        {
                            LogManager.LogException(new FirmwaresMissingFirmwareException("Firmwares.PID", lSGUFICylinder.PID.ToString(), "Cylinders.PIDFirmwareB", lFirmwareBID.ToString()));
                            // Side B fails the same way, and the exception names the PIDFirmwareB
                            // field.
                            throw new FirmwaresMissingFirmwareException("Firmwares.PID", lSGUFICylinder.PID.ToString(), "Cylinders.PIDFirmwareB", lFirmwareBID.ToString());
                        }
                    }
                    else
                    {
                        lCylinder.FirmwareVersionB = new FirmwareVersion();
                    }

                    // Electronic product IDs resolve exactly as in Save, with the same three
                    // values falling back to the non-hardware PID on a Functional side.
                    int lElectronicProductID = lSGUFICylinder.PIDElecProductAHW;
                    switch (lElectronicProductID)
                    {
                        case 0:
                        case 999999999:
                        case 999999998:
                            if (lCylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional)
                            {
                                lElectronicProductID = lSGUFICylinder.PIDElecProductA;
                            }
                            break;
                    }

                    // Update does not reset the options. When no product applies, an existing
                    // cylinder keeps its stored options and a new one keeps whatever a fresh
                    // Cylinder holds.
                    if (lElectronicProductID > 0 && lElectronicProductID != 999999999 && lElectronicProductID != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 lSGUFIElectronicProduct;
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(lElectronicProductID, out lSGUFIElectronicProduct))
                        {
                            // List sizes are refreshed from the product whenever it is found. The
                            // options are rebuilt only for a new cylinder or one whose LOAK size
                            // is still zero, so the stored options of any other cylinder are not
                            // replaced.
                            if (lIsNewCylinder || lCylinder.ListSizesA.LOAKMaxSize == 0)
                            {
                                // Get the list sizes
                                lCylinder.ListSizesA.LOAKMaxSize = lSGUFIElectronicProduct.LSLoak;
                                lCylinder.ListSizesA.LOUKMaxSize = lSGUFIElectronicProduct.LSLouk;
                                lCylinder.ListSizesA.NATMaxSize = lSGUFIElectronicProduct.LSNat;
                                lCylinder.ListSizesA.FATMaxSize = lSGUFIElectronicProduct.LSFat;
                                lCylinder.ListSizesA.SysLogMaxSize = lSGUFIElectronicProduct.LSSysLog;

                                // And the c options
                                byte[] lByteCOptionsArray = new byte[8];
                                for (int i = 0; i < lSGUFIElectronicProduct.COptions.Length; ++i)
                                {
                                    if (lSGUFIElectronicProduct.COptions[i] != 0) // Empty values
                                    {
                                        // Same encoding as Save: non-zero source options are
                                        // stored minus one, and zero stays zero.
                                        lByteCOptionsArray[i] = (byte)(lSGUFIElectronicProduct.COptions[i] - 1);
                                    }
                                }
                                lCylinder.COptionsA = new CLIQAPICOptions(lByteCOptionsArray);
                            }
                            else
                            {
                                lCylinder.ListSizesA.LOAKMaxSize = lSGUFIElectronicProduct.LSLoak;
                                lCylinder.ListSizesA.LOUKMaxSize = lSGUFIElectronicProduct.LSLouk;
                                lCylinder.ListSizesA.NATMaxSize = lSGUFIElectronicProduct.LSNat;
                                lCylinder.ListSizesA.FATMaxSize = lSGUFIElectronicProduct.LSFat;
                                lCylinder.ListSizesA.SysLogMaxSize = lSGUFIElectronicProduct.LSSysLog;
                            }
                        }
                        else
                        {
                            // A product ID that cannot be found skips the record under
                            // CannotFindElectronicProduct. The values reported are the time label
                            // with the side letter and the cylinder's current list sizes.
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[LanguageConstants.Time] + LanguageConstants.A, lCylinder.ListSizesA.ToString());

                            continue;
                        }
                    }

                    lElectronicProductID = lSGUFICylinder.PIDElecProductBHW;
                    switch (lElectronicProductID)
                    {
                        case 0:
                        case 999999999:
                        case 999999998:
                            if (lCylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional)
                            {
                                lElectronicProductID = lSGUFICylinder.PIDElecProductB;
                            }
                            break;
                    }

                    if (lElectronicProductID > 0 && lElectronicProductID != 999999999 && lElectronicProductID != 999999998)
                    {
                        SGUFISectionElectronicProducts_1_20 lSGUFIElectronicProduct;
                        if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(lElectronicProductID, out lSGUFIElectronicProduct))
                        {
                            // Side B uses the same test on its own LOAK size, so sides A and B
                            // decide independently whether their options are rebuilt.
                            if (lIsNewCylinder || lCylinder.ListSizesB.LOAKMaxSize == 0)
                            {
                                // Get the list sizes
                                lCylinder.ListSizesB.LOAKMaxSize = lSGUFIElectronicProduct.LSLoak;
                                lCylinder.ListSizesB.LOUKMaxSize = lSGUFIElectronicProduct.LSLouk;
                                lCylinder.ListSizesB.NATMaxSize = lSGUFIElectronicProduct.LSNat;
                                lCylinder.ListSizesB.FATMaxSize = lSGUFIElectronicProduct.LSFat;
                                lCylinder.ListSizesB.SysLogMaxSize = lSGUFIElectronicProduct.LSSysLog;

                                // And the c options
                                byte[] lByteCOptionsArray = new byte[8];
                                for (int i = 0; i < lSGUFIElectronicProduct.COptions.Length; ++i)
                                {
                                    if (lSGUFIElectronicProduct.COptions[i] != 0) // Empty values
                                    {
                                        lByteCOptionsArray[i] = (byte)(lSGUFIElectronicProduct.COptions[i] - 1);
                                    }
                                }
                                lCylinder.COptionsB = new CLIQAPICOptions(lByteCOptionsArray);
                            }
                            else
                            {
                                lCylinder.ListSizesB.LOAKMaxSize = lSGUFIElectronicProduct.LSLoak;
                                lCylinder.ListSizesB.LOUKMaxSize = lSGUFIElectronicProduct.LSLouk;
                                lCylinder.ListSizesB.NATMaxSize = lSGUFIElectronicProduct.LSNat;
                                lCylinder.ListSizesB.FATMaxSize = lSGUFIElectronicProduct.LSFat;
                                lCylinder.ListSizesB.SysLogMaxSize = lSGUFIElectronicProduct.LSSysLog;
                            }
                        }
                        else
                        {
                            SkipElement(FileFormatsImportIssueElementType.Cylinder, lCylinder.Marking, lCylinder.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[LanguageConstants.Time] + LanguageConstants.B, lCylinder.ListSizesB.ToString());

                            continue;
                        }
                    }

                    // Lastly, add the Groups have changed with wrong access flag
                    lCylinder.GroupSIDWrong = lSGUFICylinder.GroupSIDWrong;

                    // Set the system accesses index manually
                    if (lIsNewCylinder)
                    {
                        // Only new cylinders get an AccessesIndex, taken from the system counter
                        // and saved at once. Existing cylinders keep theirs, and that stored value
                        // is what the lookups record.
                        lCylinder.AccessesIndex = lSystemCountersService.GetNextCylinderAccessesIndex(lCylinder.IDSystem);
                        lSystemCountersService.UpdateSystemCounters();
                    }
                    lCylinder.CylQuantity = lSGUFICylinder.Qty;
                    lCylinder.LockType = lSGUFICylinder.LockType;

                    // Save log after all the transaction is completed. If any fails the log will be on error
                    IEventActions lEventActions = ServiceLocator.Current.GetService<IEventActions>();

                    // Insert on the system or update it
                    if (lIsNewCylinder)
                    {
                        // New cylinders are created and also added to CylindersAdded, which
                        // therefore lists only the cylinders this run created, not the updated
                        // ones.
                        lCylindersService.CreateCylinder(lCylinder);
                        AdapterContext.ImportedData.Lookups.CylindersAdded.Add(lCylinder);

                        // Update the imported cylinders
                        ++AdapterContext.ImportedCylinders;
                        ++lLastPosition;
                    }
                    else
                    {
                        // Existing cylinders, including those matched by CLIQ identity, are
                        // written back with UpdateCylinder.
                        lCylindersService.UpdateCylinder(lCylinder);
                    }
                    

                    // Add the import to the lookups
                    AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.Add(lSGUFICylinder.XBlock, lCylinder);
                    // The lookups receive every record that got this far, new or updated, keyed by
                    // its XBlock.
                    AdapterContext.ImportedData.Lookups.CylinderAccessesIndexConversor.Add(lSGUFICylinder.XBlock, lCylinder.AccessesIndex);
                    // Generate event creation event and status event
                    if(lIsNewCylinder)
                    {
                        lEventActions.GenerateCylinderImportCreationEvent(lCylinder, DateTime.Now, AdapterContext.MasterCKey);
                        // Here ImportedCount counts only newly created cylinders; updated ones are
                        // not counted.
                        ++AdapterContext.Issues.ImportedCount;
                    }
                    else
                    {
                        // For an existing cylinder, the import creation event is deleted and a new
                        // one is generated with the current time and the master key from the
                        // context.
                        lEventActions.DeleteCylinderImportCreationEvent(lCylinder);
                        lEventActions.GenerateCylinderImportCreationEvent(lCylinder, DateTime.Now, AdapterContext.MasterCKey);
                        // A status change event is sent only when the status differs from the
                        // value captured before the merge, for example Planned to InStock.
                        if(lPreviousCylStatus != lCylinder.Status)
                        {
                            lEventActions.GenerateCylinderStatusChangeEvent(lCylinder, DateTime.Now, AdapterContext.MasterCKey, "");
                        }
                    }

                    // Log this transaction
                    ILogManager lLogManager = ServiceLocator.Current.GetService<ILogManager>();
                    // New cylinders are logged as ImportExtension and updated ones as
                    // UpdateExtension, using the same mechanical or CLIQ message forms as Save.
                    LogBusinessAction lLogAction = LogBusinessAction.UpdateExtension;
                    if (lIsNewCylinder)
                    {
                        lLogAction = LogBusinessAction.ImportExtension;
                    }
                    if (IsMechanicalCylinder(lCylinder))
                    {
                        lLogManager.LogBusiness(new LogBusinessSGUFIImportMechanicalElementMessage(lLogManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "ELS", LogBusinessEntityType.Cylinder, new LogBusinessMechanicalEntityIDInformation(AdapterContext.MKS, lCylinder.Name, lCylinder.Marking), lLogAction));
                    }
                    else
                    {
                        lLogManager.LogBusiness(new LogBusinessSGUFIImportMessage(lLogManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "ELS", LogBusinessEntityType.Cylinder, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(lCylinder.CLIQFCode).ToLogBusiness(), lCylinder.CLIQGroupA, lCylinder.CLIQGroupB, lCylinder.CLIQUIDA, lCylinder.CLIQUIDB), lLogAction));
                    }
                }
            }
            catch (Exception ex)
            {
                // As in Save, the failing record is named by its marking and PID before the
                // exception is rethrown.
                LogManager.LogError(FileFormatsConstants.AdaptationError + " Cylinder " + AdapterContext.ImportedData.Cylinders[lForIndex].CylMark + " " + LanguageConstants.ID + ": " + AdapterContext.ImportedData.Cylinders[lForIndex].PID.ToString());
                throw ex;
            }
        }
        //#endregion

        //#region PRIVATE METHODS
        /// <summary>
        /// Converts the SGUFI cylinder type into the cylinder type
        /// </summary>
        /// <param name="pSGUFICylinderType"></param>
        /// <returns></returns>
        private CylinderType FromSGUFICylinderTypeToCKeyCylinderType(short pSGUFICylinderType)
        {
            // Codes 2 to 9 map to the eight named types, in the order shown. Every other code,
            // including 0, 1 and negative values, gives None. Example: 7 gives EM.
            switch (pSGUFICylinderType)
            {
                case 2:
                    return CylinderType.M_;
                case 3:
                    return CylinderType._M;
                case 4:
                    return CylinderType.MM;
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
            }

            return CylinderType.None;
        }

        /// <summary>
        /// Checks if the type of the cylinder is mechanical
        /// </summary>
        /// <param name="pCylinder"></param>
        /// <returns></returns>
        private bool IsMechanicalCylinder(Cylinder pCylinder)
        {
            // A cylinder counts as electronic only for E_, _E, EE, EM and ME; M_, _M, MM, None and
            // any other value count as mechanical. A record whose CLIQType is unmapped therefore
            // skips the FCode check and the Planned override in both import methods.
            switch(pCylinder.Type)
            {
                case CylinderType.E_:
                case CylinderType._E:
                case CylinderType.EE:
                case CylinderType.EM:
                case CylinderType.ME:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the length measure in milimeters into millimeter a
        /// </summary>
        /// <param name="pSGUFICylinder"></param>
        /// <returns></returns>
        private string ConvertMillimeterToMillimeterA(SGUFISectionCylinders_1_20 pSGUFICylinder)
        {
            // Null and whitespace-only lengths both return FileFormatsConstants.Empty. Anything
            // else is returned as given, without trimming, so " 30 " stays " 30 ".
            if(pSGUFICylinder.LengthA == null)
            {
                return FileFormatsConstants.Empty;
            }

            if(string.IsNullOrEmpty(pSGUFICylinder.LengthA.Trim()))
            {
                return FileFormatsConstants.Empty;
            }

            return pSGUFICylinder.LengthA;
        }

        /// <summary>
        /// Converts the length measure in milimeters into millimeter b
        /// </summary>
        /// <param name="pSGUFICylinder"></param>
        /// <returns></returns>
        private string ConvertMillimeterToMillimeterB(SGUFISectionCylinders_1_20 pSGUFICylinder)
        {
            // Side B follows the same rules: null or blank gives FileFormatsConstants.Empty, and
            // other text is returned untrimmed.
            if (pSGUFICylinder.LengthB == null)
            {
                return FileFormatsConstants.Empty;
            }

            if (string.IsNullOrEmpty(pSGUFICylinder.LengthB.Trim()))
            {
                return FileFormatsConstants.Empty;
            }

            return pSGUFICylinder.LengthB;
        }

        /// <summary>
        /// Converts between the sgufi device type and the FCode
        /// </summary>
        /// <param name="pSGUFIDeviceType"></param>
        /// <returns></returns>
        private CLIQAPIFCode ConvertDeviceTypeToFCode(short pSGUFIDeviceType)
        {
            // Only device type 1 is recognised, as NormalLock. Every other value gives Unknown,
            // which both import methods treat as a reason to skip an electronic cylinder.
            switch(pSGUFIDeviceType)
            {
                case 1:
                    return CLIQAPIFCode.NormalLock;
            }

            return CLIQAPIFCode.Unknown;
        }
        //#endregion
    }
}
