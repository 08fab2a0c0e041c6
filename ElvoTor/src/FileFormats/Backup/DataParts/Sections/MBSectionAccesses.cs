/*
 * Copies one system's per-key access rows between the database and an XML backup, then repairs the
 * stored lockchart after the rows are written back. GetData reads every access row of the system
 * into MBSectionKeyAccesses entries. SaveData writes each entry back and then runs three repair
 * steps in a fixed order: CKey rows, then the key line, key group and electronic key hierarchy,
 * then cylinder job status. The hierarchy step rebuilds a row through FixAccesses, which hands
 * each cylinder cell to ProcessLockingCylinder or ProcessMechanicalCylinder and uses NeedsReset to
 * decide which existing cells it can keep. Writes go through transceivers, direct stored procedure
 * calls and services, so the caching services are reset between the steps that read them.
 */
namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    using ElvoTor.Actions.Interfaces;
    using ElvoTor.FileFormats.Backup.DataParts.Base;
    using ElvoTor.Managers.Database;
    using ElvoTor.Managers.Database.FieldIndexers;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.Database.Types;
    using ElvoTor.Managers.Languages;
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Transceivers.Interfaces;
    using ElvoTor.Types.Accesses;
    using ElvoTor.Types.CKeys;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.Types.Jobs;
    using ElvoTor.Types.Keys;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.SubModel.Accesses;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Xml.Serialization;
    using StoredProcedureNames = ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames;
    using ViewProgressTaskIDs = ElvoTor.UIModel.ViewProgressTasks.ViewProgressTaskIDs;

    /// <summary>
    /// Serialized as an Accesses element holding one KeyAccesses child per access row of the
    /// system.
    /// </summary>
    [XmlRoot("Accesses")]
    public class MBSectionAccesses : MBDataPart
    {
        /// <summary>
        /// Starts with an empty list so GetData and the XML deserializer can append to it;
        /// XmlSerializer needs this public parameterless constructor.
        /// </summary>
        public MBSectionAccesses() : base()
        {
            this.Accesses = new List<MBSectionKeyAccesses>();
        }

        /// <summary>
        /// Filled by GetData or by deserialization; SaveData walks it in list order.
        /// </summary>
        [XmlElement("KeyAccesses")]
        public List<MBSectionKeyAccesses> Accesses { get; set; }

        /// <summary>
        /// Loads every access row of the system and wraps each in a new MBSectionKeyAccesses, in
        /// the order the transceiver returns them. Entries are appended, so anything already in
        /// Accesses stays in front of them.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var accesses = AccessesTransceiver.GetAccessesBySystem(idSystem);

            for (int i = 0, count = accesses.Count; i < count; i++)
            {
                var access = accesses[i];
                var sectionAccess = new MBSectionKeyAccesses();
                // The same context is passed unchanged to every entry.
                sectionAccess.GetData(context, access);
                this.Accesses.Add(sectionAccess);
            }
        }

        /// <summary>
        /// Writes the entries back for idSystem, then repairs the stored data. The last repair step
        /// reads access rows through the accesses service, which FixLockchartAccesses resets at its
        /// end, so the steps run in this order.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            // Every entry is saved before any repair runs, because each repair step loads the
            // whole system's rows and would miss entries not yet written.
            for (int i = 0, count = this.Accesses.Count; i < count; i++)
            {
                this.Accesses[i].SaveData(context, idSystem);
            }

            // CKey rows are repaired first, over a direct database connection. The next step looks
            // up only key line, key group and electronic key rows, so it never rebuilds a CKey
            // row.
            this.FixCKeyAccesses(idSystem);

            // Rebuilds inconsistent key line, key group and electronic key rows, and ends by
            // resetting the accesses service that the next step reads from.
            this.FixLockchartAccesses(idSystem);

            // Runs last so it reads the repaired rows. It replaces Plus and Minus values only in
            // the cells of cylinders that have no cylinder jobs.
            this.FixCylinderJobElementStatus(idSystem);

            ServiceLocator.Current.GetService<ICylinderActions>().RemakeCylinderListPositions(true, idSystem);
        }

        /// <summary>
        /// Checks each key line, then each key group, then each electronic key against the cylinder
        /// groups and cylinders. A key's row is rebuilt through FixAccesses when it is missing or
        /// any cell fails the checks, and at most once per pass, since every trigger is followed by
        /// break. Key groups and electronic keys are compared with their key line's row, and
        /// electronic keys copy from their key group's row. The passes therefore run in this order,
        /// and the row list is reloaded between them. With shortcut set, the progress bar and text
        /// are updated for each key.
        /// </summary>
        public void FixLockchartAccesses(int idSystem, bool shortcut = false)
        {
            var accessesTransceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
            var cKeysTransceiver = ServiceLocator.Current.GetService<ICKeysTransceiver>();
            var keyLinesTransceiver = ServiceLocator.Current.GetService<IKeyLinesTransceiver>();
            var cylinderGroupsTransceiver = ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>();
            var cylindersTransceiver = ServiceLocator.Current.GetService<ICylindersTransceiver>();
            var keyGroupsTransceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();
            var electronicKeysTransceiver = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>();

            var viewProgressActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            var languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

            // These lists are loaded once; only access rows change during this method, so only
            // accesseses is reloaded later.
            var keyLines = new List<KeyLine>(keyLinesTransceiver.GetKeyLinesBySystem(idSystem));
            var keyGroups = new List<KeyGroup>(keyGroupsTransceiver.GetKeyGroupsBySystem(idSystem));
            var electronicKeys = new List<ElectronicKey>(electronicKeysTransceiver.GetElectronicKeysBySystem(idSystem));
            var cylinderGroups = new List<CylinderGroup>(cylinderGroupsTransceiver.GetCylinderGroupsBySystem(idSystem));
            var cylinders = new List<Cylinder>(cylindersTransceiver.GetCylindersBySystem(idSystem));
            var accesseses = new List<Accesses>(accessesTransceiver.GetAccessesBySystem(idSystem));

            bool cylinderAccessesProcessed = false;
            bool keyGroupAccessesProcessed = false;
            bool electronicKeyAccessesProcessed = false;

            int index = 0;
            // Formatting the localized template with the literal strings "{0}" and "{1}" puts
            // those placeholders back. The result is a template that each loop formats again, with
            // the element name and the running index.
            string progressMessage = string.Format(languageManager[DBLanguageFieldValues.LanguageFieldValues.LevelElements], "{0}", "{1}");
            if (shortcut)
            {
                // The bar runs from 0 to the number of key lines, and the text below reports the
                // 1-based index of the key being checked.
                viewProgressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.FixAccesses, 0, keyLines.Count, 0);
            }
            foreach (var keyLine in keyLines)
            {
                if (shortcut)
                {
                    index++;
                    viewProgressActions.SetProgressViewText(ViewProgressTaskIDs.FixAccesses, string.Format(progressMessage, languageManager[DBLanguageFieldValues.LanguageFieldValues.Keys], index, keyLines.Count));
                }
                cylinderAccessesProcessed = false;
                // Rows are matched by key type and key ID, and Find returns only the first match.
                var linkedAccesses = accesseses.Find(x => x.ID.KeyType == AccessesKeyType.KeyLine && x.ID.IDKey == keyLine.ID);
                if (linkedAccesses == null)
                {
                    // With no row at all, FixAccesses is called with null: nothing is deleted and
                    // every cell is built from defaults. For a key line, both key arguments are
                    // its own ID.
                    this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID);
                }
                else
                {
                    // Group cells are checked first. A group that holds cylinders must read
                    // (Disabled, None), and an empty group must read (None, None). For example, a
                    // group with CylinderQty 3 whose cell reads (OFF, None) fails at once and
                    // triggers the rebuild.
                    foreach (var cylinderGroup in cylinderGroups)
                    {
                        var access = linkedAccesses.GetAccess(cylinderGroup.AccessesIndex);
                        if (cylinderGroup.CylinderQty > 0)
                        {
                            if (access.A == AccessType.Disabled && access.B == AccessType.None)
                            {
                                continue;
                            }
                            else
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID);
                                cylinderAccessesProcessed = true;
                                break;
                            }
                        }
                        else
                        {
                            if (access.A != AccessType.None || access.B != AccessType.None)
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID);
                                cylinderAccessesProcessed = true;
                                break;
                            }
                        }
                    }
                    // Cylinder cells are checked only when every group cell passed.
                    if (!cylinderAccessesProcessed)
                    {
                        foreach (var cylinder in cylinders)
                        {
                            // NeedsReset also returns false for an empty key line cell, so this
                            // check only saves the call.
                            if (!linkedAccesses.GetAccess(cylinder.AccessesIndex).IsEmpty())
                            {
                                // The first cylinder whose cell fails rebuilds the row.
                                // FixAccesses then keeps every cell that passes NeedsReset and
                                // replaces only the failing ones with defaults.
                                if (this.NeedsReset(accesseses, linkedAccesses, AccessesKeyType.KeyLine, cylinder, keyLine.ID))
                                {
                                    this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The key line pass above may have created or recreated key line rows, and each key
            // group is checked against its key line row, so the list is reloaded here too.
            accesseses = new List<Accesses>(accessesTransceiver.GetAccessesBySystem(idSystem));

            if (shortcut)
            {
                viewProgressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.FixAccesses, 0, keyGroups.Count, 0);
            }
            index = 0;
            foreach (var keyGroup in keyGroups)
            {
                if (shortcut)
                {
                    index++;
                    viewProgressActions.SetProgressViewText(ViewProgressTaskIDs.FixAccesses, string.Format(progressMessage, languageManager[DBLanguageFieldValues.LanguageFieldValues.KeyGroups], index, keyGroups.Count));
                }
                keyGroupAccessesProcessed = false;
                // Group cells are checked exactly as for key lines. Cylinder cells are judged
                // against the row of the group's key line, keyGroup.IDKeyLine.
                var linkedAccesses = accesseses.Find(x => x.ID.KeyType == AccessesKeyType.KeyGroup && x.ID.IDKey == keyGroup.ID);
                if (linkedAccesses == null)
                {
                    // A missing key group row is built from defaults, and each cylinder whose key
                    // line cell is empty is left empty.
                    this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine);
                }
                else
                {
                    foreach (var cylinderGroup in cylinderGroups)
                    {
                        var access = linkedAccesses.GetAccess(cylinderGroup.AccessesIndex);
                        if (cylinderGroup.CylinderQty > 0)
                        {
                            if (access.A == AccessType.Disabled && access.B == AccessType.None)
                            {
                                continue;
                            }
                            else
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine);
                                keyGroupAccessesProcessed = true;
                                break;
                            }
                        }
                        else
                        {
                            if (access.A != AccessType.None || access.B != AccessType.None)
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine);
                                keyGroupAccessesProcessed = true;
                                break;
                            }
                        }
                    }
                    if (!keyGroupAccessesProcessed)
                    {
                        foreach (var cylinder in cylinders)
                        {
                            // Every cylinder cell goes to NeedsReset, empty ones included, where
                            // it is compared with the key line's cell for the same cylinder.
                            if (this.NeedsReset(accesseses, linkedAccesses, AccessesKeyType.KeyGroup, cylinder, keyGroup.IDKeyLine))
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine);
                                break;
                            }
                        }
                    }
                }
            }

            // Electronic keys take cells from their key group's row, so the key group rows rebuilt
            // above are reloaded before this pass.
            accesseses = new List<Accesses>(accessesTransceiver.GetAccessesBySystem(idSystem));

            if (shortcut)
            {
                viewProgressActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.FixAccesses, 0, electronicKeys.Count, 0);
            }
            index = 0;
            foreach (var electronicKey in electronicKeys)
            {
                if (shortcut)
                {
                    index++;
                    // Electronic keys are reported with the same Keys label as key lines.
                    viewProgressActions.SetProgressViewText(ViewProgressTaskIDs.FixAccesses, string.Format(progressMessage, languageManager[DBLanguageFieldValues.LanguageFieldValues.Keys], index, electronicKeys.Count));
                }
                electronicKeyAccessesProcessed = false;
                var linkedAccesses = accesseses.Find(x => x.ID.KeyType == AccessesKeyType.ElectronicKey && x.ID.IDKey == electronicKey.ID);
                if (linkedAccesses == null)
                {
                    // Electronic keys also pass their device type, which selects the OFF_OFF
                    // default and the two-part allowed values for dynamic keys. They also pass
                    // their key group, whose row supplies the cells that need resetting.
                    this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                }
                else
                {
                    foreach (var cylinderGroup in cylinderGroups)
                    {
                        var access = linkedAccesses.GetAccess(cylinderGroup.AccessesIndex);
                        if (cylinderGroup.CylinderQty > 0)
                        {
                            if (access.A == AccessType.Disabled && access.B == AccessType.None)
                            {
                                continue;
                            }
                            else
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                electronicKeyAccessesProcessed = true;
                                break;
                            }
                        }
                        else
                        {
                            if (access.A != AccessType.None || access.B != AccessType.None)
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                electronicKeyAccessesProcessed = true;
                                break;
                            }
                        }
                    }
                    if (!electronicKeyAccessesProcessed)
                    {
                        foreach (var cylinder in cylinders)
                        {
                            // NeedsReset compares the key type only with KeyLine, so passing
                            // KeyGroup here gives the same result as ElectronicKey would. The
                            // device type is what sets the allowed values.
                            if (this.NeedsReset(accesseses, linkedAccesses, AccessesKeyType.KeyGroup, cylinder, electronicKey.IDKeyLine, electronicKey.DeviceType))
                            {
                                this.FixAccesses(accesseses, linkedAccesses, cylinders, cylinderGroups, idSystem, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                break;
                            }
                        }
                    }
                }
            }
            // Rows were written through the transceivers, so the accesses service is reset; when
            // called from SaveData, FixCylinderJobElementStatus reads access rows through that
            // service next.
            ServiceLocator.Current.GetService<IAccessesService>().Reset(idSystem, false);
        }

        /// <summary>
        /// Makes sure every CKey other than OldMaster and Replacement has an access row whose
        /// cylinder cells match the key's type. It works over one database connection with stored
        /// procedures. A missing row is created and the rows are reloaded. The row is then
        /// rewritten in full if any cylinder cell fails the per-type check. The rewrite puts the
        /// key's ON value on every electronic side, so a CKeyOFF value there is not kept.
        /// </summary>
        public void FixCKeyAccesses(int idSystem)
        {
            var cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            var cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

            // All queries and writes below share this connection, which is disposed when the block
            // ends.
            using (var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                var cKeyFieldIndexer = new CKeyFieldIndexer();
                var cKeys = new ObservableCollection<CKey>();
                var cylinderGroupFieldIndexer = new CylinderGroupFieldIndexer();
                var cylinderGroups = new ObservableCollection<CylinderGroup>();
                var cylinderFieldIndexer = new CylinderFieldIndexer();
                var cylinders = new ObservableCollection<Cylinder>();
                var accessesFieldIndexer = new AccessesFieldIndexer();
                var accessesList = new List<Accesses>();

                var getCKeys = databaseConnection.CreateCommand(StoredProcedureNames.CKeys.GetCKeysBySystem);
                var getCKeysSystem = getCKeys.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                var getCKeysResult = getCKeys.ExecuteQuery(cKeyFieldIndexer);
                // CountRows gives the loop bound, Read takes the current row and NextRow advances,
                // so the loop from 1 runs exactly that many times. Each result is closed before
                // the next command.
                var getCKeysRows = getCKeysResult.CountRows();
                for (int i = 1; i <= getCKeysRows; i++)
                {
                    var cKey = cKeyFieldIndexer.Read(getCKeysResult);
                    cKeys.Add(cKey);
                    getCKeysResult.NextRow();
                }
                getCKeysResult.Close();

                var getCylinderGroups = databaseConnection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                // Each stored procedure uses its own name for the system parameter, so these names
                // follow each procedure's definition and differ from one another.
                var getCylinderGroupsSystem = getCylinderGroups.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                var getCylinderGroupsResult = getCylinderGroups.ExecuteQuery(cylinderGroupFieldIndexer);
                var getCylinderGroupsRows = getCylinderGroupsResult.CountRows();
                for (int i = 1; i <= getCylinderGroupsRows; i++)
                {
                    var cylinderGroup = cylinderGroupFieldIndexer.Read(getCylinderGroupsResult);
                    cylinderGroups.Add(cylinderGroup);
                    getCylinderGroupsResult.NextRow();
                }
                getCylinderGroupsResult.Close();

                var getCylinders = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                var getCylindersSystem = getCylinders.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, idSystem);
                var getCylindersResult = getCylinders.ExecuteQuery(cylinderFieldIndexer);
                var getCylindersRows = getCylindersResult.CountRows();
                for (int i = 1; i <= getCylindersRows; i++)
                {
                    var cylinder = cylinderFieldIndexer.Read(getCylindersResult);
                    cylinders.Add(cylinder);
                    getCylindersResult.NextRow();
                }
                getCylindersResult.Close();

                var getAccesses = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                var getAccessesSystem = getAccesses.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                var getAccessesResult = getAccesses.ExecuteQuery(accessesFieldIndexer);
                var getAccessesRows = getAccessesResult.CountRows();
                for (int i = 1; i <= getAccessesRows; i++)
                {
                    var access = accessesFieldIndexer.Read(getAccessesResult);
                    accessesList.Add(access);
                    getAccessesResult.NextRow();
                }
                getAccessesResult.Close();

                foreach (var cKey in cKeys)
                {
                    // OldMaster and Replacement keys are left alone: no row is created or checked
                    // for them.
                    if (cKey.Type != CKeyType.OldMaster && cKey.Type != CKeyType.Replacement)
                    {
                        var linkedAccesses = accessesList.Find(x => x.ID.IDKey == cKey.ID && x.ID.KeyType == AccessesKeyType.CKey);
                        if (linkedAccesses == null)
                        {
                            // The new row is created with an empty data array and takes the
                            // FirstIndex of the first loaded access row. With no access row in the
                            // system yet, it gets no window.
                            var createAccesses = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses);
                            var createAccessesSystem = createAccesses.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                            // The key's ID is passed in the @id_cylinder parameter, with the CKey
                            // type beside it.
                            var createAccessesID = createAccesses.AddParameter("@id_cylinder", DatabaseParameterFieldType.Integer, cKey.ID);
                            var createAccessesType = createAccesses.AddParameter("@id_type", DatabaseParameterFieldType.Byte, AccessesKeyType.CKey);
                            var createAccessesIndex = createAccesses.AddParameter("@first_index", DatabaseParameterFieldType.Integer, accessesList.FirstOrDefault()?.FirstIndex ?? ElvoTor.DataModel.Accesses.DummyIndex);
                            var createAccessesData = createAccesses.AddParameter("@access_data", DatabaseParameterFieldType.ByteArray, new byte[] { });

                            int createResult = createAccesses.Execute();
                            // The accesses service is reset after the direct insert. The local
                            // list is reloaded from the database, once for every created row, so
                            // the new row can be found.
                            ServiceLocator.Current.GetService<IAccessesService>().Reset(idSystem, forceReload: false);

                            accessesList.Clear();
                            var getReloadAccesses = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                            var getReloadAccessesSystem = getReloadAccesses.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                            getAccessesResult = getReloadAccesses.ExecuteQuery(accessesFieldIndexer);
                            getAccessesRows = getAccessesResult.CountRows();
                            for (int i = 1; i <= getAccessesRows; i++)
                            {
                                var access = accessesFieldIndexer.Read(getAccessesResult);
                                accessesList.Add(access);
                                getAccessesResult.NextRow();
                            }
                            getAccessesResult.Close();

                            linkedAccesses = accessesList.Find(x => x.ID.IDKey == cKey.ID && x.ID.KeyType == AccessesKeyType.CKey);
                            // If the insert left no row that can be found, the key is skipped
                            // rather than checked.
                            if (linkedAccesses == null)
                            {
                                continue;
                            }
                        }

                        // Becomes true at the first failing cylinder; the if inside the loop then
                        // skips every remaining cylinder.
                        var needsReset = false;

                        // The key's ON value: Master, SubMaster and Normal each map to their own
                        // ON value. Any other type keeps None, which the checks below then treat
                        // as the expected value.
                        var TypeA = AccessType.None;
                        if (cKey.Type == CKeyType.Master)
                        {
                            TypeA = AccessType.MasterCKeyON;
                        }
                        if (cKey.Type == CKeyType.SubMaster)
                        {
                            TypeA = AccessType.SubMasterCKeyON;
                        }
                        if (cKey.Type == CKeyType.Normal)
                        {
                            TypeA = AccessType.NormalCKeyON;
                        }

                        foreach (var cylinder in cylinders)
                        {
                            if (!needsReset)
                            {
                                var linkedAccess = linkedAccesses.GetAccess(cylinder.AccessesIndex);
                                switch (cylinder.Type)
                                {
                                    // Each electronic side must hold TypeA or CKeyOFF, a
                                    // mechanical side must hold CKeyOFF, and a missing side must
                                    // hold None. For example, for a Master key on an E_ cylinder,
                                    // (MasterCKeyON, None) passes, while (CKeyOFF, Disabled)
                                    // fails.
                                    case CylinderType.E_:
                                        if ((linkedAccess.A == TypeA || linkedAccess.A == AccessType.CKeyOFF) && linkedAccess.B == AccessType.None)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            needsReset = true;
                                            continue;
                                        }
                                    case CylinderType._E:
                                        if ((linkedAccess.B == TypeA || linkedAccess.B == AccessType.CKeyOFF) && linkedAccess.A == AccessType.None)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            needsReset = true;
                                            continue;
                                        }
                                    case CylinderType.EM:
                                        if ((linkedAccess.A == TypeA || linkedAccess.A == AccessType.CKeyOFF) && linkedAccess.B == AccessType.CKeyOFF)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            needsReset = true;
                                            continue;
                                        }
                                    case CylinderType.ME:
                                        if ((linkedAccess.B == TypeA || linkedAccess.B == AccessType.CKeyOFF) && linkedAccess.A == AccessType.CKeyOFF)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            needsReset = true;
                                            continue;
                                        }
                                    case CylinderType.EE:
                                        if ((linkedAccess.A == TypeA || linkedAccess.A == AccessType.CKeyOFF) && (linkedAccess.B == TypeA || linkedAccess.B == AccessType.CKeyOFF))
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            needsReset = true;
                                            continue;
                                        }
                                    // A None-type cylinder fails only when both sides are set; a
                                    // value on one side alone is accepted.
                                    case CylinderType.None:
                                        if (linkedAccess.A != AccessType.None && linkedAccess.B != AccessType.None)
                                        {
                                            needsReset = true;
                                            continue;
                                        }
                                        continue;
                                    // Purely mechanical cylinders, and any type not listed, never
                                    // trigger a rewrite.
                                    case CylinderType.MM:
                                    case CylinderType.M_:
                                    case CylinderType._M:
                                        continue;
                                    default:
                                        continue;
                                }
                            }
                        }

                        if (needsReset)
                        {
                            // The rewrite starts from a new row. Groups get (Disabled, None)
                            // whatever their cylinder count, and every cylinder is cleared to
                            // (None, None). Each cylinder then gets its type's pattern, with
                            // CKeyOFF only on mechanical sides. For example, a SubMaster key on an
                            // EM cylinder ends as (SubMasterCKeyON, CKeyOFF).
                            var linkedAccess = new Accesses();
                            linkedAccess.IDSystem = idSystem;
                            linkedAccess.ID = new AccessesID(AccessesKeyType.CKey, cKey.ID);
                            foreach (var cylinderGroup in cylinderGroups)
                            {
                                linkedAccess.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                            }
                            foreach (var cylinder in cylinders)
                            {
                                linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                            }
                            foreach (var cylinder in cylinders)
                            {
                                switch (cylinder.Type)
                                {
                                    case CylinderType.E_:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(TypeA, AccessType.None));
                                        break;
                                    case CylinderType._E:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, TypeA));
                                        break;
                                    case CylinderType.EM:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(TypeA, AccessType.CKeyOFF));
                                        break;
                                    case CylinderType.ME:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.CKeyOFF, TypeA));
                                        break;
                                    case CylinderType.EE:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(TypeA, TypeA));
                                        break;
                                    case CylinderType.None:
                                    case CylinderType.MM:
                                    case CylinderType.M_:
                                    case CylinderType._M:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                                        break;
                                    default:
                                        linkedAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                                        break;
                                }
                            }
                            // The rewritten row is stored under the same system, key ID and CKey
                            // type. Its data is sent as one byte per entry of AccessesData,
                            // through ConvertToByteArray.
                            var updateAccess = databaseConnection.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);
                            var updateAccessSystem = updateAccess.AddParameter("@id_system", DatabaseParameterFieldType.Integer, linkedAccess.IDSystem);
                            var updateAccessID = updateAccess.AddParameter("@id_cylinder", DatabaseParameterFieldType.Integer, linkedAccess.ID.IDKey);
                            var updateAccessType = updateAccess.AddParameter("@id_type", DatabaseParameterFieldType.Byte, linkedAccess.ID.KeyType);
                            var updateAccessIndex = updateAccess.AddParameter("@first_index", DatabaseParameterFieldType.Integer, linkedAccess.FirstIndex);
                            var updateAccessData = updateAccess.AddParameter("@access_data", DatabaseParameterFieldType.ByteArray, this.ConvertToByteArray(linkedAccess.AccessesData));

                            int updateResult = updateAccess.Execute();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets each cylinder's JobElementStatus from its cylinder jobs. Pending takes precedence
        /// over Planned. A cylinder with no cylinder jobs at all gets None, after its cells in
        /// every access row are cleaned of Plus and Minus values. A cylinder whose cylinder jobs
        /// are neither Pending nor Planned is left unchanged. The cylinders service is reset with
        /// forceReload before loading and again at the end, together with the lockchart list
        /// service.
        /// </summary>
        public void FixCylinderJobElementStatus(int idSystem, bool shortcut = false)
        {
            var viewProgressActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            ServiceLocator.Current.GetService<ICylindersService>().Reset(idSystem, forceReload: true);

            var cylinders = new List<Cylinder>(ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(idSystem));
            var cylinderJobs = new List<Job>(ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(idSystem));
            // When called from SaveData, these rows come through the service that
            // FixLockchartAccesses reset at its end.
            var accesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesBySystem(idSystem);

            foreach (var cylinder in cylinders)
            {
                // Each FindAll scans the full job list, so the cost grows with cylinders times
                // jobs. Only jobs whose element is a cylinder count.
                if (cylinderJobs.FindAll(x => x.Cylinder.ID == cylinder.ID && x.Status == JobStatus.Pending && x.ElementType == JobElement.Cylinder).Count > 0)
                {
                    // Any pending cylinder job marks the cylinder Pending, even if it also has
                    // planned jobs.
                    cylinder.JobElementStatus = JobElementStatus.CylinderPending;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                }
                else if (cylinderJobs.FindAll(x => x.Cylinder.ID == cylinder.ID && x.Status == JobStatus.Planned && x.ElementType == JobElement.Cylinder).Count > 0)
                {
                    // Reached only when the cylinder has no pending cylinder job.
                    cylinder.JobElementStatus = JobElementStatus.CylinderPlanned;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                }
                else if (cylinderJobs.FindAll(x => x.Cylinder.ID == cylinder.ID && x.ElementType == JobElement.Cylinder).Count == 0)
                {
                    // Runs only for cylinders with no cylinder jobs. Each access row's cell for
                    // this cylinder is checked, and a row is saved only when its cell needs
                    // changing.
                    for (int accessIndex = 0; accessIndex < accesses.Count; accessIndex++)
                    {
                        var access = accesses[accessIndex];
                        var linkedAccessAB = access.GetAccess(cylinder.AccessesIndex);
                        if (this.AccessTypeNeedsFix(linkedAccessAB.A) || this.AccessTypeNeedsFix(linkedAccessAB.B))
                        {
                            // Both sides are mapped even when only one needed it, because
                            // GetFixedAccessType returns other values unchanged. For example,
                            // (ON_Plus, None) becomes (ON_OFF, None).
                            linkedAccessAB.A = this.GetFixedAccessType(linkedAccessAB.A);
                            linkedAccessAB.B = this.GetFixedAccessType(linkedAccessAB.B);
                            access.SetAccess(cylinder.AccessesIndex, linkedAccessAB);
                            ServiceLocator.Current.GetService<IAccessesService>().UpdateAccesses(access);
                        }
                    }

                    // Set only after every access row's cell for this cylinder has been checked.
                    cylinder.JobElementStatus = JobElementStatus.None;
                    ServiceLocator.Current.GetService<ICylindersService>().UpdateCylinder(cylinder);
                }
            }

            // With shortcut set, the FixAccesses progress view is closed here, after the last
            // status update.
            if (shortcut)
            {
                viewProgressActions.CloseViewProgress(ViewProgressTaskIDs.FixAccesses);
            }

            ServiceLocator.Current.GetService<ICylinderListLockchartService>().Reset(idSystem, true);
            ServiceLocator.Current.GetService<ICylindersService>().Reset(idSystem, forceReload: true);
        }

        /// <summary>
        /// Lists exactly the ten values that GetFixedAccessType rewrites: Plus, Minus, and every
        /// two-part value whose second half is Plus or Minus. Values such as Minus_ON or Plus_OFF,
        /// whose Plus or Minus is only in the first half, are not included.
        /// </summary>
        private bool AccessTypeNeedsFix(AccessType accessType)
        {
            switch (accessType)
            {
                case AccessType.Plus:
                case AccessType.Minus:
                case AccessType.OFF_Minus:
                case AccessType.OFF_Plus:
                case AccessType.ON_Minus:
                case AccessType.ON_Plus:
                case AccessType.Minus_Minus:
                case AccessType.Minus_Plus:
                case AccessType.Plus_Minus:
                case AccessType.Plus_Plus:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces a trailing Minus with ON and a trailing Plus with OFF, and keeps the first
        /// half, so Minus_Plus becomes Minus_OFF and Plus becomes OFF. No result is one of the ten
        /// inputs, so mapping twice changes nothing. Values outside the ten come back unchanged.
        /// </summary>
        private AccessType GetFixedAccessType(AccessType accessType)
        {
            switch (accessType)
            {
                case AccessType.Minus_Minus:
                    accessType = AccessType.Minus_ON;
                    break;
                case AccessType.ON_Minus:
                    accessType = AccessType.ON_ON;
                    break;
                case AccessType.Minus_Plus:
                    accessType = AccessType.Minus_OFF;
                    break;
                case AccessType.ON_Plus:
                    accessType = AccessType.ON_OFF;
                    break;
                case AccessType.Plus_Minus:
                    accessType = AccessType.Plus_ON;
                    break;
                case AccessType.OFF_Minus:
                    accessType = AccessType.OFF_ON;
                    break;
                case AccessType.Plus_Plus:
                    accessType = AccessType.Plus_OFF;
                    break;
                case AccessType.OFF_Plus:
                    accessType = AccessType.OFF_OFF;
                    break;
                case AccessType.Plus:
                    accessType = AccessType.OFF;
                    break;
                case AccessType.Minus:
                    accessType = AccessType.ON;
                    break;
            }
            return accessType;
        }

        /// <summary>
        /// Returns true when the cylinder's cell in the given row breaks the rules for its cylinder
        /// type. An electronic side must hold an allowed value, a mechanical side Disabled, and a
        /// missing side None. The allowed values are the four single values for key lines and
        /// ordinary keys, or the sixteen two-part values for dynamic keys. A planned cylinder also
        /// accepts None and Disabled. The key type is compared only with KeyLine.
        /// </summary>
        private bool NeedsReset(List<Accesses> allAccesses, Accesses access, AccessesKeyType accessKeyType, Cylinder cylinder, int idKeyLine, KeyDeviceType deviceType = KeyDeviceType.None)
        {
            int idSystem = access.IDSystem;
            var accessesTransceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
            var cylinderAccessAB = access.GetAccess(cylinder.AccessesIndex);
            // An empty cell on a planned cylinder is accepted for any key type.
            if (cylinderAccessAB == AccessTypes.GetEmpty() && cylinder.Status == CylinderStatus.Planned)
            {
                return false;
            }
            // A key line may leave any cylinder empty.
            if (accessKeyType == AccessesKeyType.KeyLine)
            {
                if (access.GetAccess(cylinder.AccessesIndex).IsEmpty())
                {
                    return false;
                }
            }
            // Rows below a key line are compared with the row for idKeyLine, which must be in
            // allAccesses. The key line pass creates a row for each key line, and the callers
            // reload the list after it. Where the key line's cell is empty and the cylinder is not
            // planned, the result is true exactly when this row's cell is not empty. A planned
            // cylinder falls through to the type checks.
            if (accessKeyType != AccessesKeyType.KeyLine)
            {
                if (allAccesses.Find(x => x.ID.KeyType == AccessesKeyType.KeyLine && x.ID.IDKey == idKeyLine).GetAccess(cylinder.AccessesIndex).IsEmpty())
                {
                    if (cylinder.Status != CylinderStatus.Planned)
                    {
                        return !cylinderAccessAB.IsEmpty();
                    }
                }
            }
            var allow = new List<AccessType>();
            if (accessKeyType == AccessesKeyType.KeyLine)
            {
                allow = new List<AccessType>() { AccessType.Plus, AccessType.Minus, AccessType.OFF, AccessType.ON };
            }
            else if (deviceType == KeyDeviceType.DynamicKey)
            {
                // Dynamic keys accept all sixteen two-part combinations of OFF, ON, Minus and Plus
                // on an electronic side, but not the single values.
                allow = new List<AccessType>() { AccessType.OFF_ON, AccessType.OFF_OFF, AccessType.OFF_Minus, AccessType.OFF_Plus, AccessType.ON_ON, AccessType.ON_OFF, AccessType.ON_Minus, AccessType.ON_Plus, AccessType.Minus_ON, AccessType.Minus_OFF, AccessType.Minus_Minus, AccessType.Minus_Plus, AccessType.Plus_ON, AccessType.Plus_Minus, AccessType.Plus_Plus, AccessType.Plus_OFF };
            }
            else
            {
                allow = new List<AccessType>() { AccessType.Plus, AccessType.Minus, AccessType.OFF, AccessType.ON };
            }
            // For a planned cylinder, None and Disabled are also accepted on an electronic side.
            if (cylinder.Status == CylinderStatus.Planned)
            {
                allow.Add(AccessType.None);
                allow.Add(AccessType.Disabled);
            }
            // Take a key group row on a non-planned E_ cylinder whose key line cell is set. (ON,
            // None) passes. (ON, Disabled) fails, because the missing B side must be None.
            // (Disabled, None) fails, because Disabled is not allowed.
            switch (cylinder.Type)
            {
                case CylinderType.EE:
                    return !allow.Contains(cylinderAccessAB.A) || !allow.Contains(cylinderAccessAB.B);
                case CylinderType.EM:
                    return !allow.Contains(cylinderAccessAB.A) || cylinderAccessAB.B != AccessType.Disabled;
                case CylinderType.E_:
                    return !allow.Contains(cylinderAccessAB.A) || cylinderAccessAB.B != AccessType.None;
                case CylinderType.ME:
                    return cylinderAccessAB.A != AccessType.Disabled || !allow.Contains(cylinderAccessAB.B);
                case CylinderType.MM:
                    return cylinderAccessAB.A != AccessType.Disabled || cylinderAccessAB.B != AccessType.Disabled;
                case CylinderType.M_:
                    return cylinderAccessAB.A != AccessType.Disabled || cylinderAccessAB.B != AccessType.None;
                case CylinderType._E:
                    return cylinderAccessAB.A != AccessType.None || !allow.Contains(cylinderAccessAB.B);
                case CylinderType._M:
                    return cylinderAccessAB.A != AccessType.None || cylinderAccessAB.B != AccessType.Disabled;
                // A None-type cylinder is checked like EE: both sides must hold allowed values.
                case CylinderType.None:
                    return !allow.Contains(cylinderAccessAB.A) || !allow.Contains(cylinderAccessAB.B);
                // Any other type must read (None, None).
                default:
                    return cylinderAccessAB.A != AccessType.None || cylinderAccessAB.B != AccessType.None;
            }
        }

        /// <summary>
        /// Replaces a key's access row: deletes the old row if one is given, creates a new row for
        /// the same key type and ID, fills every group and cylinder cell, and stores it with
        /// UpdateAccesses. Group cells are recomputed from CylinderQty. Each cylinder cell is kept
        /// from the old row when NeedsReset accepts it. Otherwise it gets a default or, for an
        /// electronic key, a value derived from its key group's cell. Old cells are read from the
        /// Accesses object in memory, so deleting the stored row first does not lose them.
        /// </summary>
        private void FixAccesses(List<Accesses> allAccesses, Accesses accesses, List<Cylinder> cylinders, List<CylinderGroup> cylinderGroups, int idSystem, AccessesKeyType accessKeyType, int idKey, int idKeyLine, KeyDeviceType deviceType = KeyDeviceType.None, int idKeyGroup = 0)
        {
            int idSystem2 = idSystem;
            var accessesTransceiver = ServiceLocator.Current.GetService<IAccessesTransceiver>();
            if (accesses != null)
            {
                accesses.IDSystem = idSystem2;
                accessesTransceiver.DeleteAccesses(accesses);
            }
            var newAccesses = new Accesses();
            newAccesses.IDSystem = idSystem2;
            newAccesses.ID = new AccessesID(accessKeyType, idKey);
            // The row is created before its cells are set; its data is written by the
            // UpdateAccesses call at the end.
            accessesTransceiver.CreateAccesses(newAccesses);
            // The value for an open electronic side: dynamic keys use the two-part OFF_OFF, every
            // other key OFF.
            var cylinderOpenAccess = deviceType == KeyDeviceType.DynamicKey ? AccessType.OFF_OFF : AccessType.OFF;
            // Every group and cylinder cell is first set empty. The group cells are then set
            // again: Disabled for a group that holds cylinders, empty for an empty group.
            foreach (var cylinderGroup in cylinderGroups)
            {
                newAccesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
            }
            foreach (var cylinder in cylinders)
            {
                newAccesses.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());
            }
            foreach (var cylinderGroup in cylinderGroups)
            {
                if (cylinderGroup.CylinderQty > 0)
                {
                    newAccesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Disabled));
                }
                else
                {
                    newAccesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                }
            }
            foreach (var cylinder in cylinders)
            {
                // A key line copies each empty cell of its old row unchanged, so the rebuild never
                // puts a value on a cylinder where that cell was empty.
                if (accessKeyType == AccessesKeyType.KeyLine && accesses != null)
                {
                    if (accesses.GetAccess(cylinder.AccessesIndex).IsEmpty())
                    {
                        newAccesses.SetAccess(cylinder.AccessesIndex, accesses.GetAccess(cylinder.AccessesIndex));
                        continue;
                    }
                }
                if (accessKeyType != AccessesKeyType.KeyLine)
                {
                    // For key groups and electronic keys, a cylinder that the key line's row
                    // leaves empty stays empty, whatever the old row held. The key line row is
                    // looked up in allAccesses, so that list must already hold the current key
                    // line rows.
                    if (allAccesses.Find(x => x.ID.KeyType == AccessesKeyType.KeyLine && x.ID.IDKey == idKeyLine).GetAccess(cylinder.AccessesIndex).IsEmpty())
                    {
                        newAccesses.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());
                        continue;
                    }
                }
                // Cylinders with an electronic side go to ProcessLockingCylinder with the open
                // value. None and mechanical-only types go to ProcessMechanicalCylinder. Unknown
                // types are left empty.
                switch (cylinder.Type)
                {
                    case CylinderType.EM:
                    case CylinderType.ME:
                    case CylinderType.EE:
                    case CylinderType._E:
                    case CylinderType.E_:
                        ProcessLockingCylinder(allAccesses, accesses, accessKeyType, idKeyGroup, idKeyLine, cylinder.Type, cylinder, newAccesses, cylinderOpenAccess, deviceType);
                        break;
                    case CylinderType.None:
                    case CylinderType.MM:
                    case CylinderType.M_:
                    case CylinderType._M:
                        ProcessMechanicalCylinder(allAccesses, accesses, accessKeyType, idKeyGroup, idKeyLine, cylinder.Type, cylinder, newAccesses, deviceType);
                        break;
                    default:
                        newAccesses.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());
                        break;
                }
            }
            // All cells are stored in this single update after the loop.
            accessesTransceiver.UpdateAccesses(newAccesses);
        }

        /// <summary>
        /// Sets the cell of a cylinder of type None, M_, _M or MM. The old cell is kept unless the
        /// row is new or NeedsReset rejects it. In that case an electronic key copies its key
        /// group's cell as it is. Any other key gets the type's default: Disabled on each
        /// mechanical side, None on a missing side, and an empty cell for type None.
        /// </summary>
        private void ProcessMechanicalCylinder(List<Accesses>allAccesses, Accesses accesses, AccessesKeyType accessKeyType, int idKeyGroup, int idKeyLine, CylinderType cylinderType, Cylinder cylinder, Accesses toSave, KeyDeviceType deviceType = KeyDeviceType.None)
        {
            var cylinderDefaultAccess = AccessTypes.GetEmpty();
            if (cylinderType == CylinderType.M_)
            {
                cylinderDefaultAccess = new AccessTypes(AccessType.Disabled, AccessType.None);
            }

            if (cylinderType == CylinderType._M)
            {
                cylinderDefaultAccess = new AccessTypes(AccessType.None, AccessType.Disabled);
            }

            if (cylinderType == CylinderType.MM)
            {
                cylinderDefaultAccess = new AccessTypes(AccessType.Disabled, AccessType.Disabled);
            }

            if (cylinderType == CylinderType.None)
            {
                cylinderDefaultAccess = AccessTypes.GetEmpty();
            }

            if (accesses == null || this.NeedsReset(allAccesses, accesses, accessKeyType, cylinder, idKeyLine, deviceType))
            {
                if (accessKeyType == AccessesKeyType.ElectronicKey)
                {
                    // The key group row for idKeyGroup must be in allAccesses. Its cell is copied
                    // without the Minus and Plus conversion that ProcessLockingCylinder applies.
                    toSave.SetAccess(cylinder.AccessesIndex, allAccesses.Find(x => x.ID.KeyType == AccessesKeyType.KeyGroup && x.ID.IDKey == idKeyGroup).GetAccess(cylinder.AccessesIndex));
                }
                else
                {
                    toSave.SetAccess(cylinder.AccessesIndex, cylinderDefaultAccess);
                }
            }
            else
            {
                toSave.SetAccess(cylinder.AccessesIndex, accesses.GetAccess(cylinder.AccessesIndex));
            }
        }

        /// <summary>
        /// Sets the cell of a cylinder with an electronic side (E_, _E, EM, ME, EE). The default
        /// puts accessTypeOpen on each electronic side, Disabled on a mechanical side and None on a
        /// missing side. The old cell is kept when the row exists and NeedsReset accepts it.
        /// Otherwise a key line or key group gets the default, and an electronic key derives its
        /// cell from its key group's cell.
        /// </summary>
        private void ProcessLockingCylinder(List<Accesses> allAccesses, Accesses accesses, AccessesKeyType accessKeyType, int idKeyGroup, int idKeyLine, CylinderType cylinderType, Cylinder cylinder, Accesses toSave, AccessType accessTypeOpen, KeyDeviceType deviceType = KeyDeviceType.None)
        {
            var cylinderDefaultAccess = AccessTypes.GetEmpty();
            if (cylinderType == CylinderType.E_)
            {
                cylinderDefaultAccess = new AccessTypes(accessTypeOpen, AccessType.None);
            }

            if (cylinderType == CylinderType._E)
            {
                cylinderDefaultAccess = new AccessTypes(AccessType.None, accessTypeOpen);
            }

            if (cylinderType == CylinderType.EM)
            {
                cylinderDefaultAccess = new AccessTypes(accessTypeOpen, AccessType.Disabled);
            }

            if (cylinderType == CylinderType.ME)
            {
                cylinderDefaultAccess = new AccessTypes(AccessType.Disabled, accessTypeOpen);
            }

            if (cylinderType == CylinderType.EE)
            {
                cylinderDefaultAccess = new AccessTypes(accessTypeOpen, accessTypeOpen);
            }

            if (accesses == null || this.NeedsReset(allAccesses, accesses, accessKeyType, cylinder, idKeyLine, deviceType))
            {
                if (accessKeyType == AccessesKeyType.ElectronicKey)
                {
                    // Requires the key group row for idKeyGroup in allAccesses. The key group pass
                    // runs before the electronic key pass, and the list is reloaded between them.
                    var accessForSave = allAccesses.Find(x => x.ID.KeyType == AccessesKeyType.KeyGroup && x.ID.IDKey == idKeyGroup).GetAccess(cylinder.AccessesIndex);

                    // On each electronic side of the group's cell, Minus becomes ON and Plus
                    // becomes OFF. Mechanical and missing sides, and all other values, stay as
                    // they are.
                    if (cylinderType == CylinderType.E_ || cylinderType == CylinderType.EM)
                    {
                        if (accessForSave.A == AccessType.Minus)
                        {
                            accessForSave.A = AccessType.ON;
                        }
                        if (accessForSave.A == AccessType.Plus)
                        {
                            accessForSave.A = AccessType.OFF;
                        }
                    }
                    if (cylinderType == CylinderType._E || cylinderType == CylinderType.ME)
                    {
                        if (accessForSave.B == AccessType.Minus)
                        {
                            accessForSave.B = AccessType.ON;
                        }
                        if (accessForSave.B == AccessType.Plus)
                        {
                            accessForSave.B = AccessType.OFF;
                        }
                    }

                    if (cylinderType == CylinderType.EE)
                    {
                        if (accessForSave.A == AccessType.Minus)
                        {
                            accessForSave.A = AccessType.ON;
                        }
                        if (accessForSave.A == AccessType.Plus)
                        {
                            accessForSave.A = AccessType.OFF;
                        }
                        if (accessForSave.B == AccessType.Minus)
                        {
                            accessForSave.B = AccessType.ON;
                        }
                        if (accessForSave.B == AccessType.Plus)
                        {
                            accessForSave.B = AccessType.OFF;
                        }
                    }

                    // A dynamic key needs two-part values, so ON becomes ON_ON and OFF becomes
                    // OFF_OFF on the electronic side. For E_, _E, EM and ME, any other value there
                    // replaces the whole cell with the default. For example, a group cell (Plus,
                    // Disabled) on an EM cylinder becomes (OFF, Disabled) above, then (OFF_OFF,
                    // Disabled) here.
                    if (deviceType == KeyDeviceType.DynamicKey)
                    {
                        if (cylinderType == CylinderType.E_)
                        {
                            if (accessForSave.A == AccessType.ON)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.None));
                            }
                            else if(accessForSave.A == AccessType.OFF)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.None));
                            }
                            else
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, cylinderDefaultAccess);
                            }
                        }
                        if (cylinderType == CylinderType._E)
                        {
                            if (accessForSave.B == AccessType.ON)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.ON_ON));
                            }
                            else if (accessForSave.B == AccessType.OFF)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.OFF_OFF));
                            }
                            else
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, cylinderDefaultAccess);
                            }
                        }
                        if (cylinderType == CylinderType.EM)
                        {
                            if (accessForSave.A == AccessType.ON)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.Disabled));
                            }
                            else if (accessForSave.A == AccessType.OFF)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.Disabled));
                            }
                            else
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, cylinderDefaultAccess);
                            }
                        }
                        if (cylinderType == CylinderType.ME)
                        {
                            if (accessForSave.B == AccessType.ON)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.ON_ON));
                            }
                            else if (accessForSave.B == AccessType.OFF)
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.OFF_OFF));
                            }
                            else
                            {
                                toSave.SetAccess(cylinder.AccessesIndex, cylinderDefaultAccess);
                            }
                        }
                        if (cylinderType == CylinderType.EE)
                        {
                            // For EE each side is converted on its own, starting from the default,
                            // which is OFF_OFF on both sides for a dynamic key. A side whose group
                            // value is neither ON nor OFF keeps OFF_OFF, so a group cell (ON,
                            // Disabled) gives (ON_ON, OFF_OFF).
                            var accessForSaveDynamic = cylinderDefaultAccess;
                            if (accessForSave.A == AccessType.ON)
                            {
                                accessForSaveDynamic.A = AccessType.ON_ON;
                            }
                            if (accessForSave.A == AccessType.OFF)
                            {
                                accessForSaveDynamic.A = AccessType.OFF_OFF;
                            }
                            if (accessForSave.B == AccessType.ON)
                            {
                                accessForSaveDynamic.B = AccessType.ON_ON;
                            }
                            if (accessForSave.B == AccessType.OFF)
                            {
                                accessForSaveDynamic.B = AccessType.OFF_OFF;
                            }
                            toSave.SetAccess(cylinder.AccessesIndex, accessForSaveDynamic);
                        }
                    }
                    else
                    {
                        // Other electronic keys store the group's cell after the Minus and Plus
                        // conversion.
                        toSave.SetAccess(cylinder.AccessesIndex, accessForSave);
                    }
                }
                else
                {
                    // Key lines and key groups fall back to the type default.
                    toSave.SetAccess(cylinder.AccessesIndex, cylinderDefaultAccess);
                }
            }
            else
            {
                // A cell that NeedsReset accepts is copied from the old row unchanged.
                toSave.SetAccess(cylinder.AccessesIndex, accesses.GetAccess(cylinder.AccessesIndex));
            }
        }

        /// <summary>
        /// Turns the row's AccessType array into the byte array the stored procedure takes, one
        /// byte per entry in the same order. An empty array gives an empty result.
        /// </summary>
        private byte[] ConvertToByteArray (AccessType[] accessTypes)
        {
            byte[] result = new byte[accessTypes.Length];
            for (int i = 0, count = result.Length; i < count; i++)
            {
                // The stored byte matches the enum's numeric value only when that value fits in a
                // byte. In an unchecked context, a larger value keeps just its low 8 bits.
                result[i] = (byte) accessTypes[i];
            }
            return result;
        }

    }
}
