/*
 * Turns the mechanical keys parsed from an SGUFI XML file into data-model keys and persists them
 * through the mechanical keys transceiver, either as a fresh import (Save) or as an extension of
 * an existing system (Update). Both loops walk AdapterContext.Data.MechanicalKeys in order,
 * checking for cancellation and advancing the progress bar once per key. A new key's cutting
 * reference must resolve through ImportedKeyLines, so the referenced key lines have to be in that
 * lookup before these methods run. Both methods write to state shared through the adapter context:
 * the per-key-line counts in KeyLineMechanicalKeysQty, the imported or extended key lookups, and
 * the ImportedCount issue counter.
 */
namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// SGUFI XML mechanical key adapter class.
    /// </summary>
    public class XMLMechanicalKeysAdapter : Base.XMLAdapterBase
    {
        /// <summary>
        /// Creates an instance of the XML mechanical key adapter class.
        /// </summary>
        /// <param name="context">The adapter context.</param>
        public XMLMechanicalKeysAdapter(AdapterUtils.XMLAdapterContext context) : base(context) { }

        /// <summary>
        /// Saves the XML mechanical keys read from the input SGUFI file.
        /// </summary>
        public void Save()
        {
            // The count is read once, and the bar runs from 0 to this count, so 10 keys give a
            // range of 0..10.
            int mechanicalKeysCount = AdapterContext.Data.MechanicalKeys.Count;
            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, mechanicalKeysCount, 0);
            for (int iMechanicalKey = 0; iMechanicalKey < mechanicalKeysCount; iMechanicalKey++)
            {
                // Cancellation is checked before each key is built, so keys already created in
                // earlier iterations stay created; this method does nothing to undo them.
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML);
                // The bar shows keys started, not finished: at index 3 of 10 it is set to 4.
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, mechanicalKeysCount, iMechanicalKey + 1);

                // Get mechanical key object to be imported
                Sections.XMLMechanicalKey xmlMechanicalKey = AdapterContext.Data.MechanicalKeys[iMechanicalKey];

                // IDs are sequential by position in the XML list, so the key at index 0 gets ID 1
                // and the key at index 4 gets ID 5; MaxIDMechanicalKeyUsed is bumped once per key
                // to track that range.
                ElvoTor.DataModel.MechanicalKey mechanicalKey = new ElvoTor.DataModel.MechanicalKey();
                mechanicalKey.IDSystem = AdapterContext.IDSystem;
                mechanicalKey.ID = iMechanicalKey + 1;
                AdapterContext.MaxIDMechanicalKeyUsed++;
                // The XML ID is kept as IDExternal, which is what Update later uses to find this
                // key again.
                mechanicalKey.IDExternal = xmlMechanicalKey.ID;
                string xmlRef = xmlMechanicalKey.KeyCuttingReference.Ref;
                // An unresolvable cutting reference is logged and then thrown, which ends the
                // whole loop at this key rather than skipping it.
                if (!AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(xmlRef, out ElvoTor.DataModel.KeyLine xmlMatch))
                {
                    LogManager.LogException(new CustomExceptions.MechanicalKeys.MechanicalKeysImportingInvalidDataException(xmlMechanicalKey.ID, TranslationKeys.KeyLineIDDoesntMatch, xmlMechanicalKey.KeyCuttingReference.Ref));
                    throw new CustomExceptions.MechanicalKeys.MechanicalKeysImportingInvalidDataException(xmlMechanicalKey.ID, TranslationKeys.KeyLineIDDoesntMatch, xmlMechanicalKey.KeyCuttingReference.Ref);
                }

                mechanicalKey.IDKeyLine = xmlMatch.ID;

                // Each text field is passed to GetString together with the data model's size limit
                // for that field.
                mechanicalKey.Name = GetString(xmlMechanicalKey.Name, ElvoTor.DataModel.Sizes.DataModelSizes.MechanicalKeys.Name);
                mechanicalKey.Marking = GetString(xmlMechanicalKey.Marking, ElvoTor.DataModel.Sizes.DataModelSizes.MechanicalKeys.Marking);
                mechanicalKey.AltMarking = GetString(xmlMechanicalKey.SecondMarking, ElvoTor.DataModel.Sizes.DataModelSizes.MechanicalKeys.AltMarking);

                mechanicalKey.IDKeyHolder = 0; // No implicit relation between keys and key holders in SGUFI format
                mechanicalKey.IDHandOut = 0;
                mechanicalKey.Notes = "";
                mechanicalKey.CreationMode = ElvoTor.Types.Keys.KeyCreationMode.Imported;
                // Status comes from the Lost and Broken flags in the XML; see
                // GetMechanicalKeyStatus for their precedence.
                mechanicalKey.Status = GetMechanicalKeyStatus(xmlMechanicalKey);
                mechanicalKey.IDHandIn = 0; // We don't need to retrieve the hand in ID
                mechanicalKey.StatusChangedNotes = "";

                Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IMechanicalKeysTransceiver>().CreateMechanicalKey(mechanicalKey);

                // Counts keys per key line, using the key line ID resolved above as the index.
                AdapterContext.DataLookups.KeyLineMechanicalKeysQty[mechanicalKey.IDKeyLine] += 1;

                // Registers the new key under its XML ID, in the same way ImportedKeyLines is
                // keyed by the cutting reference.
                AdapterContext.DataLookups.ImportedMechanicalKeys.Add(xmlMechanicalKey.ID, mechanicalKey);

                // Each created key raises an import creation event stamped with the local current
                // time and the context's MasterCKey.
                Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IEventActions>().GenerateMechanicalKeyImportCreationEvent(mechanicalKey, System.DateTime.Now, AdapterContext.MasterCKey);
                Managers.Logs.Interfaces.ILogManager logManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Logs.Interfaces.ILogManager>();
                // The business log entry uses the Import action; Update uses ImportExtension or
                // UpdateExtension instead.
                logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, TranslationKeys.XMLMechanicalKeysAdapter_Save, Managers.Logs.Types.LogBusinessEntityType.MechanicalKey, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName, mechanicalKey.Name, mechanicalKey.Marking), Managers.Logs.Types.LogBusinessAction.Import));
                // ImportedCount rises by exactly one per key persisted here.
                AdapterContext.Issues.ImportedCount++;
            }
        }

        /// <summary>
        /// Updates the XML mechanical keys read from the input SGUFI file.
        /// </summary>
        public void Update()
        {
            // The counters service is resolved once because IDs for added keys come from the
            // system counters, not from the loop index as in Save.
            ElvoTor.Services.Interfaces.ISystemCountersService systemCountersService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ISystemCountersService>();

            int mechanicalKeysCount = AdapterContext.Data.MechanicalKeys.Count;

            ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, mechanicalKeysCount, 0);
            for (int iMechanicalKey = 0; iMechanicalKey < mechanicalKeysCount; iMechanicalKey++)
            {
                ProgressViewActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML);
                ProgressViewActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, mechanicalKeysCount, iMechanicalKey + 1);

                // Get mechanical key object to be imported
                Sections.XMLMechanicalKey xmlMechanicalKey = AdapterContext.Data.MechanicalKeys[iMechanicalKey];

                bool wasKeyAdded = false;
                // Keys are matched by the XML ID stored as IDExternal within the current system; a
                // null result means this key is new to the system.
                ElvoTor.DataModel.MechanicalKey mechanicalKey = GetMechanicalKeyByExternalIDAndIDSystem(xmlMechanicalKey.ID);
                // If it didn't exist, we're in the case of an extension and we need to create it and then modify it
                if (mechanicalKey == null)
                {
                    mechanicalKey = new ElvoTor.DataModel.MechanicalKey();
                    wasKeyAdded = true;
                }
                // Every wasKeyAdded block below touches a new key only; an existing key keeps its
                // stored system, ID, key line, status, notes and hand-out data.
                if (wasKeyAdded)
                {
                    mechanicalKey.IDSystem = AdapterContext.IDSystem;
                }
                if (wasKeyAdded)
                {
                    // The counter is updated right after the ID is taken and before the key is
                    // created.
                    mechanicalKey.ID = systemCountersService.GetNextIDMechanicalKey(AdapterContext.IDSystem);
                    systemCountersService.UpdateSystemCounters();
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.IDExternal = xmlMechanicalKey.ID;
                }
                // Only new keys resolve the cutting reference; as in Save, a missing key line is
                // logged and thrown, which stops the loop.
                if (wasKeyAdded)
                {
                    string xmlRef = xmlMechanicalKey.KeyCuttingReference.Ref;
                    if (!AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(xmlRef, out ElvoTor.DataModel.KeyLine xmlMatch))
                    {
                        LogManager.LogException(new CustomExceptions.MechanicalKeys.MechanicalKeysImportingInvalidDataException(xmlMechanicalKey.ID, TranslationKeys.KeyLineIDDoesntMatch, xmlMechanicalKey.KeyCuttingReference.Ref));
                        throw new CustomExceptions.MechanicalKeys.MechanicalKeysImportingInvalidDataException(xmlMechanicalKey.ID, TranslationKeys.KeyLineIDDoesntMatch, xmlMechanicalKey.KeyCuttingReference.Ref);
                    }

                    mechanicalKey.IDKeyLine = xmlMatch.ID;
                }
                // Applies to existing and new keys alike: Name, Marking and AltMarking are taken
                // from the XML only where IsEmptyField reports the current value empty, so stored
                // non-empty values are kept.
                if (IsEmptyField(mechanicalKey.Name))
                {
                    mechanicalKey.Name = GetString(xmlMechanicalKey.Name, ElvoTor.DataModel.Sizes.DataModelSizes.MechanicalKeys.Name);
                }
                if (IsEmptyField(mechanicalKey.Marking))
                {
                    mechanicalKey.Marking = GetString(xmlMechanicalKey.Marking, ElvoTor.DataModel.Sizes.DataModelSizes.MechanicalKeys.Marking);
                }
                if (IsEmptyField(mechanicalKey.AltMarking))
                {
                    mechanicalKey.AltMarking = GetString(xmlMechanicalKey.SecondMarking, ElvoTor.DataModel.Sizes.DataModelSizes.MechanicalKeys.AltMarking);
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.IDKeyHolder = 0; // No implicit relation between keys and key holders in SGUFI format
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.IDHandOut = 0;
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.Notes = "";
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.CreationMode = ElvoTor.Types.Keys.KeyCreationMode.Imported;
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.Status = GetMechanicalKeyStatus(xmlMechanicalKey);
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.IDHandIn = 0; // We don't need to retrieve the hand in ID
                }
                if (wasKeyAdded)
                {
                    mechanicalKey.StatusChangedNotes = "";
                }
                // New keys are created and existing keys are updated, so every XML key is written
                // back once per call.
                if (wasKeyAdded)
                {
                    Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IMechanicalKeysTransceiver>().CreateMechanicalKey(mechanicalKey);
                }
                else
                {
                    Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Transceivers.Interfaces.IMechanicalKeysTransceiver>().UpdateMechanicalKey(mechanicalKey);
                }
                if (wasKeyAdded)
                {
                    // Only added keys go into ExtendedMechanicalKeys, keyed by the XML ID held in
                    // IDExternal.
                    AdapterContext.DataLookups.ExtendedMechanicalKeys.Add(mechanicalKey.IDExternal, mechanicalKey);
                }
                // Unlike the lookup above, the per-key-line count rises for both existing and
                // added keys, using the existing key's stored key line when it was found.
                AdapterContext.DataLookups.KeyLineMechanicalKeysQty[mechanicalKey.IDKeyLine] += 1;

                if (wasKeyAdded)
                {
                    // Only added keys raise a creation event; updates raise none.
                    Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IEventActions>().GenerateMechanicalKeyImportCreationEvent(mechanicalKey, System.DateTime.Now, AdapterContext.MasterCKey);
                }
                Managers.Logs.Interfaces.ILogManager logManager = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Logs.Interfaces.ILogManager>();
                // An added key is logged as ImportExtension and counted in ImportedCount, while an
                // updated key is logged as UpdateExtension and not counted.
                if (wasKeyAdded)
                {
                    logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, TranslationKeys.XMLMechanicalKeysAdapter_Save, Managers.Logs.Types.LogBusinessEntityType.MechanicalKey, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName, mechanicalKey.Name, mechanicalKey.Marking), Managers.Logs.Types.LogBusinessAction.ImportExtension));
                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    logManager.LogBusiness(new Managers.Logs.LogBusinessMessages.SGUFI.LogBusinessSGUFIImportMechanicalElementMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName, TranslationKeys.XMLMechanicalKeysAdapter_Save, Managers.Logs.Types.LogBusinessEntityType.MechanicalKey, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(AdapterContext.Data.MKSInfo.MKSName, mechanicalKey.Name, mechanicalKey.Marking), Managers.Logs.Types.LogBusinessAction.UpdateExtension));
                }
            }
        }

        /// <summary>
        /// Maps the key group's device type to a CLIQ functional code: NK gives NormalKey, TK gives
        /// DynamicKey, and any other value gives None.
        /// </summary>
        ElvoTor.CLIQApi.Types.CLIQAPIFCode GetMechanicalKeyFunctionalCode(ElvoTor.FileFormats.XML.Sections.XMLKeyGroup xmlKeyGroup)
        {
            switch (xmlKeyGroup.DeviceType)
            {
                case ElvoTor.FileFormats.XML.Types.XMLKeyDeviceType.NK:
                    return ElvoTor.CLIQApi.Types.CLIQAPIFCode.NormalKey;
                case ElvoTor.FileFormats.XML.Types.XMLKeyDeviceType.TK:
                    return ElvoTor.CLIQApi.Types.CLIQAPIFCode.DynamicKey;
                default:
                    return ElvoTor.CLIQApi.Types.CLIQAPIFCode.None;
            }
        }

        /// <summary>
        /// Scopes the external ID lookup to the context's system, so the same XML ID under another
        /// system does not match.
        /// </summary>
        ElvoTor.DataModel.MechanicalKey GetMechanicalKeyByExternalIDAndIDSystem(string externalID)
        {
            return ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().GetMechanicalKeyByExternalID(AdapterContext.IDSystem, externalID);
        }

        /// <summary>
        /// Lost takes precedence over Broken: a key with both flags set is reported Lost, and a key
        /// with neither is InStock.
        /// </summary>
        ElvoTor.Types.Keys.KeyStatus GetMechanicalKeyStatus(Sections.XMLMechanicalKey xmlMechanicalKey)
        {
            if (xmlMechanicalKey.Lost)
            {
                return ElvoTor.Types.Keys.KeyStatus.Lost;
            }
            else if (xmlMechanicalKey.Broken)
            {
                return ElvoTor.Types.Keys.KeyStatus.Broken;
            }
            else
            {
                return ElvoTor.Types.Keys.KeyStatus.InStock;
            }
        }
    }
}
