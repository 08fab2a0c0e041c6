using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CustomExceptions.CKeys;
using ElvoTor.Parameters.CKey;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Parameters.General;
using ElvoTor.FileFormats.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ;
using System;
using ElvoTor.Managers.Logs.Interfaces;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// Class used to convert C-Keys between SGUFI file formats and A2Manager.
    /// </summary>
    public class SGUFIA2BCKeysAdapter : SGUFIA2BAdapterBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor used when importing C-keys.
        /// </summary>
        /// <param name="context">Adapter context.</param>
        public SGUFIA2BCKeysAdapter(SGUFIAdapterContext context)
            : base(context)
        {
            // Base.
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Saves the loaded data to the database.
        /// </summary>
        public void Save()
        {
            // Needed adapter converters.
            var converters = new SGUFIAdapterConverters();

            // Gets the number of items to migrate so the progress bar can be properly updated as the migration moves forward.
            int numC = AdapterContext.ImportedData.CKeys.Count;

            // Main progress bar initial settings.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numC, 0);

            // Check that a master and a replacement exists in the imported file
            var existsMaster = false;
            // First pass: the whole file must contain at least one Master and one Replacement key
            // before anything is stored.
            var existsReplacement = false;
            for (int i = 0; i < numC; i++)
            {
                var sguCKey = AdapterContext.ImportedData.CKeys[i];

                // Computes CKey type.
                var ckeyType = converters.NumToCKeyTypeA2Manager(sguCKey.CKeyType);

                // Checks that a master is included in the file
                if (ckeyType == CKeyType.Master)
                {
                    existsMaster = true;
                    // A key has only one type, so once it matches Master there is no need to test
                    // it for Replacement.
                    continue;
                }

                // Checks that a replacement is included in the file
                if (ckeyType == CKeyType.Replacement)
                {
                    existsReplacement = true;
                    continue;
                }
            }

            // If a master or a replacement has not been included throws an exception
            if (!existsMaster || !existsReplacement)
            {
                // The exception is logged and then thrown as a separate instance, so the log entry
                // and the thrown object are not the same object.
                LogManager.LogException(new MasterOrReplacemenetNotIncludedInSystemFileException(existsMaster, existsReplacement));
                throw new MasterOrReplacemenetNotIncludedInSystemFileException(existsMaster, existsReplacement);
            }

            // Goes over the data to migrate moving the progress bar as the migration goes.
            for (int i = 0; i < numC; i++)
            {
                // Cancels the migration if required.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);

                // Update progress.
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, numC, i + 1);

                // Gets the current C-Key item to migrate.
                var sguCKey = AdapterContext.ImportedData.CKeys[i];

                // Initialize the data model to be created.
                var CKey = new CKey
                {
                    IDSystem = AdapterContext.IDSystem,
                    ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDCKey + 1
                };
                // The counter advances before the key is validated, so a skipped key still uses up
                // an ID; for example, with MaxIDCKey at 10 the next key gets 11 even if the one
                // before it was skipped.
                AdapterContext.ImportedData.Lookups.IDs.MaxIDCKey++;
                // The file's own key ID is kept as the external reference, while ID is newly
                // assigned here.
                CKey.IDExternal = sguCKey.IDCKey.ToString();

                // Checks that the ID to be used is not lower or equal to 0.
                if (CKey.ID <= 0)
                {
                    // An ID of zero or less can only come from the MaxIDCKey counter starting at
                    // or below zero, or from integer overflow; it stops the whole import instead
                    // of skipping the key.
                    LogManager.LogException(new CKeysImportingInvalidDataException(CKey.ID.ToString(), LanguageManager[LanguageTexts.CKeys10], CKey.ID.ToString()));
                    throw new CKeysImportingInvalidDataException(CKey.ID.ToString(), LanguageManager[LanguageTexts.CKeys10], CKey.ID.ToString());
                }
                    // Fills the data module using specific converters.
                    CKey.Name = GetString(sguCKey.CKeyName, DataModelSizes.CKeys.Name);
                    CKey.Marking = GetString(sguCKey.CKeyMark, DataModelSizes.CKeys.Marking);
                    CKey.Type = converters.NumToCKeyTypeA2Manager(sguCKey.CKeyType);

                // Check if it is Supercylinder type
                if (CKey.Type == CKeyType.None)
                {
                    // SuperCylinder keys are never imported; each one is recorded as skipped.
                    SkipElement(FileFormatsImportIssueElementType.CKey, CKey.Marking,
                        CKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageTexts.General50], LanguageManager[LanguageTexts.CKeys19]);
                    continue;
                }

                // Sets the user ID.
                CKey.IDUser = CKey.Type == CKeyType.Master ? 1 : 0;

                    // Status.
                CKey.Status = CKeyStatus.InStock;
                    // Order matters: later checks win. A Master always ends HandedOut, and an
                    // OldMaster or a blocked key always ends Lost, even if the key is marked as
                    // planned.
                    if (sguCKey.FuturePlanned) CKey.Status = CKeyStatus.Planned;
                    if (CKey.Type == CKeyType.Master) CKey.Status = CKeyStatus.HandedOut;
                    if (CKey.Type == CKeyType.OldMaster) CKey.Status = CKeyStatus.Lost;
                    if (IsDataCKeyBlocked(sguCKey)) CKey.Status = CKeyStatus.Lost;

                    // Programming mode.
                    CKey.ProgrammedMode = GetProgrammingMode(sguCKey.ProgrammedMode);

                // Checks that the CKey has a valid programming mode and, if not, logs the issue and skips it.
                if (CKey.ProgrammedMode != CLIQAPIProgrammingMode.Unknown &&
                    CKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                {
                    // Only the Unknown and Functional programming modes are accepted; any other mode
                    // skips the key.
                    SkipElement(FileFormatsImportIssueElementType.CKey, CKey.Marking,
                       CKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageTexts.CKeys39], CKey.ProgrammedMode.ToString());
                    continue;
                }

                // CLIQ-related data
                CKey.CLIQGroup = sguCKey.RefGroup;
                switch (CKey.Type)
                {
                    case CKeyType.Master:
                    case CKeyType.OldMaster:
                        // A Master or OldMaster outside the master group aborts the whole import,
                        // while other key types are only recorded as issues.
                        if (CKey.CLIQGroup != CLIQ.CLIQObjects.MasterCKeyGroup.Value)
                        {
                            LogManager.LogException(new CKeysImportingInvalidDataException(CKey.ID.ToString(), LanguageManager[LanguageTexts.CKeys40], CKey.CLIQGroup.ToString()));
                            throw new CKeysImportingInvalidDataException(CKey.ID.ToString(), LanguageManager[LanguageTexts.CKeys40], CKey.CLIQGroup.ToString());
                        }
                        break;
                    case CKeyType.SubMaster:
                        // For SubMaster a group of 0 or the master group is accepted. Any other
                        // group is recorded as skipped, but there is no continue here, so the key
                        // is still created.
                        if (CKey.CLIQGroup != 0 && CKey.CLIQGroup != CLIQ.CLIQObjects.MasterCKeyGroup.Value) SkipElement(FileFormatsImportIssueElementType.CKey, CKey.Marking,
                            CKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageTexts.CKeys40], CKey.CLIQGroup.ToString());
                        break;
                    default:
                        // Negative groups are recorded as issues, but the key is still imported,
                        // because the switch falls through to the rest of the loop.
                        if (CKey.CLIQGroup < 0) SkipElement(FileFormatsImportIssueElementType.CKey, CKey.Marking,
                            CKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageTexts.CKeys40], CKey.CLIQGroup.ToString());
                        break;
                }
                
                CKey.CLIQUID = sguCKey.RefUID;
                switch (CKey.Type)
                {
                    case CKeyType.Master:
                    case CKeyType.OldMaster:
                        // A Master or OldMaster needs a positive user ID or the import stops; for
                        // other types a bad UID is only recorded and the key is still saved.
                        if (CKey.CLIQUID <= 0)
                        {
                            LogManager.LogException(new CKeysImportingInvalidDataException(CKey.ID.ToString(), LanguageManager[LanguageTexts.CKeys41], CKey.CLIQUID.ToString()));
                            throw new CKeysImportingInvalidDataException(CKey.ID.ToString(), LanguageManager[LanguageTexts.CKeys41], CKey.CLIQUID.ToString());
                        }
                        break;
                    default:
                        if (CKey.CLIQUID <= 0) SkipElement(FileFormatsImportIssueElementType.CKey, CKey.Marking,
                             CKey.ID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[LanguageTexts.CKeys41], CKey.CLIQUID.ToString());
                        break;
                }
                if (CKey.Status == CKeyStatus.Planned)
                {
                    // A planned key that is already functionally programmed, with a group and UID
                    // set, is treated as in stock; a Master is left out here, though its status
                    // was set to HandedOut earlier anyway.
                    if (CKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional && CKey.CLIQGroup != 0 && CKey.CLIQUID != 0 && CKey.Type != CKeyType.Master)
                        CKey.Status = CKeyStatus.InStock;
                }

                CKey.Notes = GetString(sguCKey.AddInfo);
                // The Master is linked to hand-out 1, which matches the user ID 1 given to it
                // above.
                if (CKey.Type == CKeyType.Master) CKey.IDHandOut = 1;
                CKey.GroupSIDWrong = sguCKey.GroupSIDWrong;
                // ASIC version defaults to 1 and becomes 2 only when the ASIC2 flag is set.
                CKey.ASICVersion = 1;
                if (sguCKey.ASIC2)
                    CKey.ASICVersion = 2;

                // Gets the electronic product hardware.
                var pidE = 0;
                // Start with an empty firmware version so keys with no known hardware still get a
                // value.
                CKey.FirmwareVersion = new FirmwareVersion();
                var eHW = sguCKey.PIDElecProductHW;
                // The hardware product ID falls back to the product ID when it is 0 or 999999999;
                // both values are treated as unset.
                if (eHW == 0 || eHW == 999999999)
                    eHW = sguCKey.PIDElecProduct;
                // A key with no positive product ID is imported without memory sizes or firmware
                // instead of being skipped.
                if (eHW > 0)
                {
                    // Checks that the electronic products hardware key belongs to a valid item inside the dictionary.
                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(eHW, out var productHW))
                    {
                        CKey.TotalMemorySize = productHW.TotalMemorySize;
                        CKey.ListSizes.LOTMaxSize = productHW.LSLoak;
                        CKey.ListSizes.LOALMaxSize = productHW.LSLouk;
                        CKey.ListSizes.NATMaxSize = productHW.LSNat;
                        CKey.ListSizes.FATMaxSize = productHW.LSFat;
                        // The AT buffer size is taken from the same LSFat value as the FAT size.
                        CKey.ListSizes.ATBufferMaxSize = productHW.LSFat;
                        CKey.ListSizes.SysLogMaxSize = productHW.LSSysLog;
                        // The product's firmware ID is used to look up the version. An unknown
                        // firmware gives version 0.0.0, while a firmware ID of 0 or less leaves
                        // the default version in place.
                        pidE = productHW.PIDFirmware;
                        if (pidE > 0)
                        {
                            // Checks that the firmware key belongs to a valid item inside the dictionary.
                            if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(pidE, out var firmware))
                                CKey.FirmwareVersion = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                            else
                                CKey.FirmwareVersion = new FirmwareVersion(0, 0, 0); 
                        }
                    }
                    // If the electronic product does not belong to the dictionary log the issue, and not import the item.
                    else
                    {
                        // A product ID that is not in the electronic products dictionary skips the
                        // key. The ID counter has already advanced, so there is a gap in the
                        // numbering.
                        SkipElement(FileFormatsImportIssueElementType.CKey, CKey.Marking,
                            CKey.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager[LanguageTexts.Systems10], eHW.ToString());
                        // The key is not saved, so it is not added to DictionaryOldIDCKeys and
                        // does not count as imported.
                        continue;
                    }
                }

                // Enable/Disable Auto-firmware-updating tasks
                CKey.UpgradeCylinderFirmwaresMode = sguCKey.FWUPG == 1;

                // Creates the C-Key object in the database.
                ServiceLocator.Current.GetService<ICKeysTransceiver>().CreateCKey(CKey);

                // Adds the ID in the dictionary.
                AdapterContext.ImportedData.Lookups.DictionaryOldIDCKeys.Add(sguCKey.PID, CKey);

                // Sets as the master if needed.
                if (CKey.Type == CKeyType.Master)
                {
                    // Keeps the master C-Key as the main master.
                    AdapterContext.MasterCKey = CKey;

                    // Adds a parameter to warn the TreeView (or any other object listening) that a new master was found and no other C-Key has to be imported
                    ParameterManager.AddParameter(new ImportingSystemCKeyMarkingParameter(CKey.Marking));
                }

                // log [for A<-C-Key part]
                var logManager = ServiceLocator.Current.GetService<ILogManager>();
                // The key's group and UID identify it in the business log, together with the
                // company and system number.
                logManager.LogBusiness(new LogBusinessSGUFIMigrateMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[5119]/*Migrate {0}: Electronic key {1} in system {0}*/, LogBusinessEntityType.CKey,
                    new LogBusinessCLIQEntityIDInformation(CLIQ.CLIQObjects.AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, LogBusinessEntityFCode.CKey, CKey.CLIQGroup, CKey.CLIQUID)));

                // Sets the number of imported C-Keys in the dictionary.
                AdapterContext.Issues.ImportedCount++;
            }

            // Resets any changes done to the system.
            ServiceLocator.Current.GetService<ICKeysService>().Reset(AdapterContext.IDSystem);
        }
        /// <summary>
        /// A key counts as blocked when the type converter reports its type as inactive; the caller
        /// then marks it Lost.
        /// </summary>
        private bool IsDataCKeyBlocked(SGUFIEngine.DataModel.Sections.CKeys.SGUFISectionCKeys_1_16 CKeyData)
        {
            // A new converter is created on every call; nothing is shared with the one made in
            // Save.
            var converters = new SGUFIAdapterConverters();

            // The check depends only on the raw key type from the file, not on the converted
            // CKeyType.
            return converters.IsCKeyTypeInactiveA2Manager(CKeyData.CKeyType);
        }
       
        #endregion
    }
}
