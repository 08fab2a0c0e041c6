/*
 * Holds two database updates that work only through the connection passed to Execute. Update 1139
 * goes through every system ID returned by a stored query and, for each system, loads its key
 * lines, key groups, electronic keys, cylinders, cylinder groups and access records through stored
 * procedures. It then compares each key line's stored rights with a fixed default pair per
 * cylinder group and per cylinder type. If any key line in that system differs, each flagged key
 * line gets a new access record filled with those defaults, written back through the
 * UpdateAccesses procedure. Update 1137 runs one stored query text.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Pairs this class with update number 1139 and its description; the class name and the number
    /// given here agree.
    /// </summary>
    [ElvoTor.Managers.DBUpdates.Utils.DBUpdateInformation(1139, "Update cylinder group accesses from CKey Lockchart")]
    public class DBUpdate_1139 : ElvoTor.Managers.DBUpdates.DataModel.Base.DBUpdateBase
    {
        public DBUpdate_1139()
        {
        }

        /// <summary>
        /// Works system by system: every collection for one system is loaded, checked and, where
        /// needed, rewritten before the next system ID is taken. Work for one system does not read
        /// any collection from another, so systems are handled independently.
        /// </summary>
        public override void Execute(ElvoTor.Managers.Database.Interfaces.IDatabaseConnection connection)
        {
            ElvoTor.Services.Interfaces.IAccessesService accessesService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IAccessesService>();
            ElvoTor.Services.Interfaces.ICKeysService cKeysService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>();
            ElvoTor.Services.Interfaces.ICylinderGroupsService cylinderGroupsService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylinderGroupsService>();
            // The query text comes from the string table. Column 0 of each row is read as the
            // system ID and column 1 as a string.
            ElvoTor.Managers.Database.Interfaces.IDatabaseRows systemRows = connection.CreateQuery(StringTable.Get(604724)).ExecuteQuery();
            int systemCount = systemRows.CountRows();
            System.Collections.Generic.List<int> systemIds = new System.Collections.Generic.List<int>();
            // Each pass reads the current row before calling NextRow, so the loop relies on the
            // reader starting on the first row. Exactly systemCount rows are read; a count of 0
            // leaves systemIds empty and the method then does nothing.
            for (int i = 0; i < systemCount; i++)
            {
                int integer = systemRows.GetInteger(0);
                string text = systemRows.GetString(1).Trim();
                systemIds.Add(integer);
                systemRows.NextRow();
            }
            // The reader is closed before any per-system command is created. The IDs are already
            // held in memory, so no reader is left open while later commands run on the same
            // connection.
            systemRows.Close();
            // From here on, systemCount holds the number of collected system IDs rather than the row
            // count, which may differ if the reader returned fewer rows than it reported.
            systemCount = systemIds.Count;
            // Each pass rebuilds all six collections from scratch for idsystem, so nothing loaded
            // for one system carries over to the next.
            for (int j = 0; j < systemCount; j++)
            {
                int idsystem = systemIds[j];
                // The same indexer instance that is handed to ExecuteQuery is later used to Read
                // every row of that result. Each of the six loads below follows this pattern: a
                // stored procedure, a system ID parameter, a counted read loop, then Close.
                ElvoTor.Managers.Database.FieldIndexers.KeyLineFieldIndexer keyLineFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.KeyLineFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyLine> keyLines = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyLine>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand keyLinesCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand keyLinesIdSystemParameter = keyLinesCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows keyLineRows = keyLinesCommand.ExecuteQuery(keyLineFieldIndexer);
                int keyLineCount = keyLineRows.CountRows();
                // k runs from 1 to keyLineCount inclusive, so exactly keyLineCount rows are read.
                // For example, a count of 3 reads rows 1, 2 and 3 and calls NextRow three times; a
                // count of 0 reads nothing.
                for (int k = 1; k <= keyLineCount; k++)
                {
                    ElvoTor.DataModel.KeyLine readKeyLine = keyLineFieldIndexer.Read(keyLineRows);
                    keyLines.Add(readKeyLine);
                    keyLineRows.NextRow();
                }
                keyLineRows.Close();
                ElvoTor.Managers.Database.FieldIndexers.KeyGroupFieldIndexer keyGroupFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.KeyGroupFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyGroup> keyGroups = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyGroup>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand keyGroupsCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand keyGroupsIdSystemParameter = keyGroupsCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows keyGroupRows = keyGroupsCommand.ExecuteQuery(keyGroupFieldIndexer);
                int keyGroupCount = keyGroupRows.CountRows();
                for (int k = 1; k <= keyGroupCount; k++)
                {
                    ElvoTor.DataModel.KeyGroup readKeyGroup = keyGroupFieldIndexer.Read(keyGroupRows);
                    keyGroups.Add(readKeyGroup);
                    keyGroupRows.NextRow();
                }
                keyGroupRows.Close();
                ElvoTor.Managers.Database.FieldIndexers.ElectronicKeyFieldIndexer electronicKeyFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.ElectronicKeyFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.ElectronicKey> electronicKeys = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.ElectronicKey>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand electronicKeysCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand electronicKeysIdSystemParameter = electronicKeysCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows electronicKeyRows = electronicKeysCommand.ExecuteQuery(electronicKeyFieldIndexer);
                int electronicKeyCount = electronicKeyRows.CountRows();
                for (int k = 1; k <= electronicKeyCount; k++)
                {
                    ElvoTor.DataModel.ElectronicKey readElectronicKey = electronicKeyFieldIndexer.Read(electronicKeyRows);
                    electronicKeys.Add(readElectronicKey);
                    electronicKeyRows.NextRow();
                }
                electronicKeyRows.Close();
                ElvoTor.Managers.Database.FieldIndexers.CylinderFieldIndexer cylinderFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.CylinderFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.Cylinder> cylinders = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.Cylinder>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand cylindersCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Cylinders.GetCylindersBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand cylindersIdSystemParameter = cylindersCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows cylinderRows = cylindersCommand.ExecuteQuery(cylinderFieldIndexer);
                int cylinderCount = cylinderRows.CountRows();
                for (int k = 1; k <= cylinderCount; k++)
                {
                    ElvoTor.DataModel.Cylinder readCylinder = cylinderFieldIndexer.Read(cylinderRows);
                    cylinders.Add(readCylinder);
                    cylinderRows.NextRow();
                }
                cylinderRows.Close();
                ElvoTor.Managers.Database.FieldIndexers.CylinderGroupFieldIndexer cylinderGroupFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.CylinderGroupFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.CylinderGroup> cylinderGroups = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.CylinderGroup>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand cylinderGroupsCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand cylinderGroupsIdSystemParameter = cylinderGroupsCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows cylinderGroupRows = cylinderGroupsCommand.ExecuteQuery(cylinderGroupFieldIndexer);
                int cylinderGroupCount = cylinderGroupRows.CountRows();
                for (int k = 1; k <= cylinderGroupCount; k++)
                {
                    ElvoTor.DataModel.CylinderGroup readCylinderGroup = cylinderGroupFieldIndexer.Read(cylinderGroupRows);
                    cylinderGroups.Add(readCylinderGroup);
                    cylinderGroupRows.NextRow();
                }
                cylinderGroupRows.Close();
                ElvoTor.Managers.Database.FieldIndexers.AccessesFieldIndexer accessesFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.AccessesFieldIndexer();
                // A List is used here rather than an ObservableCollection because List.Find is
                // needed below. It returns the first matching record, or null when none matches.
                System.Collections.Generic.List<ElvoTor.DataModel.Accesses> accessRecords = new System.Collections.Generic.List<ElvoTor.DataModel.Accesses>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand accessesCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Accesses.GetAccessesBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand accessesIdSystemParameter = accessesCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows accessRows = accessesCommand.ExecuteQuery(accessesFieldIndexer);
                int accessCount = accessRows.CountRows();
                for (int k = 1; k <= accessCount; k++)
                {
                    ElvoTor.DataModel.Accesses readAccessRecord = accessesFieldIndexer.Read(accessRows);
                    accessRecords.Add(readAccessRecord);
                    accessRows.NextRow();
                }
                accessRows.Close();
                // Collects the IDs of key lines whose stored rights differ from the defaults and
                // must be rewritten. An ID is added once, by the group check or else by the
                // cylinder check, and a key line without an access record is not checked.
                System.Collections.Generic.List<int> keyLineIdsToRewrite = new System.Collections.Generic.List<int>();
                // Becomes true as soon as any key line is added to keyLineIdsToRewrite. The second
                // pass over key lines runs only when this flag is true.
                bool anyKeyLineDiffers = false;
                using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.KeyLine> keyLineEnumerator = keyLines.GetEnumerator())
                {
                    // These locals are declared outside the loop and reassigned on each pass. The
                    // Find lambda below captures keyLine, which works only because Find runs at
                    // once; the lambda must not be stored and run later.
                    ElvoTor.DataModel.KeyLine keyLine;
                    ElvoTor.DataModel.Accesses keyLineAccess;
                    System.Collections.Generic.IEnumerator<ElvoTor.DataModel.CylinderGroup> groupEnumerator;
                    ElvoTor.DataModel.CylinderGroup group;
                    ElvoTor.DataModel.SubModel.Accesses.AccessTypes groupAccess;
                    System.Collections.Generic.IEnumerator<ElvoTor.DataModel.Cylinder> cylinderEnumerator;
                    while (keyLineEnumerator.MoveNext())
                    {
                        keyLine = keyLineEnumerator.Current;
                        // A record matches only when its key ID equals the key line's ID and its
                        // key type is KeyLine. If several records match, only the first is
                        // checked.
                        keyLineAccess = accessRecords.Find((ElvoTor.DataModel.Accesses a) => a.ID.IDKey == keyLine.ID && a.ID.KeyType == ElvoTor.Types.Accesses.AccessesKeyType.KeyLine);
                        if (keyLineAccess == null)
                        {
                            continue;
                        }
                        using (groupEnumerator = cylinderGroups.GetEnumerator())
                        {
                            while (groupEnumerator.MoveNext())
                            {
                                group = groupEnumerator.Current;
                                // The default for every cylinder group is A = Disabled and B =
                                // None. A stored pair of (Disabled, OFF) fails on B, so the key
                                // line is flagged and the remaining groups are skipped.
                                groupAccess = keyLineAccess.GetAccess(group.AccessesIndex);
                                if (groupAccess.A != ElvoTor.Types.Accesses.AccessType.Disabled || groupAccess.B != ElvoTor.Types.Accesses.AccessType.None)
                                {
                                    anyKeyLineDiffers = true;
                                    keyLineIdsToRewrite.Add(keyLine.ID);
                                    break;
                                }
                            }
                        }
                        // The cylinder loop runs even when the group check has already flagged the
                        // key line. In that case the Contains test stops it on its first cylinder.
                        using (cylinderEnumerator = cylinders.GetEnumerator())
                        {
                            while (cylinderEnumerator.MoveNext())
                            {
                                ElvoTor.DataModel.Cylinder cylinder = cylinderEnumerator.Current;
                                ElvoTor.DataModel.SubModel.Accesses.AccessTypes cylinderAccess = keyLineAccess.GetAccess(cylinder.AccessesIndex);
                                // This test runs before the switch on every cylinder. After one
                                // cylinder mismatch adds the ID, the next cylinder ends the loop,
                                // so the ID is never added twice.
                                if (keyLineIdsToRewrite.Contains(keyLine.ID))
                                {
                                    break;
                                }
                                // The expected pair follows the two letters of the cylinder type:
                                // the first letter gives A and the second gives B. E expects OFF,
                                // M expects Disabled and _ expects None. For example, EM expects
                                // (OFF, Disabled) and _M expects (None, Disabled). A cylinder of
                                // type None, or of any type not listed here, never flags the key
                                // line.
                                switch (cylinder.Type)
                                {
                                    case ElvoTor.Types.Cylinders.CylinderType.EE:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.OFF || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.OFF)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.EM:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.OFF || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.Disabled)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    // A blank second position expects None on side B. A stored
                                    // (OFF, OFF) therefore fails for an E_ cylinder even though it
                                    // would pass for EE.
                                    case ElvoTor.Types.Cylinders.CylinderType.E_:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.OFF || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.None)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.ME:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.Disabled || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.OFF)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.MM:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.Disabled || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.Disabled)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.M_:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.Disabled || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.None)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    // A blank first position expects None on side A. For example,
                                    // a _E cylinder passes only with exactly (None, OFF).
                                    case ElvoTor.Types.Cylinders.CylinderType._E:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.None || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.OFF)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType._M:
                                        if (cylinderAccess.A != ElvoTor.Types.Accesses.AccessType.None || cylinderAccess.B != ElvoTor.Types.Accesses.AccessType.Disabled)
                                        {
                                            keyLineIdsToRewrite.Add(keyLine.ID);
                                            anyKeyLineDiffers = true;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                // When nothing differed in this system, no update command is issued and the next
                // system starts.
                if (anyKeyLineDiffers)
                {
                    // Every key line is visited again, and its access record is found again with
                    // the same key ID and key type match as in the check pass.
                    using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.KeyLine> keyLineEnumerator = keyLines.GetEnumerator())
                    {
                        ElvoTor.DataModel.KeyLine keyLine;
                        while (keyLineEnumerator.MoveNext())
                        {
                            keyLine = keyLineEnumerator.Current;
                            ElvoTor.DataModel.Accesses storedAccesses = accessRecords.Find((ElvoTor.DataModel.Accesses a) => a.ID.IDKey == keyLine.ID && a.ID.KeyType == ElvoTor.Types.Accesses.AccessesKeyType.KeyLine);
                            if (storedAccesses == null)
                            {
                                continue;
                            }
                            // Only the system ID, the key ID and type, and FirstIndex are taken
                            // from the stored record. The rights data is never copied from
                            // storedAccesses; it is set only through the SetAccess calls below.
                            // The nested ID initializer sets members on the ID instance the
                            // constructor provides instead of assigning a new one, so that
                            // instance must already exist after construction.
                            ElvoTor.DataModel.Accesses newAccesses = new ElvoTor.DataModel.Accesses
                            {
                                IDSystem = storedAccesses.IDSystem,
                                ID =
                                {
                                    IDKey = storedAccesses.ID.IDKey,
                                    KeyType = storedAccesses.ID.KeyType
                                },
                                FirstIndex = storedAccesses.FirstIndex
                            };
                            if (storedAccesses != null)
                            {
                                // Only key lines recorded in keyLineIdsToRewrite are rewritten. Every other key
                                // line keeps its stored rights untouched.
                                if (keyLineIdsToRewrite.Contains(keyLine.ID))
                                {
                                    // Groups are written first and cylinders second. If a group
                                    // and a cylinder share an AccessesIndex, the cylinder's value
                                    // comes from the later SetAccess call.
                                    foreach (ElvoTor.DataModel.CylinderGroup cylinderGroup in cylinderGroups)
                                    {
                                        newAccesses.SetAccess(cylinderGroup.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.None));
                                    }
                                    foreach (ElvoTor.DataModel.Cylinder cylinder in cylinders)
                                    {
                                        // The pairs written here match the expectations in the
                                        // check switch, letter for letter. The one addition is
                                        // type None, which gets (None, None) here although the
                                        // check never examines it.
                                        switch (cylinder.Type)
                                        {
                                            case ElvoTor.Types.Cylinders.CylinderType.EE:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.OFF, ElvoTor.Types.Accesses.AccessType.OFF));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.EM:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.OFF, ElvoTor.Types.Accesses.AccessType.Disabled));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.E_:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.OFF, ElvoTor.Types.Accesses.AccessType.None));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.ME:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.OFF));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.M_:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.None));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType._E:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.None, ElvoTor.Types.Accesses.AccessType.OFF));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType._M:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.None, ElvoTor.Types.Accesses.AccessType.Disabled));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.MM:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.Disabled));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.None:
                                                newAccesses.SetAccess(cylinder.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.None, ElvoTor.Types.Accesses.AccessType.None));
                                                break;
                                        }
                                    }
                                    // One UpdateAccesses command is created and run for each
                                    // flagged key line. The record is identified by system ID, key
                                    // ID and key type, with FirstIndex and the rights bytes passed
                                    // alongside.
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand updateCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Accesses.UpdateAccesses);
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand idSystemParameter = updateCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, newAccesses.IDSystem);
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand idKeyParameter = updateCommand.AddParameter(StringTable.Get(105834), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, newAccesses.ID.IDKey);
                                    // The key type is sent as a Byte parameter, while the other ID
                                    // values go as integers.
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand keyTypeParameter = updateCommand.AddParameter(StringTable.Get(47609), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Byte, newAccesses.ID.KeyType);
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand firstIndexParameter = updateCommand.AddParameter(StringTable.Get(108344), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, newAccesses.FirstIndex);
                                    // The rights array is turned into one byte per entry before it
                                    // is sent as a byte array parameter.
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand accessesDataParameter = updateCommand.AddParameter(StringTable.Get(108365), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.ByteArray, this.ConvertAccessesToBytes(newAccesses.AccessesData));
                                    int rowsAffected = updateCommand.Execute();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an array of the same length, where byte i is entry i cast to its numeric value.
        /// An empty input gives an empty array; a null input throws when Length is read.
        /// </summary>
        private byte[] ConvertAccessesToBytes(ElvoTor.Types.Accesses.AccessType[] accessTypes)
        {
            byte[] bytes = new byte[accessTypes.Length];
            // The post-decrement test visits indexes from Length-1 down to 0. For example, a
            // length of 3 gives i = 2, 1, 0, and a length of 0 skips the body.
            for (int i = bytes.Length; i-- > 0;)
            {
                bytes[i] = (byte)accessTypes[i];
            }
            return bytes;
        }
    }
    /// <summary>
    /// Pairs this class with update number 1137 and its description.
    /// </summary>
    [ElvoTor.Managers.DBUpdates.Utils.DBUpdateInformation(1137, "Create Stored Procedure [cylinders].[UpdateCylinderExternalID]")]
    public class DBUpdate_1137 : ElvoTor.Managers.DBUpdates.DataModel.Base.DBUpdateBase
    {
        public DBUpdate_1137()
        {
        }

        /// <summary>
        /// Runs the single statement stored in the string table on the given connection. The
        /// returned row count is held in a local and affects nothing else.
        /// </summary>
        public override void Execute(ElvoTor.Managers.Database.Interfaces.IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery(StringTable.Get(632294)).Execute();
        }
    }
}
