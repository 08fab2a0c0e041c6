/*
 * Copies the access rows of an imported ELS file into the access records of one system. It does
 * this either as a fresh write through the accesses transceiver (Save) or as a merge into stored
 * records through the accesses service (Update). Both walk ImportedData.Accesses in order and
 * group adjacent items with the same key type and key ID into one open Accesses record. That
 * record is written when the key changes and, for the last item, by a local SaveLastAccesses
 * helper. Each byte of an item's X array is decoded into a key code and cylinder side, matched to
 * a cylinder by its old accesses index, and turned into AccessTypes by a mapping chosen by key
 * type. Key lines written this way are collected in a list, which UpdateG1KeyLinesIfNeeded uses
 * afterwards to create empty records for key lines that have mechanical positions but no record;
 * Update then runs ProcessLockchartEditMode for lost electronic keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.DoorByKey;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.Types.Accesses;
using ElvoTor.FileFormats.Types;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.FileFormats.ELS.Types;
using System.Collections.ObjectModel;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils;
using ElvoTor.CustomExceptions;
using ElvoTor.CustomExceptions.Accesses;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// AdapterContext, SkipElement and LanguageManager are not declared in this class and come from
    /// the base, which every method here relies on.
    /// </summary>
    public class SGUFIELSAccessesAdapter : SGUFIELSAdapterBase
    {
        /// <summary>
        /// Only forwards the context to the base class; the class declares no fields, so all state
        /// lives in locals of each method.
        /// </summary>
        public SGUFIELSAccessesAdapter(AdapterUtils.SGUFIAdapterContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Save the imported data in the database
        /// </summary>
        public void Save()
        {
            // An empty Accesses list skips the loop entirely, so only the G1 key line pass at the
            // end runs.
            int accessesCount = AdapterContext.ImportedData.Accesses.Count;
            // The bar runs from 0 to the item count and is moved to i + 1 at the start of each
            // item, so it reaches the count while the last item is handled.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, accessesCount, 0);

            // previousAccessesKeyType and previousIDKey identify the open record; starting at None
            // and 0 makes the first resolved item count as a key change, since GetAccessesType
            // never returns None.
            AccessesKeyType previousAccessesKeyType = AccessesKeyType.None;
            int previousIDKey = 0;
            // currentAccesses is the open record; createCurrentAccesses stays false until the
            // first key change so that change has nothing to close; process is cleared when the
            // open electronic key cannot be resolved, which stops both its entries and its write.
            Accesses currentAccesses = null;
            bool createCurrentAccesses = false;
            bool process = true;
            // first decides whether the record being closed is created and gets its cylinder group
            // slots disabled; it is set on each key change and cleared for a key line already
            // closed in this run.
            bool first = true;

            // The resolved key line, key group or electronic key of the open record; each mapping
            // method receives the one that matches the key type.
            ElectronicKey currentElectronicKey = null;
            KeyLine currentKeyLine = null;
            KeyGroup currentKeyGroup = null;

            // Database IDs of key lines whose records were closed in this run; it keeps a
            // non-adjacent repeat of a key line from being created twice and is handed to
            // UpdateG1KeyLinesIfNeeded at the end.
            var thisAccessesUpdatedIDKeyLines = new List<int>();

            var keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
            var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            // Cylinder groups of the system are read once before any item; their AccessesIndex
            // slots are set to Disabled with side B None on each record this method creates.
            var cylindersGroups = new ObservableCollection<CylinderGroup>(ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(AdapterContext.IDSystem));

            for (int i = 0; i < accessesCount; i++)
            {
                // Checked before each item, so cancellation is seen between items and never inside
                // one item's X array.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, accessesCount, i + 1);

                SGUFISectionAccesses_1_1 item = AdapterContext.ImportedData.Accesses[i];

                // Element types other than 0, 2 and 3 throw here, and nothing in this method
                // catches it, so the whole save stops.
                AccessesKeyType keyType = GetAccessesType(item.ElementType);
                var idKey = 0;
                if (keyType == AccessesKeyType.KeyLine)
                {
                    // Key line PIDs in the file are translated through the IDs lookup; the
                    // translated ID is later matched against key lines by external ID.
                    if (AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(item.PIDElement, out idKey) == false)
                    {
                        // An untranslatable key line is reported as skipped and leaves
                        // previousAccessesKeyType and previousIDKey unchanged, so a following item
                        // with the open key's ID keeps adding to the same record.
                        SkipElement(FileFormatsImportIssueElementType.Access, LanguageStrings.Resources.SGUFIAccessItemNumber, item.PIDElement.ToString(), FileFormatsImportIssueReason.CannotFindKeyLine, LanguageManager[LanguageStrings.Resources.KeyLineID], item.PIDElement.ToString());
                        // When this is the last item, the open record is flushed here, as the
                        // flush at the end of the loop is skipped.
                        if (i == accessesCount - 1 && process && currentAccesses != null)
                        {
                            SaveLastAccesses();
                        }
                        continue;
                    }
                }
                else
                {
                    // Key groups and electronic keys keep the raw file PID here; it is resolved to
                    // a database ID by external ID further down.
                    idKey = item.PIDElement;
                }

                // Items for one key must be adjacent: any change of key type or ID closes the open
                // record and starts a new one. For example items (KeyLine 5, block 0), (KeyLine 5,
                // block 1), (KeyGroup 5) give two records, the first filled from two items.
                if (previousAccessesKeyType != keyType || previousIDKey != idKey)
                {
                    previousAccessesKeyType = keyType;
                    previousIDKey = idKey;
                    first = true;

                    if (currentAccesses != null)
                    {
                        // A key line already in the list means this closing record is a
                        // non-adjacent repeat; first becomes false, so the repeat is neither
                        // created nor given disabled cylinder group slots.
                        if (currentAccesses.ID.KeyType == AccessesKeyType.KeyLine)
                        {
                            if (thisAccessesUpdatedIDKeyLines.Contains(currentAccesses.ID.IDKey))
                            {
                                first = false;
                            }
                        }
                    }

                    // createCurrentAccesses is false only before the first key, so nothing is
                    // written for the empty starting state.
                    if (createCurrentAccesses)
                    {
                        if (first)
                        {
                            // A record whose electronic key could not be resolved is not sent to
                            // the transceiver.
                            if (process)
                            {
                                ServiceLocator.Current.GetService<IAccessesTransceiver>().CreateAccesses(currentAccesses);
                            }

                            // Each cylinder group's slot on the closed record is set to Disabled
                            // with side B None, on the same object just passed to CreateAccesses.
                            int g1cylinderGroupsCount = cylindersGroups.Count;
                            for (int j = 0; j < g1cylinderGroupsCount; j++)
                            {
                                CylinderGroup cylinderGroup = cylindersGroups[j];
                                currentAccesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                            }
                        }

                        // The key line ID is recorded after every close, repeats included, so any
                        // later repeat of it also stays uncreated.
                        if (currentAccesses.ID.KeyType == AccessesKeyType.KeyLine)
                        {
                            thisAccessesUpdatedIDKeyLines.Add(currentAccesses.ID.IDKey);
                        }
                    }

                    // The new record starts with process on and is written either at the next key
                    // change or by the last-item flush.
                    first = false;
                    process = true;
                    createCurrentAccesses = true;
                    // The new record starts with the key ID from the file side and is re-pointed
                    // to the database ID below when a matching entity is found by external ID.
                    currentAccesses = new Accesses();
                    currentAccesses.IDSystem = AdapterContext.IDSystem;
                    currentAccesses.ID.KeyType = keyType;
                    currentAccesses.ID.IDKey = idKey;

                    if (keyType == AccessesKeyType.KeyLine)
                    {
                        // The translated key line ID is looked up as an external ID string; on a
                        // match IDKey becomes the key line's database ID and currentKeyLine is
                        // loaded by it, otherwise the record keeps the translated ID.
                        if (keyLinesService.GetKeyLineByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()) != null)
                        {
                            currentAccesses.ID.IDKey = keyLinesService.GetKeyLineByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()).ID;
                            currentKeyLine = keyLinesService.GetKeyLineByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                        }
                    }

                    if (keyType == AccessesKeyType.KeyGroup)
                    {
                        // Key groups follow the same external ID translation, starting from the
                        // raw file PID.
                        if (keyGroupsService.GetKeyGroupByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()) != null)
                        {
                            currentAccesses.ID.IDKey = keyGroupsService.GetKeyGroupByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()).ID;
                            currentKeyGroup = keyGroupsService.GetKeyGroupByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                        }
                    }

                    if (keyType == AccessesKeyType.ElectronicKey)
                    {
                        // Cleared first, so a failed lookup cannot leave the previous key's object
                        // in place for the null test below.
                        currentElectronicKey = null;
                        if (electronicKeysService.GetElectronicKeyByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()) != null)
                        {
                            currentAccesses.ID.IDKey = electronicKeysService.GetElectronicKeyByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()).ID;
                            currentElectronicKey = electronicKeysService.GetElectronicKeyByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                        }

                        // An unknown electronic key turns process off and skips this item; later
                        // adjacent items for the same key break out of the X loop at once, and the
                        // record is never written.
                        if (currentElectronicKey == null)
                        {
                            process = false;
                            continue;
                        }
                    }
                }

                // Each byte of X describes one slot within the item's block; slots without an
                // imported cylinder are ignored.
                int count = item.X.Length;
                for (int j = 0; j < count; j++)
                {
                    // Rechecked for each byte because the electronic key branch below can turn
                    // process off part way through an item; the next byte then breaks out.
                    if (!process)
                    {
                        break;
                    }

                    // Blocks are 65536 slots wide and slots are 1-based, as XBlock * 65535 +
                    // XBlock equals XBlock * 65536. For example XBlock 1 and j 2 give 65536 + 3 =
                    // 65539, while XBlock 0 and j 0 give 1.
                    int oldAccessesIndex = item.XBlock * 65535 + j + 1 + item.XBlock;
                    Cylinder cylinder;
                    if (AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.TryGetValue(oldAccessesIndex, out cylinder))
                    {
                        // Calculate key code
                        byte keyCode = 0;
                        CylinderSide cylinderSide = CylinderSide.None;
                        // Byte values fall in bands of 30 from 100: 130-159 is side A, 160-189
                        // side B, 190 and above both sides, and the key code is the value minus
                        // its band's base. For example 163 gives key code 3 on BSide and 192 gives
                        // key code 2 on Both.
                        if (item.X[j] >= 190)
                        {
                            keyCode = (byte)(item.X[j] - 190);
                            cylinderSide = CylinderSide.Both;
                        }
                        else if (item.X[j] >= 160)
                        {
                            keyCode = (byte)(item.X[j] - 160);
                            cylinderSide = CylinderSide.BSide;
                        }
                        else if (item.X[j] >= 130)
                        {
                            keyCode = (byte)(item.X[j] - 130);
                            cylinderSide = CylinderSide.ASide;
                        }
                        else
                        {
                            // Values below 130 carry no side and their key code is the value minus
                            // 100, so 100 gives key code 0.
                            keyCode = (byte)(item.X[j] - 100);
                        }

                        AccessTypes finalAccesses = AccessTypes.GetEmpty();

                        // The decoded side is only passed to the electronic key mapping; key lines
                        // and key groups decide sides from the cylinder type and key code alone.
                        if (keyType == AccessesKeyType.KeyLine)
                        {
                            finalAccesses = GetAccessesForKeyLine(cylinder, currentKeyLine, keyCode);
                        }

                        if (keyType == AccessesKeyType.KeyGroup)
                        {
                            finalAccesses = GetAccessesForKeyGroup(cylinder, currentKeyGroup, keyCode);
                        }

                        if (keyType == AccessesKeyType.ElectronicKey)
                        {
                            if (currentElectronicKey == null)
                            {
                                process = false;
                                continue;
                            }
                            finalAccesses = GetAccessesForElectronicKey(cylinder, currentElectronicKey, keyCode, cylinderSide);
                        }

                        // The entry is stored at the cylinder's current AccessesIndex, not at the
                        // old index that was used to find it.
                        currentAccesses.SetAccess(cylinder.AccessesIndex, finalAccesses);
                    }
                }

                // The last item flushes the open record, because no later key change will trigger
                // a save. A last item skipped for an unknown key line flushes it where it is
                // skipped.
                if (i == accessesCount - 1 && process)
                {
                    SaveLastAccesses();
                }
            }

            // Runs after the loop, once the list holds the key lines whose records were closed
            // above.
            UpdateG1KeyLinesIfNeeded(thisAccessesUpdatedIDKeyLines);

            // Writes the record still open after the last item, then disables the cylinder groups
            // on it and records its key line.
            void SaveLastAccesses()
            {
                // As a local function it captures currentAccesses, cylindersGroups and the key
                // line list, so it acts on the record open at the moment it is called.
                ServiceLocator.Current.GetService<IAccessesTransceiver>().CreateAccesses(currentAccesses);
                int g1cylinderGroupsCount = cylindersGroups.Count;
                for (int j = 0; j < g1cylinderGroupsCount; j++)
                {
                    CylinderGroup cylinderGroup = cylindersGroups[j];
                    currentAccesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                }

                if (currentAccesses.ID.KeyType == AccessesKeyType.KeyLine)
                {
                    thisAccessesUpdatedIDKeyLines.Add(currentAccesses.ID.IDKey);
                }
            }
        }

        /// <summary>
        /// Update accesses in the local database with imported data
        /// </summary>
        public void Update()
        {
            // Uses the same grouping, slot arithmetic and decoding as Save, but writes through
            // IAccessesService and merges into records that already exist; with no items only the
            // two passes after the loop run.
            int accessesCount = AdapterContext.ImportedData.Accesses.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, accessesCount, 0);

            AccessesKeyType previousAccessesKeyType = AccessesKeyType.None;
            int previousIDKey = 0;
            Accesses currentAccesses = null;
            // databaseAccesses is the stored record for the open key, or null when the database
            // has none; when it is set, entries go into it instead of into currentAccesses.
            Accesses databaseAccesses = null;
            bool first = true;
            bool process = true;
            // createDatabaseAccesses plays the role createCurrentAccesses plays in Save: it is
            // false until the first key, so that key has nothing to close.
            bool createDatabaseAccesses = false;

            ElectronicKey currentElectronicKey = null;
            KeyLine currentKeyLine = null;
            KeyGroup currentKeyGroup = null;

            var thisAccessesUpdatedIDKeyLines = new List<int>();

            var keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
            var keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            var cylindersGroups = new ObservableCollection<CylinderGroup>(ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(AdapterContext.IDSystem));
            // Cached because both the key-change close and SaveLastAccesses loop over the groups.
            int g1cylinderGroupsCount = cylindersGroups.Count;
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            // This takes the FirstIndex of the system's first existing access record. A system
            // with no records yet gives new records no window.
            int emptyAccessesIndex = accessesService.GetAccessesBySystem(AdapterContext.IDSystem).FirstOrDefault()?.FirstIndex ?? Accesses.DummyIndex;

            for (int i = 0; i < accessesCount; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, accessesCount, i + 1);

                SGUFISectionAccesses_1_1 item = AdapterContext.ImportedData.Accesses[i];

                // Unsupported element types throw and end the update.
                AccessesKeyType keyType = GetAccessesType(item.ElementType);
                var idKey = 0;
                if (keyType == AccessesKeyType.KeyLine)
                {
                    if (AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(item.PIDElement, out idKey) == false)
                    {
                        SkipElement(FileFormatsImportIssueElementType.Access, LanguageStrings.Resources.SGUFIAccessItemNumber, item.PIDElement.ToString(), FileFormatsImportIssueReason.CannotFindKeyLine, LanguageManager[LanguageStrings.Resources.KeyLineID], item.PIDElement.ToString());
                        // When this is the last item, the open record is flushed here, as the
                        // flush at the end of the loop is skipped.
                        if (i == accessesCount - 1 && process && currentAccesses != null)
                        {
                            SaveLastAccesses();
                        }
                        continue;
                    }
                }
                else
                {
                    // Key groups and electronic keys keep the raw file PID, so idKey equals
                    // PIDElement for them in the checks below.
                    idKey = item.PIDElement;
                }

                // Only keys listed in the update lookups are processed: continue inside the switch
                // moves on to the next item, while break only leaves the switch. Key lines are
                // checked by the file PID and the other two types by idKey. An item skipped here
                // neither closes nor extends the open record.
                switch (keyType)
                {
                    case AccessesKeyType.KeyLine:
                        KeyLine checkKeyLine;
                        if (!AdapterContext.ImportedData.Lookups.KeyLinesToUpdateAccesses.TryGetValue(item.PIDElement, out checkKeyLine))
                        {
                            continue;
                        }
                        break;
                    case AccessesKeyType.KeyGroup:
                        KeyGroup checkKeyGroup;
                        if (!AdapterContext.ImportedData.Lookups.KeyGroupsToUpdateAccesses.TryGetValue(idKey, out checkKeyGroup))
                        {
                            continue;
                        }
                        break;
                    case AccessesKeyType.ElectronicKey:
                        ElectronicKey checkElectronicKey;
                        if (!AdapterContext.ImportedData.Lookups.ElectronicKeysToUpdateAccesses.TryGetValue(idKey, out checkElectronicKey))
                        {
                            continue;
                        }
                        break;
                }

                // Same adjacency rule as Save: a change of key type or ID closes the open record.
                if (previousAccessesKeyType != keyType || previousIDKey != idKey)
                {
                    previousAccessesKeyType = keyType;
                    previousIDKey = idKey;
                    first = true;

                    if (createDatabaseAccesses)
                    {
                        if (first)
                        {
                            if (process)
                            {
                                // With no stored record, the open record is created if the
                                // database still has none for its ID, its cylinder group slots are
                                // disabled, and its entries are then written with UpdateAccesses;
                                // with a stored record, the merged stored record is written
                                // instead.
                                if (databaseAccesses == null)
                                {
                                    if (accessesService.GetAccessesByID(AdapterContext.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey) == null)
                                    {
                                        var newAccesses = accessesService.CreateAccesses(AdapterContext.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey);
                                        for (int j = 0; j < g1cylinderGroupsCount; j++)
                                        {
                                            CylinderGroup cylinderGroup = cylindersGroups[j];
                                            currentAccesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                                        }
                                    }
                                    accessesService.UpdateAccesses(currentAccesses);
                                }
                                else
                                {
                                    accessesService.UpdateAccesses(databaseAccesses);
                                }
                            }
                        }

                        if (currentAccesses.ID.KeyType == AccessesKeyType.KeyLine)
                        {
                            thisAccessesUpdatedIDKeyLines.Add(currentAccesses.ID.IDKey);
                        }
                    }

                    createDatabaseAccesses = true;
                    process = true;

                    // The new record takes its FirstIndex from emptyAccessesIndex and is only
                    // written when no stored record exists for its key.
                    currentAccesses = new Accesses();
                    currentAccesses.IDSystem = AdapterContext.IDSystem;
                    currentAccesses.ID.KeyType = keyType;
                    currentAccesses.ID.IDKey = idKey;
                    currentAccesses.FirstIndex = emptyAccessesIndex;
                    // Fetched first by the untranslated ID; each key type branch below fetches it
                    // again by the database ID once that is found.
                    databaseAccesses = accessesService.GetAccessesByID(currentAccesses.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey);

                    if (keyType == AccessesKeyType.KeyLine)
                    {
                        // For key lines, idKey is first tried as a database ID and, if none
                        // exists, the file PID is tried as an external ID; either route reloads
                        // databaseAccesses for the resolved key line.
                        if (keyLinesService.GetKeyLineByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey) == null)
                        {
                            if (keyLinesService.GetKeyLineByExternalID(currentAccesses.IDSystem, item.PIDElement.ToString()) != null)
                            {
                                currentAccesses.ID.IDKey = keyLinesService.GetKeyLineByExternalID(currentAccesses.IDSystem, item.PIDElement.ToString()).ID;
                                currentKeyLine = keyLinesService.GetKeyLineByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                                databaseAccesses = accessesService.GetAccessesByID(currentAccesses.IDSystem, currentAccesses.ID.KeyType, currentKeyLine.ID);
                            }
                        }
                        else
                        {
                            currentAccesses.ID.IDKey = keyLinesService.GetKeyLineByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey).ID;
                            currentKeyLine = keyLinesService.GetKeyLineByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                            databaseAccesses = accessesService.GetAccessesByID(currentAccesses.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey);
                        }

                        // A key line resolved by neither route turns process off and skips the
                        // item, as an unknown electronic key does.
                        if (currentKeyLine == null)
                        {
                            process = false;
                            continue;
                        }
                    }

                    // Key groups are resolved only by external ID; without a match the record
                    // keeps the raw ID and the databaseAccesses fetched by it.
                    if (keyType == AccessesKeyType.KeyGroup)
                    {
                        if (keyGroupsService.GetKeyGroupByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()) != null)
                        {
                            currentAccesses.ID.IDKey = keyGroupsService.GetKeyGroupByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()).ID;
                            currentKeyGroup = keyGroupsService.GetKeyGroupByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                            databaseAccesses = accessesService.GetAccessesByID(currentAccesses.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey);
                        }
                    }

                    if (keyType == AccessesKeyType.ElectronicKey)
                    {
                        // Cleared first so that the null test below reflects this key's lookup
                        // alone.
                        currentElectronicKey = null;
                        if (electronicKeysService.GetElectronicKeyByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()) != null)
                        {
                            currentAccesses.ID.IDKey = electronicKeysService.GetElectronicKeyByExternalID(currentAccesses.IDSystem, currentAccesses.ID.IDKey.ToString()).ID;
                            currentElectronicKey = electronicKeysService.GetElectronicKeyByID(currentAccesses.IDSystem, currentAccesses.ID.IDKey);
                            databaseAccesses = accessesService.GetAccessesByID(currentAccesses.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey);
                        }

                        if (currentElectronicKey == null)
                        {
                            process = false;
                            continue;
                        }
                    }
                }

                int count = item.X.Length;
                for (int j = 0; j < count; j++)
                {
                    if (!process)
                    {
                        break;
                    }

                    // Same slot arithmetic as Save: 65536 slots per block and 1-based slots within
                    // a block.
                    int oldAccessesIndex = item.XBlock * 65535 + j + 1 + item.XBlock;
                    Cylinder cylinder;
                    if (AdapterContext.ImportedData.Lookups.CylindersByOldAccessesIndex.TryGetValue(oldAccessesIndex, out cylinder))
                    {
                        // Calculate key code
                        byte keyCode = 0;
                        CylinderSide cylinderSide = CylinderSide.None;
                        // Same banding as Save, with bases 190, 160, 130 and 100.
                        if (item.X[j] >= 190)
                        {
                            keyCode = (byte)(item.X[j] - 190);
                            cylinderSide = CylinderSide.Both;
                        }
                        else if (item.X[j] >= 160)
                        {
                            keyCode = (byte)(item.X[j] - 160);
                            cylinderSide = CylinderSide.BSide;
                        }
                        else if (item.X[j] >= 130)
                        {
                            keyCode = (byte)(item.X[j] - 130);
                            cylinderSide = CylinderSide.ASide;
                        }
                        else
                        {
                            keyCode = (byte)(item.X[j] - 100);
                        }

                        AccessTypes finalAccesses = AccessTypes.GetEmpty();

                        if (keyType == AccessesKeyType.KeyLine)
                        {
                            finalAccesses = GetAccessesForKeyLine(cylinder, currentKeyLine, keyCode);
                        }

                        if (keyType == AccessesKeyType.KeyGroup)
                        {
                            finalAccesses = GetAccessesForKeyGroup(cylinder, currentKeyGroup, keyCode);
                        }

                        if (keyType == AccessesKeyType.ElectronicKey)
                        {
                            if (currentElectronicKey == null)
                            {
                                process = false;
                                continue;
                            }

                            // When this electronic key has no stored record and neither the
                            // cylinder nor the key's group was added by this import, the entry is
                            // derived from the key group's stored access rather than from the file
                            // byte; otherwise the byte is decoded as in Save.
                            if (databaseAccesses == null
                                && AdapterContext.ImportedData.Lookups.CylindersAdded.Exists(c => c.ID == cylinder.ID) == false
                                && AdapterContext.ImportedData.Lookups.KeyGroupsAdded.Exists(c => c.ID == currentElectronicKey.IDKeyGroup) == false)
                            {
                                finalAccesses = GetAccessesForNewElectronicKeyAccesses(cylinder, currentElectronicKey);
                            }
                            else
                            {
                                finalAccesses = GetAccessesForElectronicKey(cylinder, currentElectronicKey, keyCode, cylinderSide);
                            }
                        }

                        // Entries go into the new record when nothing is stored, otherwise into
                        // the stored record.
                        if (databaseAccesses == null)
                        {
                            currentAccesses.SetAccess(cylinder.AccessesIndex, finalAccesses);
                        }
                        else
                        {
                            // A non-empty stored entry is kept unless the cylinder allows updates
                            // on import, while an empty stored entry is always overwritten. For
                            // example a stored (ON, OFF) on a cylinder with UpdateAccessesOnImport
                            // false stays (ON, OFF) whatever the file byte says.
                            if (!(databaseAccesses.GetAccess(cylinder.AccessesIndex) == AccessTypes.GetEmpty()))
                            {
                                if (cylinder.UpdateAccessesOnImport == false)
                                {
                                    continue;
                                }
                            }
                            databaseAccesses.SetAccess(cylinder.AccessesIndex, finalAccesses);
                        }
                    }
                }

                // When the last item belongs to a processed key, SaveLastAccesses writes its
                // record and records a key line.
                if (i == accessesCount - 1 && process)
                {
                    SaveLastAccesses();
                }

                // Some accesses are here already...
                if (databaseAccesses != null)
                {
                    // The stored record is passed to UpdateAccesses after every item of its key,
                    // not only when the key changes, so each item's merge is written straight
                    // away.
                    accessesService.UpdateAccesses(databaseAccesses);
                }
            }

            // Both passes run after the loop: first the empty key line records, then the lost-key
            // transitions on cylinders added by this import.
            UpdateG1KeyLinesIfNeeded(thisAccessesUpdatedIDKeyLines);
            ProcessLockchartEditMode();

            // Stores the record still open after the last item, creating it first when the
            // database has none, and records its key line.
            void SaveLastAccesses()
            {
                // Same steps as a key-change close, reading the captured currentAccesses and
                // databaseAccesses at the moment of the call.
                if (databaseAccesses == null)
                {
                    if (accessesService.GetAccessesByID(AdapterContext.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey) == null)
                    {
                        var newAccesses = accessesService.CreateAccesses(AdapterContext.IDSystem, currentAccesses.ID.KeyType, currentAccesses.ID.IDKey);
                        for (int j = 0; j < g1cylinderGroupsCount; j++)
                        {
                            CylinderGroup cylinderGroup = cylindersGroups[j];
                            currentAccesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                        }
                    }
                    accessesService.UpdateAccesses(currentAccesses);
                }
                else
                {
                    accessesService.UpdateAccesses(databaseAccesses);
                }

                if (currentAccesses.ID.KeyType == AccessesKeyType.KeyLine)
                {
                    thisAccessesUpdatedIDKeyLines.Add(currentAccesses.ID.IDKey);
                }
            }
        }

        /// <summary>
        /// For each electronic key with status Lost, checks every cylinder of the system that was
        /// added by this import, and for each side whose stored access is ON, ON_ON or OFF_ON, runs
        /// the lockchart edit mode transition for that cylinder, key and side with the last
        /// argument true.
        /// </summary>
        private void ProcessLockchartEditMode()
        {
            var electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            // All keys and cylinders of the system are loaded once; only keys with KeyStatus.Lost
            // are processed.
            List<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(AdapterContext.IDSystem).ToList();
            List<ElectronicKey> problematicElectronicKeys = electronicKeys.FindAll(c => c.Status == KeyStatus.Lost);
            List<Cylinder> cylinders = cylindersService.GetCylindersBySystem(AdapterContext.IDSystem).ToList();
            foreach (ElectronicKey problematicElectronicKey in problematicElectronicKeys)
            {
                // The lost key's stored record supplies the current access for each cylinder slot.
                Accesses accesses = accessesService.GetAccessesByID(AdapterContext.IDSystem, AccessesKeyType.ElectronicKey, problematicElectronicKey.ID);
                foreach (Cylinder cylinder in cylinders)
                {
                    // Only cylinders in the import's CylindersAdded list are considered, found by
                    // a linear search for each cylinder.
                    if (AdapterContext.ImportedData.Lookups.CylindersAdded.Find(c => c.ID == cylinder.ID) != null)
                    {
                        AccessTypes currentAccessTypes = accesses.GetAccess(cylinder.AccessesIndex);
                        LockchartAccessesElectronicKeyForCylinderEditModeTransition lockchartAccessesElectronicKeyForCylinderEditModeTransition =
                            new LockchartAccessesElectronicKeyForCylinderEditModeTransition();

                        // Sides A and B are checked separately, so a cylinder with both sides open
                        // gets two Transition calls; any value other than ON, ON_ON and OFF_ON
                        // leaves a side untouched.
                        if (currentAccessTypes.A == AccessType.ON || currentAccessTypes.A == AccessType.ON_ON || currentAccessTypes.A == AccessType.OFF_ON)
                        {
                            bool done = lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(cylinder, problematicElectronicKey, LockchartAccessSide.A, true);
                        }

                        if (currentAccessTypes.B == AccessType.ON || currentAccessTypes.B == AccessType.ON_ON || currentAccessTypes.B == AccessType.OFF_ON)
                        {
                            bool done = lockchartAccessesElectronicKeyForCylinderEditModeTransition.Transition(cylinder, problematicElectronicKey, LockchartAccessSide.B, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the file's element type code to a key type: 0 key line, 2 key group, 3 electronic
        /// key. Any other value, 1 included, throws AccessesImportingInvalidKeyTypeException
        /// carrying the code.
        /// </summary>
        private AccessesKeyType GetAccessesType(short elementType)
        {
            switch (elementType)
            {
                case 0:
                    return AccessesKeyType.KeyLine;
                case 2:
                    return AccessesKeyType.KeyGroup;
                case 3:
                    return AccessesKeyType.ElectronicKey;
                default:
                    throw new AccessesImportingInvalidKeyTypeException(elementType);
            }
        }

        /// <summary>
        /// Maps a key line's key code to access for the cylinder type. Mechanical sides take ON or
        /// OFF from the code, while electronic sides only ever receive OFF or nothing; any code not
        /// listed for a type gives empty access.
        /// </summary>
        private AccessTypes GetAccessesForKeyLine(Cylinder currentCylinder, KeyLine currentKeyLine, byte keyCode)
        {
            SGUFIAccessType access = (SGUFIAccessType)keyCode;

            switch (currentCylinder.Type)
            {
                // M_ and _M share one mapping built with the one-value Get, and an OFF code gives
                // plain OFF.
                case CylinderType.M_:
                case CylinderType._M:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.OFF:
                            return AccessTypes.Get(AccessType.OFF);
                        case SGUFIAccessType.ON:
                            return AccessTypes.Get(AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // MM OFFOFF gives empty access rather than (OFF, OFF), unlike EE, ME and EM.
                case CylinderType.MM:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.OFFON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.ON);
                        case SGUFIAccessType.ONOFF:
                            return AccessTypes.Get(AccessType.ON, AccessType.OFF);
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON, AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // E_ and _E share the one-value Get and accept only OFF; an ON code falls to the
                // default and gives empty access.
                case CylinderType.E_:
                case CylinderType._E:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.OFF:
                            return AccessTypes.Get(AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // ONON and OFFOFF both give (OFF, OFF), so neither electronic side is opened by a
                // key line.
                case CylinderType.EE:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Side A follows the code and side B is forced to OFF, so ONON gives (ON, OFF);
                // OFFON is not listed and gives empty access.
                case CylinderType.ME:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONOFF:
                            return AccessTypes.Get(AccessType.ON, AccessType.OFF);
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON, AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Mirror of ME: side A is forced to OFF and side B follows the code, so ONON gives
                // (OFF, ON); ONOFF is not listed and gives empty access.
                case CylinderType.EM:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        case SGUFIAccessType.OFFON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.ON);
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                default:
                    return AccessTypes.GetEmpty();
            }
        }

        /// <summary>
        /// Maps a key group's key code to access. Mechanical sides only take ON, while electronic
        /// sides turn ON into ON_ON and keep OFF. For example an EM cylinder with ONOFF gives
        /// (ON_ON, OFF) and an ME cylinder with OFFON gives (OFF, ON_ON).
        /// </summary>
        private AccessTypes GetAccessesForKeyGroup(Cylinder currentCylinder, KeyGroup currentKeyGroup, byte keyCode)
        {
            SGUFIAccessType access = (SGUFIAccessType)keyCode;

            switch (currentCylinder.Type)
            {
                // Single mechanical sides accept only ON; an OFF code gives empty access.
                case CylinderType.M_:
                case CylinderType._M:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ON:
                            return AccessTypes.Get(AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // MM accepts only ONON; mixed and OFFOFF codes give empty access.
                case CylinderType.MM:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON, AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // E_ uses the one-value Get, while _E below puts the value in side B with side A
                // None.
                case CylinderType.E_:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ON:
                            return AccessTypes.Get(AccessType.ON_ON);
                        case SGUFIAccessType.OFF:
                            return AccessTypes.Get(AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                case CylinderType._E:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ON:
                            return AccessTypes.Get(AccessType.None, AccessType.ON_ON);
                        case SGUFIAccessType.OFF:
                            return AccessTypes.Get(AccessType.None, AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Every two-side code is accepted, with each ON side becoming ON_ON and each OFF
                // side staying OFF.
                case CylinderType.EE:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        case SGUFIAccessType.OFFON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
                        case SGUFIAccessType.ONOFF:
                            return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Side A is mechanical and gets plain ON, while side B is electronic and gets
                // ON_ON.
                case CylinderType.ME:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON, AccessType.ON_ON);
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        case SGUFIAccessType.OFFON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
                        case SGUFIAccessType.ONOFF:
                            return AccessTypes.Get(AccessType.ON, AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Side A is electronic and gets ON_ON, while side B is mechanical and gets plain
                // ON.
                case CylinderType.EM:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON_ON, AccessType.ON);
                        case SGUFIAccessType.OFFOFF:
                            return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                        case SGUFIAccessType.OFFON:
                            return AccessTypes.Get(AccessType.OFF, AccessType.ON);
                        case SGUFIAccessType.ONOFF:
                            return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                default:
                    return AccessTypes.GetEmpty();
            }
        }

        /// <summary>
        /// This is the electronic-key mapping. Dynamic keys get the ON_Minus or OFF_Minus variants
        /// on electronic sides. ON_OFF is used only when the system's temporary key is
        /// programmed. Other device types get ON_ON and OFF. The cylinderSide argument is not read.
        /// </summary>
        private AccessTypes GetAccessesForElectronicKey(Cylinder currentCylinder, ElectronicKey currentElectronicKey, byte keyCode, CylinderSide cylinderSide)
        {
            // Read once per call from the imported system info; it only matters for dynamic keys
            // on an ON electronic side.
            bool keyTempProgrammed = AdapterContext.ImportedData.SystemCLIQInfo.TempKeyLOALProgrammed;
            SGUFIAccessType access = (SGUFIAccessType)keyCode;

            switch (currentCylinder.Type)
            {
                // Mechanical single sides ignore device type and the temporary key, and keep only
                // an ON code.
                case CylinderType.M_:
                case CylinderType._M:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ON:
                            return AccessTypes.Get(AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                case CylinderType.E_:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.ON_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.ON_OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON_ON);
                            }
                        case SGUFIAccessType.OFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.OFF_Minus);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF);
                            }
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Same choices as E_, with the result placed in side B and side A None.
                case CylinderType._E:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.None, AccessType.ON_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.None, AccessType.ON_OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.None, AccessType.ON_ON);
                            }
                        case SGUFIAccessType.OFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.None, AccessType.OFF_Minus);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.None, AccessType.OFF);
                            }
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // MM keeps only ONON; mixed codes give empty access.
                case CylinderType.MM:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            return AccessTypes.Get(AccessType.ON, AccessType.ON);
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // For example a dynamic key with ONOFF gives (ON_Minus, OFF_Minus) without a
                // programmed temporary key and (ON_OFF, OFF_Minus) with one; only the ON side
                // depends on the temporary key.
                case CylinderType.EE:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON_ON, AccessType.ON_ON);
                            }
                        case SGUFIAccessType.OFFOFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                            }
                        case SGUFIAccessType.ONOFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_Minus);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
                            }
                        case SGUFIAccessType.OFFON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
                            }
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Side A is mechanical and keeps plain ON or OFF for every device type, so ONOFF
                // for a dynamic key gives (ON, OFF_Minus) whatever the temporary key state.
                case CylinderType.ME:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.ON, AccessType.ON_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.ON, AccessType.ON_OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON, AccessType.ON_ON);
                            }
                        case SGUFIAccessType.OFFOFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.OFF_Minus);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                            }
                        case SGUFIAccessType.ONOFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.ON, AccessType.OFF_Minus);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON, AccessType.OFF);
                            }
                        case SGUFIAccessType.OFFON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.OFF, AccessType.ON_Minus);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.OFF, AccessType.ON_OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.ON_ON);
                            }
                        default:
                            return AccessTypes.GetEmpty();
                    }

                // Mirror of ME: side A is electronic and side B mechanical, so OFFON for a dynamic
                // key gives (OFF_Minus, ON).
                case CylinderType.EM:
                    switch (access)
                    {
                        case SGUFIAccessType.None:
                            return AccessTypes.GetEmpty();
                        case SGUFIAccessType.ONON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON_ON, AccessType.ON);
                            }
                        case SGUFIAccessType.OFFOFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.OFF);
                            }
                        case SGUFIAccessType.OFFON:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON);
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.OFF, AccessType.ON);
                            }
                        case SGUFIAccessType.ONOFF:
                            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
                            {
                                if (keyTempProgrammed == false)
                                {
                                    return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF);
                                }
                                else
                                {
                                    return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF);
                                }
                            }
                            else
                            {
                                return AccessTypes.Get(AccessType.ON_ON, AccessType.OFF);
                            }
                        default:
                            return AccessTypes.GetEmpty();
                    }

                default:
                    return AccessTypes.GetEmpty();
            }
        }

        /// <summary>
        /// Derives a new electronic key's access on one cylinder from the stored record of the
        /// key's key group. Non-dynamic keys and mechanical-only cylinders take the group's entry
        /// unchanged; for dynamic keys each electronic side becomes ON_OFF or ON_Minus where the
        /// group has ON, and OFF_Minus otherwise.
        /// </summary>
        private AccessTypes GetAccessesForNewElectronicKeyAccesses(Cylinder currentCylinder, ElectronicKey currentElectronicKey)
        {
            var newKeyAccessTypes = ServiceLocator.Current.GetService<IAccessesService>().
                          GetAccessesByID(currentElectronicKey.IDSystem, AccessesKeyType.KeyGroup, currentElectronicKey.IDKeyGroup);

            // The group's entry at this cylinder's slot is the starting value; the only caller,
            // Update, uses this only for cylinders and groups not added by the current import.
            var currentKeyAccessTypes = newKeyAccessTypes.GetAccess(currentCylinder.AccessesIndex);

            // is programmed the temp key on LoAL?
            bool keyTempProgrammed = AdapterContext.ImportedData.SystemCLIQInfo.TempKeyLOALProgrammed;

            if (currentElectronicKey.DeviceType == KeyDeviceType.DynamicKey)
            {
                switch (currentCylinder.Type)
                {
                    case CylinderType.M_:
                    case CylinderType._M:
                    case CylinderType.MM:
                        return currentKeyAccessTypes;

                    // A single electronic side counts as open when either slot of the group's
                    // entry is exactly ON. For example group (ON, None) without a programmed
                    // temporary key gives ON_Minus, while ON_ON or OFF gives OFF_Minus.
                    case CylinderType.E_:
                        if (currentKeyAccessTypes.A == AccessType.ON || currentKeyAccessTypes.B == AccessType.ON)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(AccessType.ON_OFF);
                            }
                            return AccessTypes.Get(AccessType.ON_Minus);
                        }
                        return AccessTypes.Get(AccessType.OFF_Minus);


                    // Same test as E_, with the result placed in side B and side A None.
                    case CylinderType._E:
                        if (currentKeyAccessTypes.A == AccessType.ON || currentKeyAccessTypes.B == AccessType.ON)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(AccessType.None, AccessType.ON_OFF);
                            }
                            return AccessTypes.Get(AccessType.None, AccessType.ON_Minus);
                        }
                        return AccessTypes.Get(AccessType.None, AccessType.OFF_Minus);

                    case CylinderType.EE:
                        // Only exact ON/OFF pairs are translated. Any other combination, ON_ON
                        // included, falls through to OFF_Minus on both sides.
                        if (currentKeyAccessTypes.A == AccessType.ON && currentKeyAccessTypes.B == AccessType.ON)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(AccessType.ON_OFF, AccessType.ON_OFF);
                            }
                            return AccessTypes.Get(AccessType.ON_Minus, AccessType.ON_Minus);
                        }
                        else if (currentKeyAccessTypes.A == AccessType.ON && currentKeyAccessTypes.B == AccessType.OFF)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(AccessType.ON_OFF, AccessType.OFF_Minus);
                            }
                            return AccessTypes.Get(AccessType.ON_Minus, AccessType.OFF_Minus);
                        }
                        else if (currentKeyAccessTypes.A == AccessType.OFF && currentKeyAccessTypes.B == AccessType.ON)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_OFF);
                            }
                            return AccessTypes.Get(AccessType.OFF_Minus, AccessType.ON_Minus);
                        }
                        else if (currentKeyAccessTypes.A == AccessType.OFF)
                        {
                            return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);
                        }
                        return AccessTypes.Get(AccessType.OFF_Minus, AccessType.OFF_Minus);

                    // Only side A is electronic: it becomes ON_OFF or ON_Minus for ON and
                    // OFF_Minus otherwise, while side B is copied from the group. For example
                    // group (ON, OFF) without a temporary key gives (ON_Minus, OFF).
                    case CylinderType.EM:
                        if (currentKeyAccessTypes.A == AccessType.ON)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(AccessType.ON_OFF, currentKeyAccessTypes.B);
                            }
                            return AccessTypes.Get(AccessType.ON_Minus, currentKeyAccessTypes.B);
                        }
                        return AccessTypes.Get(AccessType.OFF_Minus, currentKeyAccessTypes.B);

                    // Mirror of EM: side A is copied and side B translated, so group (OFF, ON)
                    // with a programmed temporary key gives (OFF, ON_OFF).
                    case CylinderType.ME:
                        if (currentKeyAccessTypes.B == AccessType.ON)
                        {
                            if (keyTempProgrammed)
                            {
                                return AccessTypes.Get(currentKeyAccessTypes.A, AccessType.ON_OFF);
                            }
                            return AccessTypes.Get(currentKeyAccessTypes.A, AccessType.ON_Minus);
                        }
                        return AccessTypes.Get(currentKeyAccessTypes.A, AccessType.OFF_Minus);

                    default:
                        return AccessTypes.GetEmpty();
                }
            }

            // Non-dynamic keys return the group's entry as is, for every cylinder type.
            return currentKeyAccessTypes;
        }

        /// <summary>
        /// G1KeyLines are the keylines that, in G1 cliq, were key purg and have no data in the mechanical positions section
        /// In order to keep compatibility between systems, a keyline with no accesses on each cylinder must be created
        /// </summary>
        private void UpdateG1KeyLinesIfNeeded(List<int> updatedKeyLines)
        {
            // Creates a key line record for each mechanical position whose key line has neither a
            // stored transceiver record nor an entry in updatedKeyLines, with every cylinder group
            // slot set to Disabled and side B None.
            var observableCollection = new ObservableCollection<CylinderGroup>(ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(AdapterContext.IDSystem));
            // Records are created through the transceiver whether this runs after Save or after
            // Update.
            var transceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
            // This is a snapshot taken once. Records created inside this loop are added to it, so
            // repeated mechanical positions for one key line create one record.
            var currentTransceiverAccesses = new List<Accesses>(transceiver.GetAccessesBySystem(AdapterContext.IDSystem));

            int mechanicalPositionsCount = AdapterContext.ImportedData.MechanicalPositions.Count;
            for (int i = 0; i < mechanicalPositionsCount; i++)
            {
                var mechanicalPosition = AdapterContext.ImportedData.MechanicalPositions[i];
                // Mechanical positions whose PID has no translated key line ID are skipped.
                if (AdapterContext.ImportedData.Lookups.IDs.IDKeyLines.TryGetValue(mechanicalPosition.PID, out var idKeyLine))
                {
                    // Are there accesses for this keyline?
                    var accesses = currentTransceiverAccesses.FindAll(c => c.ID.KeyType == AccessesKeyType.KeyLine && c.ID.IDKey == idKeyLine);
                    if (accesses.Count == 0)
                    {
                        // There is no accesses for this keyline
                        bool already = false;
                        // A key line closed by Save or Update in this run counts as handled even
                        // when the transceiver snapshot holds no record for it.
                        int updatedKeyLinesCount = updatedKeyLines.Count;
                        for (int j = 0; j < updatedKeyLinesCount; j++)
                        {
                            if (updatedKeyLines[j] == idKeyLine)
                            {
                                already = true;
                                break;
                            }
                        }

                        if (!already)
                        {
                            // The new record holds only system, key type and ID when it is
                            // created; the cylinder group slots are set after CreateAccesses, on
                            // the same object, as in Save.
                            var newAccesses = new Accesses();
                            newAccesses.IDSystem = AdapterContext.IDSystem;
                            newAccesses.ID.KeyType = AccessesKeyType.KeyLine;
                            newAccesses.ID.IDKey = idKeyLine;
                            transceiver.CreateAccesses(newAccesses);
                            currentTransceiverAccesses.Add(newAccesses);

                            int observableCollectionCount = observableCollection.Count;
                            for (int j = 0; j < observableCollectionCount; j++)
                            {
                                CylinderGroup cylinderGroup = observableCollection[j];
                                newAccesses.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                            }
                        }
                    }
                }
            }
        }
    }
}
