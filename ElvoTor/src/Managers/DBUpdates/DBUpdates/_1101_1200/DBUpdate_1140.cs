/*
 * Repairs the stored access records for each system that the systems query returns. For each
 * system it loads key lines, key groups, electronic keys, cylinders, cylinder groups and access
 * records through stored procedures. It then checks each key's slots against the group quantities
 * and the cylinder types. Execute drives the pass, IsCylinderAccessOK decides whether one cylinder
 * slot falls outside the pattern allowed for its cylinder type, and AccessesGenerateFix rebuilds a
 * whole record and writes it back with an update or an insert. Key lines run before key groups,
 * and key groups before electronic keys, because rebuilt child slots are read from the parent
 * records in the shared lstAccesses list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElvoTor.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;
using SubModel = ElvoTor.DataModel.SubModel;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1140, "Update wrong accesses from Lockchart")]
    /// <summary>
    /// Update DB 1140: Lockchart's accesses issue
    /// Up to DB 1139, we had an issue accross Lockchart's accesses implementation.
    /// The goal of this DB ugprade was to correct the bad Lockchart Accesses accross "Accesses" table.
    /// 
    /// Version 2.1.2.0 (DB 1140) provides updated accesse for Lockchart.
    /// 1. Get accesses for every system.
    /// 2. For each keyline, key group and electronic key access
    /// 2.1 We check the access of the cylinder groups, depending on their QTY.
    /// 2.2. We check the access of each cylinder against its cylinder type.
    /// 2.3. We clean up and rebuild the access byte array based on priority 
    /// 
    /// </summary>
    public class DBUpdate_1140 : DBUpdateBase
    {
        /// <summary>
        /// Holds no state: every list and flag lives in locals of Execute, so each call works only
        /// from what the database returns during that call.
        /// </summary>
        public DBUpdate_1140()
        {

        }

        /// <summary>
        /// Runs the whole repair on the given connection. It first collects the system IDs, then
        /// for each system loads the related rows into lists and checks key lines, key groups and
        /// electronic keys in that order. Any record judged wrong is rebuilt and written by
        /// AccessesGenerateFix during the loops, so the database changes while the pass is still
        /// running. With no systems, nothing is written.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Fetches every system row; only the integer in column 0 is kept for the per-system
            // pass.
            IDatabaseRows rows = connection.CreateQuery(StoredProcedureNames.Systems.GetAllSystems).ExecuteQuery();

            //First we parse all systems
            int qty = rows.CountRows();
            List<int> LstSystemIDs = new List<int>();

            // Reads the current row, then advances the cursor. The loop runs CountRows times, so
            // each system row is read once, and the cursor has to sit on the first row before the
            // loop starts.
            for (int x = 0; x < qty; x++)
            {

                int systemID = rows.GetInteger(0);
                string systemName = rows.GetString(1).Trim();
                LstSystemIDs.Add(systemID);


                bool isNextRow = rows.NextRow();

            }

            // The system rows are closed before any per-system command is created on the same
            // connection.
            rows.Close();

            // qty is reused for the number of collected IDs. Each system is handled on its own,
            // with every list below reloaded from the database for it.
            qty = LstSystemIDs.Count;
            int edited = 0;
            for (int i = 0; i < qty; i++)
            {
                int systemId = LstSystemIDs[i];

                if (systemId == 1339)
                {
                    System.Console.Write("");
                }

                //After getting IDsystem, we parse the KeyLine
                KeyLineFieldIndexer indexer = new KeyLineFieldIndexer();
                // Key lines of this system, read through the field indexer. The same steps repeat
                // below for each entity type: create the command, bind SystemID, read CountRows
                // rows and close.
                List<KeyLine> lstKeylines = new List<KeyLine>();
                List<KeyLine> lstKeylinesToSave = new List<KeyLine>(lstKeylines);
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, systemId);
                IDatabaseRows keyLineRows = command.ExecuteQuery(indexer);

                int size = keyLineRows.CountRows();

                // Runs from 1 to size inclusive, so exactly size rows are read. Read takes the
                // current row and NextRow moves to the next one.
                for (int y = 1; y <= size; y++)
                {
                    // Load element
                    KeyLine keyLine = indexer.Read(keyLineRows);

                    // Add element to manager
                    lstKeylines.Add(keyLine);

                    bool isNextRow = keyLineRows.NextRow();
                }

                // Close database connection
                keyLineRows.Close();


                //then Key Group
                KeyGroupFieldIndexer kgIndexer = new KeyGroupFieldIndexer();
                // Key groups come next. The keyLineRows variable is reused for each later result
                // set, and each set is closed before the next command is created.
                List<KeyGroup> lstKeyGroup = new List<KeyGroup>();

                command = connection.CreateCommand(StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, systemId);
                keyLineRows = command.ExecuteQuery(kgIndexer);

                int cnt = keyLineRows.CountRows();

                for (int y = 1; y <= cnt; y++)
                {
                    // Load element
                    KeyGroup keyLine = kgIndexer.Read(keyLineRows);

                    // Add element to manager
                    lstKeyGroup.Add(keyLine);

                    bool isNextRow = keyLineRows.NextRow();
                }

                // Close database connection
                keyLineRows.Close();


                //then Electronic Keys
                ElectronicKeyFieldIndexer ekIndexer = new ElectronicKeyFieldIndexer();
                // Electronic keys carry their key line, key group and device type. The checks and
                // AccessesGenerateFix pass these on when rebuilding slots.
                List<ElectronicKey> lstElectronicKey = new List<ElectronicKey>();

                command = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, systemId);
                keyLineRows = command.ExecuteQuery(ekIndexer);

                for (int x = 1, max = keyLineRows.CountRows(); x <= max; x++)
                {
                    ElectronicKey electronicKey = ekIndexer.Read(keyLineRows);
                    lstElectronicKey.Add(electronicKey);

                    bool isNextRow = keyLineRows.NextRow();
                }

                // Close database connection
                keyLineRows.Close();


                //then Cylinders
                CylinderFieldIndexer cylindersIndexer = new CylinderFieldIndexer();
                // Cylinders supply each slot position (AccessesIndex) and the cylinder type that
                // decides the expected pattern of the two access halves.
                List<Cylinder> lstCylinders = new List<Cylinder>();

                command = connection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, systemId);
                keyLineRows = command.ExecuteQuery(cylindersIndexer);

                for (int x = 1, max = keyLineRows.CountRows(); x <= max; x++)
                {
                    Cylinder cylinder = cylindersIndexer.Read(keyLineRows);
                    lstCylinders.Add(cylinder);

                    bool isNextRow = keyLineRows.NextRow();
                }

                // Close database connection
                keyLineRows.Close();


                //then CylinderGroup
                CylinderGroupFieldIndexer cgIndexer = new CylinderGroupFieldIndexer();
                // Cylinder groups also own slots in the access records through AccessesIndex.
                // CylinderQty decides whether a group slot should be set or left zero.
                List<CylinderGroup> lstCylinderGroup = new List<CylinderGroup>();

                command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, systemId);
                keyLineRows = command.ExecuteQuery(cgIndexer);

                for (int x = 1, max = keyLineRows.CountRows(); x <= max; x++)
                {
                    CylinderGroup cylinder = cgIndexer.Read(keyLineRows);
                    lstCylinderGroup.Add(cylinder);

                    bool isNextRow = keyLineRows.NextRow();
                }

                // Close database connection
                keyLineRows.Close();



                //Finally we recheck the Accesses
                AccessesFieldIndexer AccessIndexer = new AccessesFieldIndexer();
                // lstAccesses holds the records as loaded for this system, and AccessesGenerateFix
                // adds the records it inserts. Updated records go to the database only, so key group
                // and electronic key checks later in this pass compare against an updated parent
                // record as it was before its fix.
                List<ElvoTor.DataModel.Accesses> lstAccesses = new List<ElvoTor.DataModel.Accesses>();

                // Every access record of this system; later each one is matched to a key by
                // ID.IDKey together with ID.KeyType.
                command = connection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, systemId);
                IDatabaseRows accessRows = command.ExecuteQuery(AccessIndexer);

                for (int x = 1, max = accessRows.CountRows(); x <= max; x++)
                {
                    // Load accesses
                    ElvoTor.DataModel.Accesses accesses = AccessIndexer.Read(accessRows);

                    // Add element to manager
                    lstAccesses.Add(accesses);


                    bool isNextRow = accessRows.NextRow();
                }

                // Close database connection
                accessRows.Close();


                //We test each keyline, key group and electronic key access
                //We will redefine the accesses based on priority


                bool startSave;
                // Each flag tells whether the cylinder group scan for the current key already
                // wrote a fix. When it did, the per-cylinder scan is skipped, because that rewrite
                // already rebuilt every cylinder slot of the record.
                bool groupSave;
                bool electronicSave;

                // Key lines run first. A key line without a record gets one inserted and added to
                // lstAccesses. The key group and electronic key passes later look up that parent
                // record to decide which of their slots to clear.
                foreach (KeyLine keyLine in lstKeylines)
                {

                    startSave = false;

                    // Find returns the first record with this key ID and type KeyLine, or null
                    // when there is none.
                    ElvoTor.DataModel.Accesses accessStart = lstAccesses.Find(x => x.ID.IDKey == keyLine.ID && x.ID.KeyType == AccessesKeyType.KeyLine);

                    //we don't have an access for KeyLine, we update access to a perfect offline one
                    if (accessStart == null)
                    {
                        // With no record, accessStart is null, so AccessesGenerateFix builds a new
                        // record from the system, key ID and type and inserts it. Every cylinder
                        // slot is then rebuilt from its cylinder type instead of being kept.
                        AccessesGenerateFix(accessStart, lstAccesses, systemId, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, lstCylinderGroup, lstCylinders, connection);
                    }
                    //else we need to check if keyLine has at least one cylinder on it and check it's access
                    else
                    {
                        // Scans the key line's group slots and stops at the first group that needs
                        // a rewrite, since one call rebuilds all group and cylinder slots of the
                        // record.
                        foreach (CylinderGroup cylinderGroup in lstCylinderGroup)
                        {
                            SubModel.Accesses.AccessTypes access = accessStart.GetAccess(cylinderGroup.AccessesIndex);

                            // Only the key line scan skips empty group slots. AccessesGenerateFix
                            // also keeps such slots unchanged for a key line that has a record.
                            if (access.IsEmpty())
                            {
                                continue;
                            }

                            // A group with cylinders passes only when its slot reads Disabled in A
                            // and zero in B. Any other value triggers the rewrite; for example, ON
                            // in A does.
                            if (cylinderGroup.CylinderQty > 0)
                            {
                                if (access.A == AccessType.Disabled && (byte)access.B == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    AccessesGenerateFix(accessStart, lstAccesses, systemId, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, lstCylinderGroup, lstCylinders, connection);
                                    startSave = true;
                                    break;
                                }
                            }
                            else
                            {
                                // A group without cylinders must hold zero in both halves. A
                                // nonzero byte in either half triggers the rewrite, which sets
                                // that group slot to empty.
                                if ((byte)access.A != 0 || (byte)access.B != 0)
                                {
                                    AccessesGenerateFix(accessStart, lstAccesses, systemId, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, lstCylinderGroup, lstCylinders, connection);
                                    startSave = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        //if we didn't find any cylinder access we check data (in case of for example spare, might be not in any group)
                        if (!startSave)
                        {
                            //First we check cylinder who actually has accesses
                            foreach (Cylinder cylinder in lstCylinders)
                            {
                                // Fallback for cylinders outside any flagged group: only cylinders
                                // with a non-empty slot are tested. The first one for which
                                // IsCylinderAccessOK returns true, meaning its slot breaks the
                                // pattern for its type, triggers one rewrite of the whole record.
                                if (!accessStart.GetAccess(cylinder.AccessesIndex).IsEmpty())
                                {
                                    if (IsCylinderAccessOK(accessStart, lstAccesses, keyLine.ID, AccessesKeyType.KeyLine, cylinder, KeyDeviceType.None))
                                    {

                                        AccessesGenerateFix(accessStart, lstAccesses, systemId, AccessesKeyType.KeyLine, keyLine.ID, keyLine.ID, lstCylinderGroup, lstCylinders, connection);
                                        break;
                                    }
                                }
                            }

                        }
                    }
                }

                // Key groups use IDKeyLine as their parent key line, and that record decides in
                // AccessesGenerateFix which slots are cleared. A missing group record is inserted
                // and added to lstAccesses, where the electronic key pass will find it.
                foreach (KeyGroup keyGroup in lstKeyGroup)
                {

                    groupSave = false;

                    ElvoTor.DataModel.Accesses accessGroup = lstAccesses.Find(x => x.ID.IDKey == keyGroup.ID && x.ID.KeyType == AccessesKeyType.KeyGroup);

                    //we don't have an access for KeyGroup, we update access to a perfect online one
                    if (accessGroup == null)
                    {
                        // A key group with no record gets a new one. Its group and cylinder slots
                        // are cleared wherever the parent key line record has an empty slot.
                        AccessesGenerateFix(accessGroup, lstAccesses, systemId, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, lstCylinderGroup, lstCylinders, connection);
                    }
                    //else we need to check if keyLine has at least one cylinder on it and check it's access
                    else
                    {
                        foreach (CylinderGroup cylinderGroup in lstCylinderGroup)
                        {
                            // Unlike the key line scan, empty group slots are not skipped here, so
                            // every group slot goes through the quantity checks below.
                            SubModel.Accesses.AccessTypes access = accessGroup.GetAccess(cylinderGroup.AccessesIndex);

                            if (cylinderGroup.CylinderQty > 0)
                            {
                                if (access.A == AccessType.Disabled && (byte)access.B == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    AccessesGenerateFix(accessGroup, lstAccesses, systemId, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, lstCylinderGroup, lstCylinders, connection);
                                    groupSave = true;
                                    break;
                                }
                            }
                            else
                            {
                                if ((byte)access.A != 0 || (byte)access.B != 0)
                                {
                                    AccessesGenerateFix(accessGroup, lstAccesses, systemId, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, lstCylinderGroup, lstCylinders, connection);
                                    groupSave = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        //if we didn't find any cylinder access we check data (in case of for example spare, might be not in any group)
                        if (!groupSave)
                        {
                            //First we check cylinder who actually has accesses
                            foreach (Cylinder cylinder in lstCylinders)
                            {
                                // Every cylinder is tested, with no empty-slot filter.
                                // IsCylinderAccessOK itself first compares this slot with the
                                // parent key line's slot.
                                if (IsCylinderAccessOK(accessGroup, lstAccesses, keyGroup.IDKeyLine, AccessesKeyType.KeyGroup, cylinder, KeyDeviceType.None))
                                {

                                    AccessesGenerateFix(accessGroup, lstAccesses, systemId, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine, lstCylinderGroup, lstCylinders, connection);
                                    break;
                                }
                            }

                        }
                    }
                }

                // Electronic keys pass their device type and key group to AccessesGenerateFix.
                // That method copies rebuilt cylinder slots from the key group record and, for
                // dynamic keys, maps them to the combined values.
                foreach (ElectronicKey electronicKey in lstElectronicKey)
                {

                    electronicSave = false;

                    ElvoTor.DataModel.Accesses accessElectronic = lstAccesses.Find(x => x.ID.IDKey == electronicKey.ID && x.ID.KeyType == AccessesKeyType.ElectronicKey);

                    //we don't have an access for electronic key, we update access to a perfect online one
                    if (accessElectronic == null)
                    {
                        // Inserts a new record for an electronic key that has none. Its rebuilt
                        // cylinder slots come from the key group record found by IDKeyGroup, so
                        // that record must be present in lstAccesses.
                        AccessesGenerateFix(accessElectronic, lstAccesses, systemId, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, lstCylinderGroup, lstCylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                    }
                    //else we need to check if keyLine has at least one cylinder on it and check it's access
                    else
                    {
                        foreach (CylinderGroup cylinderGroup in lstCylinderGroup)
                        {
                            SubModel.Accesses.AccessTypes access = accessElectronic.GetAccess(cylinderGroup.AccessesIndex);

                            if (cylinderGroup.CylinderQty > 0)
                            {
                                if (access.A == AccessType.Disabled && (byte)access.B == 0)
                                {
                                    continue;
                                }
                                else
                                {
                                    AccessesGenerateFix(accessElectronic, lstAccesses, systemId, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, lstCylinderGroup, lstCylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                    electronicSave = true;
                                    break;
                                }
                            }
                            else
                            {
                                if ((byte)access.A != 0 || (byte)access.B != 0)
                                {
                                    AccessesGenerateFix(accessElectronic, lstAccesses, systemId, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, lstCylinderGroup, lstCylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                    electronicSave = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        //if we didn't find any cylinder access we check data (in case of for example spare, might be not in any group)
                        if (!electronicSave)
                        {
                            //First we check cylinder who actually has accesses
                            foreach (Cylinder cylinder in lstCylinders)
                            {
                                // The kind passed here is KeyGroup, not ElectronicKey. Inside
                                // IsCylinderAccessOK, any kind other than KeyLine follows the same
                                // path, and the device type still selects the dynamic value list.
                                if (IsCylinderAccessOK(accessElectronic, lstAccesses, electronicKey.IDKeyLine, AccessesKeyType.KeyGroup, cylinder, electronicKey.DeviceType))
                                {

                                    AccessesGenerateFix(accessElectronic, lstAccesses, systemId, AccessesKeyType.ElectronicKey, electronicKey.ID, electronicKey.IDKeyLine, lstCylinderGroup, lstCylinders, connection, electronicKey.DeviceType, electronicKey.IDKeyGroup);
                                    break;
                                }
                            }

                        }
                    }
                }
            }


        }

        /// <summary>
        /// AccessType[] to byte[]
        /// </summary>   
        private byte[] ConvertAccessesTypes(AccessType[] accesses)
        {
            // Casts each AccessType to a byte at the same position, so the output length matches
            // the input, and an empty input gives an empty array. The result is the byte array
            // parameter that the update and insert procedures receive for AccessesData.
            byte[] accessesData = new byte[accesses.Length];

            int size = accessesData.Length;

            for (int i = 0; i < size; i++)
            {
                accessesData[i] = (byte)accesses[i];
            }

            return accessesData;
        }


        /// <summary>
        /// Check if the cylinder access doesn't match the access types expected for the cylinder type
        /// </summary>
        private bool IsCylinderAccessOK(ElvoTor.DataModel.Accesses accessStart, List<ElvoTor.DataModel.Accesses> lstAccesses, int keyID, AccessesKeyType accessesKeyType, Cylinder cylinder, KeyDeviceType keyDeviceType)
        {
            // Returns true when the cylinder's slot in accessStart does not fit its cylinder type,
            // which callers treat as a reason to rewrite; false means the slot is accepted. For
            // kinds other than KeyLine, keyID names the parent key line, whose record is looked up
            // in lstAccesses.
            int IDSystem = accessStart.IDSystem;
            // The slot is read once here, and every check below looks at its A and B halves.
            SubModel.Accesses.AccessTypes accessType = accessStart.GetAccess(cylinder.AccessesIndex);

            // For a key line, an empty slot is always accepted without looking at the cylinder
            // type.
            if (accessesKeyType == AccessesKeyType.KeyLine)
            {
                if (accessStart.GetAccess(cylinder.AccessesIndex).IsEmpty())
                {
                    return false;
                }
            }

            if (accessesKeyType != AccessesKeyType.KeyLine)
            {
                // For key groups and electronic keys, when the parent key line record exists and
                // its slot for this cylinder is empty, the child must be empty too: a non-empty
                // child slot returns true and an empty one returns false. With no parent record,
                // or a non-empty parent slot, the type check below decides.
                if (lstAccesses.Find(x => x.ID.IDKey == keyID && x.ID.KeyType == AccessesKeyType.KeyLine) != null)
                {
                    if (lstAccesses.Find(x => x.ID.IDKey == keyID && x.ID.KeyType == AccessesKeyType.KeyLine).GetAccess(cylinder.AccessesIndex).IsEmpty())
                    {
                        if (accessType.IsEmpty())
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }

            // Builds the set of values allowed in an electronic half: ON alone for key lines, the
            // sixteen combined values for dynamic keys, and ON, OFF, Disabled and Empty for all
            // other keys.
            List<AccessType> lstTypes = new List<AccessType>();
            if (accessesKeyType == AccessesKeyType.KeyLine)
            {
                lstTypes = new List<AccessType>() {
                    AccessType.ON
                    };
            }
            else if (keyDeviceType == KeyDeviceType.DynamicKey)
            {

                // Only combined values are listed, and ON and OFF themselves are not among them,
                // so a dynamic key half holding them fails the list test.
                lstTypes = new List<AccessType>() {
                    AccessType.OFF_OFF,
                    AccessType.OFF_ON,
                    AccessType.OFF_Disable,
                    AccessType.OFF_Empty,
                    AccessType.ON_OFF,
                    AccessType.ON_ON,
                    AccessType.ON_Disable,
                    AccessType.ON_Empty,
                    AccessType.Disable_OFF,
                    AccessType.Disable_ON,
                    AccessType.Disable_Disable,
                    AccessType.Disable_Empty,
                    AccessType.Empty_OFF,
                    AccessType.Empty_ON,
                    AccessType.Empty_Disable,
                    AccessType.Empty_Empty
                };

            }
            else
            {
                lstTypes = new List<AccessType>() {
                    AccessType.ON,
                    AccessType.OFF,
                    AccessType.Disabled,
                    AccessType.Empty
                };
            }

            // Each case checks A and B against the pattern its type needs, with each half required
            // to be in the allowed list, equal to Disabled, or zero as a byte. A match breaks out
            // and returns false; anything else returns true. Example: for a key line, an EM
            // cylinder with (ON, Disabled) matches and returns false, while (OFF, Disabled)
            // returns true because OFF is not in the key line list.
            switch (cylinder.Type)
            {
                case CylinderType.EE:
                    if (lstTypes.Contains(accessType.A) && lstTypes.Contains(accessType.B))
                    {
                        break;
                    }
                    return true;

                case CylinderType.EM:
                    if (lstTypes.Contains(accessType.A) && accessType.B == AccessType.Disabled)
                    {
                        break;
                    }
                    return true;

                case CylinderType.E_:
                    if (lstTypes.Contains(accessType.A) && (byte)accessType.B == 0)
                    {
                        break;
                    }
                    return true;

                case CylinderType.ME:
                    if (accessType.A == AccessType.Disabled && lstTypes.Contains(accessType.B))
                    {
                        break;
                    }
                    return true;

                case CylinderType.MM:
                    if (accessType.A == AccessType.Disabled && accessType.B == AccessType.Disabled)
                    {
                        break;
                    }
                    return true;

                case CylinderType.M_:
                    if (accessType.A == AccessType.Disabled && (byte)accessType.B == 0)
                    {
                        break;
                    }
                    return true;

                case CylinderType._E:
                    if ((byte)accessType.A == 0 && lstTypes.Contains(accessType.B))
                    {
                        break;
                    }
                    return true;

                case CylinderType._M:
                    if ((byte)accessType.A == 0 && accessType.B == AccessType.Disabled)
                    {
                        break;
                    }
                    return true;

                // None, and any type without its own case, expect both halves to be zero as bytes.
                case CylinderType.None:
                    if ((byte)accessType.A == 0 && (byte)accessType.B == 0)
                    {
                        break;
                    }
                    return true;

                default:
                    if ((byte)accessType.A == 0 && (byte)accessType.B == 0)
                    {
                        break;
                    }
                    return true;

            }

            // Reached only through a break, when the slot fits its type's pattern.
            return false;


        }

        /// <summary>
        /// Generate access
        /// </summary>
        private void AccessesGenerateFix(ElvoTor.DataModel.Accesses accessStart, List<ElvoTor.DataModel.Accesses> lstAccesses, int IDSystem, AccessesKeyType accessKeyType, int IDKey, int IDKeyLineParent, List<CylinderGroup> lstCylinderGroup, List<Cylinder> lstCylinders, IDatabaseConnection idc, KeyDeviceType keyDeviceType = KeyDeviceType.None, int IDKeyGroup = 0)
        {
            //First, we clone the access
            ElvoTor.DataModel.Accesses accessEdited = new ElvoTor.DataModel.Accesses();


            // Builds a replacement record and writes it. Identity comes from accessStart when
            // given. When accessStart is null, identity comes from the parameters with FirstIndex
            // 1, and the record is inserted and appended to lstAccesses. IDKeyLineParent names the
            // parent key line, whose record decides which slots are cleared for kinds other than
            // KeyLine. IDKeyGroup names the key group whose slots an electronic key copies.
            if (accessStart != null)
            {
                accessEdited.IDSystem = accessStart.IDSystem;
                accessEdited.ID.IDKey = accessStart.ID.IDKey;
                accessEdited.ID.KeyType = accessStart.ID.KeyType;
                accessEdited.FirstIndex = accessStart.FirstIndex;
            }
            else
            {
                accessEdited.IDSystem = IDSystem;
                accessEdited.ID.IDKey = IDKey;
                accessEdited.ID.KeyType = accessKeyType;
                accessEdited.FirstIndex = 1;
            }

            int qtyCylinderGroup = lstCylinderGroup.Count;

            // Every group and cylinder slot starts empty, so any slot the rules below leave unset,
            // such as a dynamic key half with no ON or OFF source, is written as empty.
            foreach (CylinderGroup cg in lstCylinderGroup)
            {
                accessEdited.SetAccess(cg.AccessesIndex, SubModel.Accesses.AccessTypes.GetEmpty());
            }


            foreach (Cylinder c in lstCylinders)
            {
                accessEdited.SetAccess(c.AccessesIndex, SubModel.Accesses.AccessTypes.GetEmpty());
            }

            // Value for a rebuilt electronic half when the slot is not copied from a key group.
            // Only electronic key calls in Execute pass a device type, and those take their halves
            // from the key group, so for key lines and key groups this stays OFF.
            AccessType offOFF = AccessType.OFF;
            if (keyDeviceType == KeyDeviceType.DynamicKey)
            {
                offOFF = AccessType.OFF_OFF;
            }


            //First we redefine access for cylinder group
            foreach (CylinderGroup cg in lstCylinderGroup)
            {
                // For a key line with a record, an empty group slot is kept as it was and skips
                // the quantity rule.
                if (accessKeyType == AccessesKeyType.KeyLine && accessStart != null)
                {
                    if (accessStart.GetAccess(cg.AccessesIndex).IsEmpty())
                    {
                        accessEdited.SetAccess(cg.AccessesIndex, accessStart.GetAccess(cg.AccessesIndex));
                        continue;
                    }
                }

                // For key groups and electronic keys, the parent key line record must be in
                // lstAccesses. Where the parent's slot is empty, the child's slot is cleared, so
                // the child stays empty wherever the parent is.
                if (accessKeyType != AccessesKeyType.KeyLine)
                {
                    if (lstAccesses.Find(x => x.ID.IDKey == IDKeyLineParent && x.ID.KeyType == AccessesKeyType.KeyLine).GetAccess(cg.AccessesIndex).IsEmpty())
                    {
                        accessEdited.SetAccess(cg.AccessesIndex, SubModel.Accesses.AccessTypes.GetEmpty());

                        continue;
                    }
                }


                //Group access is non empty
                if (cg.CylinderQty > 0)
                {
                    // Groups with cylinders get ON and groups without get empty; for example, a
                    // group with CylinderQty 3 becomes ON and one with 0 becomes empty.
                    accessEdited.SetAccess(cg.AccessesIndex, SubModel.Accesses.AccessTypes.Get(AccessType.ON));
                }
                else
                {
                    accessEdited.SetAccess(cg.AccessesIndex, SubModel.Accesses.AccessTypes.GetEmpty());
                }

            }

            //then for cylinders
            foreach (Cylinder cy in lstCylinders)
            {

                // Cylinders follow the same two rules as groups: an empty key line slot is kept as
                // it was, and a child slot is cleared where the parent key line slot is empty.
                if (accessKeyType == AccessesKeyType.KeyLine && accessStart != null)
                {
                    if (accessStart.GetAccess(cy.AccessesIndex).IsEmpty())
                    {
                        accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        continue;
                    }
                }

                if (accessKeyType != AccessesKeyType.KeyLine)
                {
                    if (lstAccesses.Find(x => x.ID.IDKey == IDKeyLineParent && x.ID.KeyType == AccessesKeyType.KeyLine).GetAccess(cy.AccessesIndex).IsEmpty())
                    {
                        accessEdited.SetAccess(cy.AccessesIndex, SubModel.Accesses.AccessTypes.GetEmpty());

                        continue;
                    }
                }

                // Except for the default case, a cylinder slot is rebuilt only when there is no
                // original record or IsCylinderAccessOK reports a mismatch. Otherwise the original
                // slot is copied unchanged, so slots that already fit survive the rewrite.
                switch (cy.Type)
                {
                    case CylinderType.E_:

                        // For E_, the A half is rebuilt and B is None.
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {

                                // Electronic keys take this slot from their key group's record.
                                // With a dynamic key, only ON and OFF in A are mapped, to ON_ON
                                // and OFF_OFF, and any other value leaves the slot empty from the
                                // reset above. Example: a group slot with OFF in A gives (OFF_OFF,
                                // None).
                                SubModel.Accesses.AccessTypes accessOriginal = lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex);

                                if (keyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (accessOriginal.A == AccessType.ON)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.ON_ON, AccessType.None)); ;
                                    }


                                    if (accessOriginal.A == AccessType.OFF)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.OFF_OFF, AccessType.None));
                                    }
                                }
                                else
                                {
                                    // Electronic keys that are not dynamic copy the key group's
                                    // slot as it is.
                                    accessEdited.SetAccess(cy.AccessesIndex, accessOriginal);

                                }

                            }
                            else
                            {
                                // Key lines and key groups get offOFF in A and None in B.
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(offOFF, AccessType.None));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }

                        break;

                    case CylinderType._E:
                        // _E mirrors E_ with the halves swapped: B is rebuilt from the key group
                        // or set to offOFF, and A is None.
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {
                                SubModel.Accesses.AccessTypes accessOriginal = lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex);

                                if (keyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (accessOriginal.B == AccessType.ON)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.None, AccessType.ON_ON)); ;
                                    }

                                    if (accessOriginal.B == AccessType.OFF)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.None, AccessType.OFF_OFF));
                                    }
                                }
                                else
                                {
                                    accessEdited.SetAccess(cy.AccessesIndex, accessOriginal);
                                }

                            }
                            else
                            {
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.None, offOFF));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    case CylinderType.EM:
                        // EM keeps B Disabled in every rebuilt form, and A follows the same rules
                        // as for E_.
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {
                                SubModel.Accesses.AccessTypes accessOriginal = lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex);

                                if (keyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (accessOriginal.A == AccessType.ON)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.ON_ON, AccessType.Disabled)); ;
                                    }


                                    if (accessOriginal.A == AccessType.OFF)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.OFF_OFF, AccessType.Disabled));
                                    }
                                }
                                else
                                {
                                    accessEdited.SetAccess(cy.AccessesIndex, accessOriginal);

                                }

                            }
                            else
                            {
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(offOFF, AccessType.Disabled));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    case CylinderType.ME:
                        // ME is EM with the halves swapped: A stays Disabled and B is rebuilt.
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {
                                SubModel.Accesses.AccessTypes accessOriginal = lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex);

                                if (keyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (accessOriginal.B == AccessType.ON)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.Disabled, AccessType.ON_ON)); ;
                                    }


                                    if (accessOriginal.B == AccessType.OFF)
                                    {
                                        accessEdited.SetAccess(cy.AccessesIndex, new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.Disabled, AccessType.OFF_OFF));
                                    }
                                }
                                else
                                {
                                    accessEdited.SetAccess(cy.AccessesIndex, accessOriginal);
                                }

                            }
                            else
                            {
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.Disabled, offOFF));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }

                        break;

                    case CylinderType.EE:
                        // EE rebuilds both halves. With a dynamic key, each half is mapped on its
                        // own from the key group slot.
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {
                                SubModel.Accesses.AccessTypes accessOriginal = lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex);

                                // Starts from (None, None), so a half whose group value is neither
                                // ON nor OFF stays None, yet unlike the single-half types the slot
                                // is still written. Example: a group slot of (ON, Disabled) gives
                                // (ON_ON, None).
                                SubModel.Accesses.AccessTypes accessToSave = new ElvoTor.DataModel.SubModel.Accesses.AccessTypes(AccessType.None, AccessType.None);

                                if (keyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (accessOriginal.A == AccessType.ON)
                                    {
                                        accessToSave.A = AccessType.ON_ON;

                                    }
                                    if (accessOriginal.A == AccessType.OFF)
                                    {
                                        accessToSave.A = AccessType.OFF_OFF;
                                    }

                                    if (accessOriginal.B == AccessType.ON)
                                    {
                                        accessToSave.B = AccessType.ON_ON;

                                    }
                                    if (accessOriginal.B == AccessType.OFF)
                                    {
                                        accessToSave.B = AccessType.OFF_OFF;
                                    }

                                    accessEdited.SetAccess(cy.AccessesIndex, accessToSave);

                                }
                                else
                                {
                                    accessEdited.SetAccess(cy.AccessesIndex, accessOriginal);
                                }

                            }
                            else
                            {
                                // Key lines and key groups get offOFF in both halves, which is
                                // (OFF, OFF) for the calls made from Execute.
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(offOFF, offOFF));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    case CylinderType.M_:
                        // For M_, _M, MM and None, electronic keys copy the key group's slot with
                        // no dynamic mapping. Other kinds get the fixed pattern of Disabled and
                        // None halves for their type.
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {

                                accessEdited.SetAccess(cy.AccessesIndex, lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex));
                            }
                            else
                            {
                                // For a key line or key group: Disabled in A and None in B.
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.Disabled, AccessType.None));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    case CylinderType._M:
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {

                                accessEdited.SetAccess(cy.AccessesIndex, lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex));
                            }
                            else
                            {
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.None, AccessType.Disabled));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    case CylinderType.MM:
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {

                                accessEdited.SetAccess(cy.AccessesIndex, lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex));
                            }
                            else
                            {
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.Disabled, AccessType.Disabled));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    case CylinderType.None:
                        if (accessStart == null || IsCylinderAccessOK(accessStart, lstAccesses, IDKeyLineParent, accessKeyType, cy, keyDeviceType))
                        {
                            if (accessKeyType == AccessesKeyType.ElectronicKey)
                            {

                                accessEdited.SetAccess(cy.AccessesIndex, lstAccesses.Find(x => x.ID.IDKey == IDKeyGroup && x.ID.KeyType == AccessesKeyType.KeyGroup).GetAccess(cy.AccessesIndex));
                            }
                            else
                            {
                                // For a key line or key group: None in both halves.
                                accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.None, AccessType.None));
                            }
                        }
                        else
                        {
                            accessEdited.SetAccess(cy.AccessesIndex, accessStart.GetAccess(cy.AccessesIndex));
                        }
                        break;

                    default:
                        // Types without a case are set to None in both halves, without comparing
                        // against the original slot.
                        accessEdited.SetAccess(cy.AccessesIndex, new SubModel.Accesses.AccessTypes(AccessType.None, AccessType.None));

                        break;
                }


            }

            //We save in database with update or insert
            //Access exist, we update
            if (accessStart != null)
            {
                // Existing record: UpdateAccesses receives the same five values that an insert
                // would, with the slots passed through ConvertAccessesTypes as bytes.
                IDatabaseCommand command = idc.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, accessEdited.IDSystem);
                command.AddParameter(StoredProcedureNames.Parameters.KeyID, DatabaseParameterFieldType.Integer, accessEdited.ID.IDKey);
                command.AddParameter(StoredProcedureNames.Parameters.KeyType, DatabaseParameterFieldType.Byte, accessEdited.ID.KeyType);
                command.AddParameter(StoredProcedureNames.Accesses.ParAccessesFirstIndex, DatabaseParameterFieldType.Integer, accessEdited.FirstIndex);
                command.AddParameter(StoredProcedureNames.Parameters.AccessesData, DatabaseParameterFieldType.ByteArray, ConvertAccessesTypes(accessEdited.AccessesData));

                var queryResult = command.Execute();

            }
            else
            {
                // No original record: CreateAccesses inserts the rebuilt record under the identity
                // taken from the parameters.
                IDatabaseCommand command = idc.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses);
                command.AddParameter(StoredProcedureNames.Parameters.SystemID, DatabaseParameterFieldType.Integer, accessEdited.IDSystem);
                command.AddParameter(StoredProcedureNames.Parameters.KeyID, DatabaseParameterFieldType.Integer, accessEdited.ID.IDKey);
                command.AddParameter(StoredProcedureNames.Parameters.KeyType, DatabaseParameterFieldType.Byte, accessEdited.ID.KeyType);
                command.AddParameter(StoredProcedureNames.Accesses.ParAccessesFirstIndex, DatabaseParameterFieldType.Integer, accessEdited.FirstIndex);
                command.AddParameter(StoredProcedureNames.Parameters.AccessesData, DatabaseParameterFieldType.ByteArray, ConvertAccessesTypes(accessEdited.AccessesData));

                var queryResult = command.Execute();
                // Appending the new record lets later lookups in this system's pass find it, such
                // as the parent key line or key group slot reads.
                lstAccesses.Add(accessEdited);
            }
        }


    }
}
