namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Checks the key-line rights of every locking system against the defaults for cylinder groups
    /// and for each cylinder type, and rewrites the key lines that differ.
    /// </summary>
    [ElvoTor.Managers.DBUpdates.Utils.DBUpdateInformation(1139, "Update cylinder group accesses from CKey Lockchart")]
    public class DBUpdate_1139 : ElvoTor.Managers.DBUpdates.DataModel.Base.DBUpdateBase
    {
        public DBUpdate_1139()
        {
        }

        /// <summary>
        /// Runs once per system ID that the initial query returns. An empty result does nothing.
        /// </summary>
        public override void Execute(ElvoTor.Managers.Database.Interfaces.IDatabaseConnection connection)
        {
            // These services are resolved but never called, so all reads and writes go directly
            // through the given connection.
            ElvoTor.Services.Interfaces.IAccessesService service = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IAccessesService>();
            ElvoTor.Services.Interfaces.ICKeysService service2 = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICKeysService>();
            ElvoTor.Services.Interfaces.ICylinderGroupsService service3 = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylinderGroupsService>();
            // Each row is read as an integer system ID in column 0 and a string in column 1. The
            // string is trimmed but not kept, so only the IDs are used further on.
            ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows = connection.CreateQuery(StringTable.Get(604724)).ExecuteQuery();
            int num = iDatabaseRows.CountRows();
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            for (int i = 0; i < num; i++)
            {
                int integer = iDatabaseRows.GetInteger(0);
                string text = iDatabaseRows.GetString(1).Trim();
                list.Add(integer);
                iDatabaseRows.NextRow();
            }
            // The reader is closed before any per-system command is created, so only one result
            // set is open at a time on this connection.
            iDatabaseRows.Close();
            // From here on, num holds the number of collected system IDs rather than the row
            // count, which may differ if the reader returned fewer rows than it reported.
            num = list.Count;
            for (int j = 0; j < num; j++)
            {
                int idsystem = list[j];
                ElvoTor.Managers.Database.FieldIndexers.KeyLineFieldIndexer keyLineFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.KeyLineFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyLine> observableCollection = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyLine>();
                // The same parameter name is bound for every "by system" procedure below, so each
                // one has to accept the system ID under that name.
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand2 = iDatabaseCommand.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows2 = iDatabaseCommand.ExecuteQuery(keyLineFieldIndexer);
                int num2 = iDatabaseRows2.CountRows();
                // This loop runs from 1 to the count rather than from 0, but it still reads each
                // row exactly once. Read takes the current row, and NextRow moves on afterwards.
                for (int k = 1; k <= num2; k++)
                {
                    ElvoTor.DataModel.KeyLine item = keyLineFieldIndexer.Read(iDatabaseRows2);
                    observableCollection.Add(item);
                    iDatabaseRows2.NextRow();
                }
                iDatabaseRows2.Close();
                // Key groups and electronic keys are loaded for each system but are not consulted
                // by the checks or the rewrite below.
                ElvoTor.Managers.Database.FieldIndexers.KeyGroupFieldIndexer keyGroupFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.KeyGroupFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyGroup> observableCollection2 = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.KeyGroup>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand3 = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand4 = iDatabaseCommand3.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows3 = iDatabaseCommand3.ExecuteQuery(keyGroupFieldIndexer);
                int num3 = iDatabaseRows3.CountRows();
                for (int k = 1; k <= num3; k++)
                {
                    ElvoTor.DataModel.KeyGroup item2 = keyGroupFieldIndexer.Read(iDatabaseRows3);
                    observableCollection2.Add(item2);
                    iDatabaseRows3.NextRow();
                }
                iDatabaseRows3.Close();
                ElvoTor.Managers.Database.FieldIndexers.ElectronicKeyFieldIndexer electronicKeyFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.ElectronicKeyFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.ElectronicKey> observableCollection3 = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.ElectronicKey>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand5 = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand6 = iDatabaseCommand5.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows4 = iDatabaseCommand5.ExecuteQuery(electronicKeyFieldIndexer);
                int num4 = iDatabaseRows4.CountRows();
                for (int k = 1; k <= num4; k++)
                {
                    ElvoTor.DataModel.ElectronicKey item3 = electronicKeyFieldIndexer.Read(iDatabaseRows4);
                    observableCollection3.Add(item3);
                    iDatabaseRows4.NextRow();
                }
                iDatabaseRows4.Close();
                ElvoTor.Managers.Database.FieldIndexers.CylinderFieldIndexer cylinderFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.CylinderFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.Cylinder> observableCollection4 = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.Cylinder>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand7 = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Cylinders.GetCylindersBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand8 = iDatabaseCommand7.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows5 = iDatabaseCommand7.ExecuteQuery(cylinderFieldIndexer);
                int num5 = iDatabaseRows5.CountRows();
                for (int k = 1; k <= num5; k++)
                {
                    ElvoTor.DataModel.Cylinder item4 = cylinderFieldIndexer.Read(iDatabaseRows5);
                    observableCollection4.Add(item4);
                    iDatabaseRows5.NextRow();
                }
                iDatabaseRows5.Close();
                ElvoTor.Managers.Database.FieldIndexers.CylinderGroupFieldIndexer cylinderGroupFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.CylinderGroupFieldIndexer();
                System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.CylinderGroup> observableCollection5 = new System.Collections.ObjectModel.ObservableCollection<ElvoTor.DataModel.CylinderGroup>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand9 = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand10 = iDatabaseCommand9.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows6 = iDatabaseCommand9.ExecuteQuery(cylinderGroupFieldIndexer);
                int num6 = iDatabaseRows6.CountRows();
                for (int k = 1; k <= num6; k++)
                {
                    ElvoTor.DataModel.CylinderGroup item5 = cylinderGroupFieldIndexer.Read(iDatabaseRows6);
                    observableCollection5.Add(item5);
                    iDatabaseRows6.NextRow();
                }
                iDatabaseRows6.Close();
                ElvoTor.Managers.Database.FieldIndexers.AccessesFieldIndexer accessesFieldIndexer = new ElvoTor.Managers.Database.FieldIndexers.AccessesFieldIndexer();
                System.Collections.Generic.List<ElvoTor.DataModel.Accesses> list2 = new System.Collections.Generic.List<ElvoTor.DataModel.Accesses>();
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand11 = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Accesses.GetAccessesBySystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand12 = iDatabaseCommand11.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, idsystem);
                ElvoTor.Managers.Database.Interfaces.IDatabaseRows iDatabaseRows7 = iDatabaseCommand11.ExecuteQuery(accessesFieldIndexer);
                int num7 = iDatabaseRows7.CountRows();
                for (int k = 1; k <= num7; k++)
                {
                    ElvoTor.DataModel.Accesses item6 = accessesFieldIndexer.Read(iDatabaseRows7);
                    list2.Add(item6);
                    iDatabaseRows7.NextRow();
                }
                iDatabaseRows7.Close();
                // Collects the IDs of key lines whose stored rights differ from the defaults and
                // must be rewritten. An ID is added once, by the group check or else by the
                // cylinder check, and a key line without an access record is not checked.
                System.Collections.Generic.List<int> list3 = new System.Collections.Generic.List<int>();
                bool flat = false;
                using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.KeyLine> enumerator = observableCollection.GetEnumerator())
                {
                    ElvoTor.DataModel.KeyLine item7;
                    ElvoTor.DataModel.Accesses access;
                    System.Collections.Generic.IEnumerator<ElvoTor.DataModel.CylinderGroup> enumerator2;
                    ElvoTor.DataModel.CylinderGroup group;
                    ElvoTor.DataModel.SubModel.Accesses.AccessTypes access2;
                    System.Collections.Generic.IEnumerator<ElvoTor.DataModel.Cylinder> enumerator3;
                    while (enumerator.MoveNext())
                    {
                        item7 = enumerator.Current;
                        // This finds the access record of the key line itself, matching on both
                        // key ID and key type. Key groups and electronic keys can share an ID with
                        // a key line, so the type filter keeps their records out.
                        access = list2.Find((ElvoTor.DataModel.Accesses a) => a.ID.IDKey == item7.ID && a.ID.KeyType == ElvoTor.Types.Accesses.AccessesKeyType.KeyLine);
                        if (access == null)
                        {
                            continue;
                        }
                        using (enumerator2 = observableCollection5.GetEnumerator())
                        {
                            while (enumerator2.MoveNext())
                            {
                                group = enumerator2.Current;
                                // Each cylinder group keeps its rights at its own AccessesIndex
                                // inside the key line's access array. The default for a group is A
                                // = Disabled and B = None.
                                access2 = access.GetAccess(group.AccessesIndex);
                                if (access2.A != ElvoTor.Types.Accesses.AccessType.Disabled || access2.B != ElvoTor.Types.Accesses.AccessType.None)
                                {
                                    flat = true;
                                    list3.Add(item7.ID);
                                    // A single differing group is enough to mark the key line, so
                                    // the remaining groups are not inspected.
                                    break;
                                }
                            }
                        }
                        using (enumerator3 = observableCollection4.GetEnumerator())
                        {
                            while (enumerator3.MoveNext())
                            {
                                ElvoTor.DataModel.Cylinder item8 = enumerator3.Current;
                                ElvoTor.DataModel.SubModel.Accesses.AccessTypes access3 = access.GetAccess(item8.AccessesIndex);
                                // The cylinder scan stops as soon as a difference has been
                                // recorded, so a key line is added to the list at most once from
                                // this loop.
                                if (list3.Contains(item7.ID))
                                {
                                    break;
                                }
                                // The two letters of the cylinder type give sides A and B in
                                // order. E expects OFF, M expects Disabled, and an underscore
                                // expects None. For example, EM must read A = OFF and B =
                                // Disabled, and _M must read A = None and B = Disabled.
                                switch (item8.Type)
                                {
                                    case ElvoTor.Types.Cylinders.CylinderType.EE:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.OFF || access3.B != ElvoTor.Types.Accesses.AccessType.OFF)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.EM:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.OFF || access3.B != ElvoTor.Types.Accesses.AccessType.Disabled)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.E_:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.OFF || access3.B != ElvoTor.Types.Accesses.AccessType.None)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.ME:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.Disabled || access3.B != ElvoTor.Types.Accesses.AccessType.OFF)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.MM:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.Disabled || access3.B != ElvoTor.Types.Accesses.AccessType.Disabled)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType.M_:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.Disabled || access3.B != ElvoTor.Types.Accesses.AccessType.None)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType._E:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.None || access3.B != ElvoTor.Types.Accesses.AccessType.OFF)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                    case ElvoTor.Types.Cylinders.CylinderType._M:
                                        if (access3.A != ElvoTor.Types.Accesses.AccessType.None || access3.B != ElvoTor.Types.Accesses.AccessType.Disabled)
                                        {
                                            list3.Add(item7.ID);
                                            flat = true;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                // Rewriting only starts when at least one differing key line was found in this
                // system. Otherwise no update command is issued for the system.
                if (flat)
                {
                    using (System.Collections.Generic.IEnumerator<ElvoTor.DataModel.KeyLine> enumerator = observableCollection.GetEnumerator())
                    {
                        ElvoTor.DataModel.KeyLine item7;
                        while (enumerator.MoveNext())
                        {
                            item7 = enumerator.Current;
                            ElvoTor.DataModel.Accesses accesses = list2.Find((ElvoTor.DataModel.Accesses a) => a.ID.IDKey == item7.ID && a.ID.KeyType == ElvoTor.Types.Accesses.AccessesKeyType.KeyLine);
                            if (accesses == null)
                            {
                                continue;
                            }
                            // A fresh Accesses object is built for each key line. It copies the
                            // system, key ID, key type and first index from the stored record.
                            // Every slot that is not set explicitly below keeps the AccessType
                            // default of a new array, which is the enum value 0.
                            ElvoTor.DataModel.Accesses accesses2 = new ElvoTor.DataModel.Accesses
                            {
                                IDSystem = accesses.IDSystem,
                                ID =
                                {
                                    IDKey = accesses.ID.IDKey,
                                    KeyType = accesses.ID.KeyType
                                },
                                FirstIndex = accesses.FirstIndex
                            };
                            if (accesses != null)
                            {
                                // Only key lines recorded in list3 are rewritten. Every other key
                                // line keeps its stored rights untouched.
                                if (list3.Contains(item7.ID))
                                {
                                    // Groups are set first and cylinders second, so if a group and
                                    // a cylinder share an AccessesIndex, the cylinder default is
                                    // the one written.
                                    foreach (ElvoTor.DataModel.CylinderGroup current in observableCollection5)
                                    {
                                        accesses2.SetAccess(current.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.None));
                                    }
                                    foreach (ElvoTor.DataModel.Cylinder current2 in observableCollection4)
                                    {
                                        // These are the same per-type defaults that the check
                                        // above compares against. In addition, a cylinder of type
                                        // None gets None on both sides.
                                        switch (current2.Type)
                                        {
                                            case ElvoTor.Types.Cylinders.CylinderType.EE:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.OFF, ElvoTor.Types.Accesses.AccessType.OFF));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.EM:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.OFF, ElvoTor.Types.Accesses.AccessType.Disabled));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.E_:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.OFF, ElvoTor.Types.Accesses.AccessType.None));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.ME:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.OFF));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.M_:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.None));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType._E:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.None, ElvoTor.Types.Accesses.AccessType.OFF));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType._M:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.None, ElvoTor.Types.Accesses.AccessType.Disabled));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.MM:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.Disabled, ElvoTor.Types.Accesses.AccessType.Disabled));
                                                break;
                                            case ElvoTor.Types.Cylinders.CylinderType.None:
                                                accesses2.SetAccess(current2.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(ElvoTor.Types.Accesses.AccessType.None, ElvoTor.Types.Accesses.AccessType.None));
                                                break;
                                        }
                                    }
                                    // The whole access array is replaced in one call, keyed by
                                    // system, key ID, key type and first index. The number of rows
                                    // affected is not checked.
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand13 = connection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.Accesses.UpdateAccesses);
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand14 = iDatabaseCommand13.AddParameter(StringTable.Get(99861), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, accesses2.IDSystem);
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand15 = iDatabaseCommand13.AddParameter(StringTable.Get(105834), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, accesses2.ID.IDKey);
                                    // The key type is sent as a single byte, so its enum values
                                    // have to fit into the range 0 to 255.
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand16 = iDatabaseCommand13.AddParameter(StringTable.Get(47609), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Byte, accesses2.ID.KeyType);
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand17 = iDatabaseCommand13.AddParameter(StringTable.Get(108344), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Integer, accesses2.FirstIndex);
                                    // The access array is stored as one byte per slot, in the same
                                    // order as in memory.
                                    ElvoTor.Managers.Database.Interfaces.IDatabaseCommand iDatabaseCommand18 = iDatabaseCommand13.AddParameter(StringTable.Get(108365), ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.ByteArray, this.ConvertAccessesToBytes(accesses2.AccessesData));
                                    int num8 = iDatabaseCommand13.Execute();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts each AccessType to a byte by a direct cast, one byte per element in the same
        /// order. For example, the values {2, 0, 5} become the bytes {0x02, 0x00, 0x05}. An empty
        /// array gives an empty byte array. Values above 255 would be truncated by the unchecked
        /// cast.
        /// </summary>
        private byte[] ConvertAccessesToBytes(ElvoTor.Types.Accesses.AccessType[] accessTypes)
        {
            byte[] array = new byte[accessTypes.Length];
            // The loop walks from the last index down to 0. The post-decrement in the condition
            // makes the first index used equal to Length - 1.
            for (int i = array.Length; i-- > 0;)
            {
                array[i] = (byte)accessTypes[i];
            }
            return array;
        }
    }
    /// <summary>
    /// Creates a stored procedure by running a single query. This step has a lower number than
    /// DBUpdate_1139 even though it appears after it here.
    /// </summary>
    [ElvoTor.Managers.DBUpdates.Utils.DBUpdateInformation(1137, "Create Stored Procedure [cylinders].[UpdateCylinderExternalID]")]
    public class DBUpdate_1137 : ElvoTor.Managers.DBUpdates.DataModel.Base.DBUpdateBase
    {
        public DBUpdate_1137()
        {
        }

        public override void Execute(ElvoTor.Managers.Database.Interfaces.IDatabaseConnection connection)
        {
            // The query text comes from the string table, and the returned count is not used.
            int num = connection.CreateQuery(StringTable.Get(632294)).Execute();
        }
    }
}
