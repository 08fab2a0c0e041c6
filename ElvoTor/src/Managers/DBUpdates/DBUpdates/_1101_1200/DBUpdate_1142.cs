/*
 * Rewrites stored key access rows in every system the system query returns. For each system it
 * loads the key lines, key groups, electronic keys, cylinders, cylinder groups and access rows. It
 * then tests each key's row, first against every cylinder group and then, if needed, against every
 * cylinder. When a key has no row, or a test flags a value, DeleteAccessesAndInsertCorrectOne
 * builds a whole new row and inserts or updates it through stored procedures, with
 * checkIfCylinderHaveAccess deciding per cylinder whether the stored value is kept or replaced.
 * The in-memory access list is loaded once per system and never refreshed, so key groups and
 * electronic keys are compared against their key line rows as they were before this run changed
 * them.
 */
using System;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Registers the class as database update number 1142, with the description shown to identify
    /// it.
    /// </summary>
    [DBUpdateInformation(1142, "Update wrong accesses from Lockchart with correct E3 keys accesses")]
    public class DBUpdate_1142 : DBUpdateBase
    {
        /// <summary>
        /// Adds no setup of its own; all the work happens in Execute.
        /// </summary>
        public DBUpdate_1142() : base()
        {
        }

        /// <summary>
        /// Works one system at a time: reads every related table for that system into lists, then
        /// checks key lines, then key groups, then electronic keys, each of which may trigger one
        /// insert or update of its own access row.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The first column of each returned row is read as the system id; the loop below
            // depends on CountRows and NextRow, not on an end-of-data check.
            var events = connection.CreateQuery(Properties.Resources.Action_GetSystemIDFilteredByDB).ExecuteQuery();
            // The row count is taken before reading, so the loop reads exactly that many rows and
            // then advances past each one.
            int NumberOfSystems = events.CountRows();
            List<int> systemIds = new List<int>();

            for (int i = 0; i < NumberOfSystems; i++)
            {
                // Reads the current row before NextRow moves on, so the first row is read without
                // an initial advance.
                int idsystem = events.GetInteger(0);
                String systemValue = events.GetString(1).Trim();
                systemIds.Add(idsystem);
                events.NextRow();
            }
            // Collecting all ids first lets this reader be closed before any of the per-system
            // commands below are run on the same connection.
            events.Close();
            // Now equals the number of ids actually collected, which drives the outer per-system
            // loop.
            NumberOfSystems = systemIds.Count;
            for (int selItems = 0; selItems < NumberOfSystems; selItems++)
            {

                // Every query below is filtered by this id, so each pass sees only the rows of one
                // system.
                Int32 idSelectedSystem = systemIds[selItems];
                // The field indexer is passed to ExecuteQuery and then reused to turn each current
                // row into a KeyLine object.
                KeyLineFieldIndexer keyLineFieldIndexer = new KeyLineFieldIndexer();
                List<KeyLine> keyLines = new List<KeyLine>();
                List<KeyLine> keyLinesOld = new List<KeyLine>(keyLines);
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                command.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, idSelectedSystem);
                IDatabaseRows rows = command.ExecuteQuery(keyLineFieldIndexer);
                int numberOfKeyLines = rows.CountRows();
                // Counts from 1 up to the row count, reading the current row and then advancing;
                // zero rows leaves the list empty and the key line pass does nothing.
                for (int i = 1; i <= numberOfKeyLines; i++)
                {
                    KeyLine keyLine = keyLineFieldIndexer.Read(rows);
                    keyLines.Add(keyLine);
                    rows.NextRow();
                }
                // Each reader is closed before the next command is created, so only one result set
                // is open at a time.
                rows.Close();

                //Gets all key groups.
                KeyGroupFieldIndexer keyGroupFieldIndexer = new KeyGroupFieldIndexer();
                List<KeyGroup> keyGroups = new List<KeyGroup>();
                IDatabaseCommand keyGroupCommand = connection.CreateCommand(StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                keyGroupCommand.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, idSelectedSystem);
                // Same read pattern as for key lines: count, read the current row, advance, close.
                IDatabaseRows keyGroupRows = keyGroupCommand.ExecuteQuery(keyGroupFieldIndexer);
                int numberOfKeyGroups = keyGroupRows.CountRows();
                for (int i = 1; i <= numberOfKeyGroups; i++)
                {
                    KeyGroup keyGroup = keyGroupFieldIndexer.Read(keyGroupRows);
                    keyGroups.Add(keyGroup);
                    keyGroupRows.NextRow();
                }
                keyGroupRows.Close();

                //Gets all EKs.
                ElectronicKeyFieldIndexer electronicKeyFieldIndexer = new ElectronicKeyFieldIndexer();
                List<ElectronicKey> electronicKeys = new List<ElectronicKey>();
                IDatabaseCommand eKeyCommand = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem);
                eKeyCommand.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, idSelectedSystem);
                // Electronic keys carry their key line id, key group id and device type, all of
                // which are used later when their rows are rebuilt.
                IDatabaseRows eKeyRows = eKeyCommand.ExecuteQuery(electronicKeyFieldIndexer);
                int numberOfEKeys = eKeyRows.CountRows();
                for (int i = 1; i <= numberOfEKeys; i++)
                {
                    ElectronicKey key = electronicKeyFieldIndexer.Read(eKeyRows);
                    electronicKeys.Add(key);
                    eKeyRows.NextRow();
                }
                eKeyRows.Close();

                //Gets all cylinders.
                CylinderFieldIndexer cylinderFieldIndexer = new CylinderFieldIndexer();
                List<Cylinder> cylinders = new List<Cylinder>();
                IDatabaseCommand cylCommand = connection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                cylCommand.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, idSelectedSystem);
                // Each cylinder's AccessesIndex and Type decide where and how its value is checked
                // and written in an access row.
                IDatabaseRows cylRows = cylCommand.ExecuteQuery(cylinderFieldIndexer);
                int numberOfCylinders = cylRows.CountRows();
                for (int i = 1; i <= numberOfCylinders; i++)
                {
                    Cylinder cyl = cylinderFieldIndexer.Read(cylRows);
                    cylinders.Add(cyl);
                    cylRows.NextRow();
                }
                cylRows.Close();

                //Gets all cylinder groups.
                CylinderGroupFieldIndexer cylinderGroupFieldIndexer = new CylinderGroupFieldIndexer();
                List<CylinderGroup> cylinderGroups = new List<CylinderGroup>();
                IDatabaseCommand cylGroupCommand = connection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                cylGroupCommand.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, idSelectedSystem);
                // Each cylinder group's AccessesIndex and CylinderQty decide which group test
                // applies to it.
                IDatabaseRows cylGroupRows = cylGroupCommand.ExecuteQuery(cylinderGroupFieldIndexer);
                int numberOfCylinderGroups = cylGroupRows.CountRows();
                for (int i = 1; i <= numberOfCylinderGroups; i++)
                {
                    CylinderGroup cylGroup = cylinderGroupFieldIndexer.Read(cylGroupRows);
                    cylinderGroups.Add(cylGroup);
                    cylGroupRows.NextRow();
                }
                cylGroupRows.Close();

                // Loads the access rows of every key kind into one list; a row is found by
                // ID.IDKey together with ID.KeyType, so the same list serves key lines, key groups
                // and electronic keys.
                AccessesFieldIndexer keyLineAccessFI = new AccessesFieldIndexer();
                List<Accesses> accesses = new List<Accesses>();
                IDatabaseCommand keyGroupAccessCommand = connection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                keyGroupAccessCommand.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, idSelectedSystem);
                IDatabaseRows keyGroupAccessRows = keyGroupAccessCommand.ExecuteQuery(keyLineAccessFI);
                int numberOfKeyLineAccesses = keyGroupAccessRows.CountRows();
                for (int i = 1; i <= numberOfKeyLineAccesses; i++)
                {
                    Accesses keyLineAccess = keyLineAccessFI.Read(keyGroupAccessRows);
                    accesses.Add(keyLineAccess);
                    keyGroupAccessRows.NextRow();
                }
                keyGroupAccessRows.Close();


                // These flags record whether the cylinder group pass already rewrote a key's row,
                // in which case the per-cylinder pass for that key is skipped.
                bool keyLineHasAccess = false;
                bool keyGroupHasAccess = false;
                bool ekHasAccess = false;

                foreach (var keyLine in keyLines)
                {
                    keyLineHasAccess = false;
                    // List.Find returns the first row matching this key line id and key type, or
                    // null when none exists.
                    Accesses keyLineAccess = accesses.Find(c => c.ID.IDKey == keyLine.ID && c.ID.KeyType == AccessesKeyType.KeyLine);

                    // A key line with no row gets a new one: passing the null row makes the helper
                    // build from defaults and insert rather than update.
                    if (keyLineAccess == null)
                    {
                        DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyLine, keyLine.ID,
                                                          keyLine.ID, cylinderGroups, cylinders, connection);
                        continue;
                    }
                    // Goes through cylinder groups in list order and stops at the first value that
                    // triggers a rewrite, so each key line is written at most once here.
                    foreach (var cylGroup in cylinderGroups)
                    {
                        AccessTypes access = keyLineAccess.GetAccess(cylGroup.AccessesIndex);

                        // For key lines only, an empty group value is accepted as is and never
                        // triggers a rewrite.
                        if (access.IsEmpty())
                            continue;

                        // For a group that holds cylinders, the only value accepted is A equal to
                        // Disabled with B at byte value zero. For example, A equal to ON fails
                        // this test and the whole row is rebuilt.
                        if (cylGroup.CylinderQty > 0)
                        {
                            if (access.A == AccessType.Disabled && (byte)access.B == 0)
                                continue;
                            DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyLine, keyLine.ID,
                                                              keyLine.ID, cylinderGroups, cylinders, connection);
                            // Marks the row as handled so the per-cylinder pass below does not
                            // write it a second time.
                            keyLineHasAccess = true;
                            break;
                        }
                        else
                        {
                            // For a group with no cylinders, both halves must be at byte value
                            // zero; any other value triggers a rewrite.
                            if ((byte)access.A != 0 || (byte)access.B != 0)
                            {
                                DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyLine, keyLine.ID,
                                                                  keyLine.ID, cylinderGroups, cylinders, connection);
                                keyLineHasAccess = true;
                                break;
                            }
                        }
                    }

                    // Reached only when no cylinder group triggered a rewrite; each cylinder's own
                    // value is then tested.
                    if (keyLineHasAccess == false)
                    {
                        foreach (var cyl in cylinders)
                        {
                            // Skips cylinders whose key line value is empty;
                            // checkIfCylinderHaveAccess would also return false for them with the
                            // KeyLine type.
                            if (!keyLineAccess.GetAccess(cyl.AccessesIndex).IsEmpty())
                            {
                                // With the KeyLine type, the check accepts only Disabled wherever
                                // an electronic half is expected. The first cylinder that fails
                                // the check rebuilds the row and ends this loop.
                                if (checkIfCylinderHaveAccess(keyLineAccess, accesses, keyLine.ID, AccessesKeyType.KeyLine, cyl, KeyDeviceType.None))
                                {
                                    DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyLine, keyLine.ID,
                                                                      keyLine.ID, cylinderGroups, cylinders, connection);
                                    break;
                                }
                            }
                        }
                    }
                }


                // Key groups follow the same pattern as key lines, but their parent key line id is
                // passed along so the rebuilt row can copy that key line's empty values.
                foreach (var keyGroup in keyGroups)
                {
                    keyGroupHasAccess = false;
                    // Looks up the key group's own row by its id and the KeyGroup key type.
                    Accesses keyLineAccess = accesses.Find(c => c.ID.IDKey == keyGroup.ID && c.ID.KeyType == AccessesKeyType.KeyGroup);

                    if (keyLineAccess == null)
                    {
                        DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine,
                                                         cylinderGroups, cylinders, connection);
                        continue;
                    }
                    // Unlike the key line pass, empty group values are not skipped here; they go
                    // through the same two tests as any other value.
                    foreach (var cylGroup in cylinderGroups)
                    {
                        AccessTypes access = keyLineAccess.GetAccess(cylGroup.AccessesIndex);

                        if (cylGroup.CylinderQty > 0)
                        {
                            if (access.A == AccessType.Disabled && (byte)access.B == 0)
                                continue;
                            DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine,
                                                             cylinderGroups, cylinders, connection);
                            keyGroupHasAccess = true;
                            break;
                        }
                        else
                        {
                            if ((byte)access.A != 0 || (byte)access.B != 0)
                            {
                                DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine,
                                                                 cylinderGroups, cylinders, connection);
                                keyGroupHasAccess = true;
                                break;
                            }
                        }
                    }

                    if (keyGroupHasAccess == false)
                    {
                        foreach (var cyl in cylinders)
                        {
                            // Passing the parent key line id lets the check treat any value as
                            // wrong where the key line's row is empty at this cylinder and the key
                            // group's row is not.
                            if (checkIfCylinderHaveAccess(keyLineAccess, accesses, keyGroup.IDKeyLine, AccessesKeyType.KeyGroup, cyl, KeyDeviceType.None))
                            {
                                DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.KeyGroup, keyGroup.ID, keyGroup.IDKeyLine,
                                                                 cylinderGroups, cylinders, connection);
                                break;
                            }
                        }
                    }
                }


                // Electronic keys also pass their device type and key group id, so the rebuilt row
                // can take values from the group's row and use paired values for dynamic keys.
                foreach (var eKey in electronicKeys)
                {
                    ekHasAccess = false;
                    Accesses keyLineAccess = accesses.Find(c => c.ID.IDKey == eKey.ID && c.ID.KeyType == AccessesKeyType.ElectronicKey);

                    if (keyLineAccess == null)
                    {
                        // A missing row is built from defaults, or from the key group's row when
                        // one exists, and then inserted.
                        DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.ElectronicKey, eKey.ID, eKey.IDKeyLine,
                                                         cylinderGroups, cylinders, connection, eKey.DeviceType, eKey.IDKeyGroup);
                        continue;
                    }
                    // Same two group tests as for key lines and key groups; the first failing
                    // group rebuilds the row and sets the flag.
                    foreach (var cylGroup in cylinderGroups)
                    {
                        AccessTypes access = keyLineAccess.GetAccess(cylGroup.AccessesIndex);

                        if (cylGroup.CylinderQty > 0)
                        {
                            if (access.A == AccessType.Disabled && (byte)access.B == 0)
                                continue;
                            DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.ElectronicKey, eKey.ID, eKey.IDKeyLine,
                                                             cylinderGroups, cylinders, connection, eKey.DeviceType, eKey.IDKeyGroup);
                            ekHasAccess = true;
                            break;
                        }
                        else
                        {
                            if ((byte)access.A != 0 || (byte)access.B != 0)
                            {
                                DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.ElectronicKey, eKey.ID, eKey.IDKeyLine,
                                                                 cylinderGroups, cylinders, connection, eKey.DeviceType, eKey.IDKeyGroup);
                                ekHasAccess = true;
                                break;
                            }
                        }
                    }

                    if (ekHasAccess == false)
                    {
                        foreach (var cyl in cylinders)
                        {
                            // The key's device type chooses which set of access values the check
                            // accepts, either the sixteen paired values for dynamic keys or the
                            // four single values for other keys.
                            if (checkIfCylinderHaveAccess(keyLineAccess, accesses, eKey.IDKeyLine, AccessesKeyType.KeyGroup, cyl, eKey.DeviceType))
                            {
                                DeleteAccessesAndInsertCorrectOne(keyLineAccess, accesses, idSelectedSystem, AccessesKeyType.ElectronicKey, eKey.ID, eKey.IDKeyLine,
                                                                 cylinderGroups, cylinders, connection, eKey.DeviceType, eKey.IDKeyGroup);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each AccessType as its underlying byte, one byte per entry and in the same order,
        /// giving the blob passed to the create and update procedures; an empty array gives an
        /// empty blob.
        /// </summary>
        private byte[] convertAccessTypesToBytes(AccessType[] pAccessTypes)
        {
            byte[] bytes = new byte[pAccessTypes.Length];

            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)pAccessTypes[i];

            return bytes;
        }

        /// <summary>
        /// Returns true when the value stored at this cylinder's index must be replaced and false
        /// when it may be kept. The rebuilding method relies on this: true gives a default or key
        /// group value, false copies the old value.
        /// </summary>
        private bool checkIfCylinderHaveAccess(Accesses keyAccess, List<Accesses> accesses, int idKey, AccessesKeyType KeyAccessType, Cylinder pCylinder, KeyDeviceType keyDeviceType)
        {
            int idSystem = keyAccess.IDSystem;
            // The key's own value at this cylinder; every rule below tests its A and B halves.
            AccessTypes cylAccess = keyAccess.GetAccess(pCylinder.AccessesIndex);

            // A key line whose value at this cylinder is empty is always kept.
            if (KeyAccessType == AccessesKeyType.KeyLine)
            {
                if (keyAccess.GetAccess(pCylinder.AccessesIndex).IsEmpty())
                    return false;
            }

            // For key groups and electronic keys, the parent key line's row is consulted first
            // when it exists.
            if (KeyAccessType != AccessesKeyType.KeyLine)
            {
                if (accesses.Find(c => c.ID.IDKey == idKey && c.ID.KeyType == AccessesKeyType.KeyLine) != null)
                {
                    // Where the parent key line is empty at this cylinder, the key must be empty
                    // too. For example, a key line empty here with the key group holding ON
                    // returns true, and the rebuild then writes an empty value.
                    if (accesses.Find(c => c.ID.IDKey == idKey && c.ID.KeyType == AccessesKeyType.KeyLine).GetAccess(pCylinder.AccessesIndex).IsEmpty())
                    {
                        if(cylAccess.IsEmpty())
                            return false;
                        return true;
                    }
                }
            }

            // Builds the list of values accepted in an electronic half of the cylinder; which list
            // applies depends on the key kind and device type.
            List<AccessType> allACTypeListToConsider = new List<AccessType>();

            if (KeyAccessType == AccessesKeyType.KeyLine)
            {
                // Key lines accept only Disabled in an electronic half.
                allACTypeListToConsider = new List<AccessType>() { AccessType.Disabled };
            }
            else if (keyDeviceType == KeyDeviceType.DynamicKey)
            {
                // Dynamic keys accept the sixteen paired values, so a single ON or OFF in an
                // electronic half is treated as wrong for them.
                allACTypeListToConsider = new List<AccessType>() {AccessType.ON_ON, AccessType.ON_OFF, AccessType.ON_Disabled,
                                                                  AccessType.ON_Conditional, AccessType.OFF_ON, AccessType.OFF_OFF,
                                                                  AccessType.OFF_Disabled, AccessType.OFF_Conditional, AccessType.Disabled_ON,
                                                                  AccessType.Disabled_OFF, AccessType.Disabled_Disabled, AccessType.Disabled_Conditional,
                                                                  AccessType.Conditional_ON, AccessType.Conditional_Disabled, AccessType.Conditional_OFF,
                                                                  AccessType.Conditional_Conditional};
            }
            else
            {
                // All other keys accept the four single values ON, OFF, Disabled and Conditional.
                allACTypeListToConsider = new List<AccessType>() {AccessType.ON, AccessType.OFF, AccessType.Disabled, AccessType.Conditional};
            }

            // Each cylinder type follows one pattern: an E half must hold an accepted value, an M
            // half must be Disabled, and an absent half must be byte value zero. Any breach
            // returns true; a full match breaks out and returns false.
            switch (pCylinder.Type)
            {
                case CylinderType.EE:
                    // Both halves electronic: both must be in the accepted list. For example, a
                    // key line with A equal to ON fails, because its list holds only Disabled.
                    if (allACTypeListToConsider.Contains(cylAccess.A) && allACTypeListToConsider.Contains(cylAccess.B))
                        break;
                    return true;

                case CylinderType.EM:
                    // Electronic A with mechanical B: A must be accepted and B must be Disabled.
                    if (!allACTypeListToConsider.Contains(cylAccess.A) || cylAccess.B != AccessType.Disabled)
                        return true;
                    break;

                case CylinderType.E_:
                    // Electronic A with no B half: A must be accepted and B must have byte value
                    // zero.
                    if (!allACTypeListToConsider.Contains(cylAccess.A) || (byte)cylAccess.B != 0)
                        return true;
                    break;

                case CylinderType.ME:
                    // Mechanical A with electronic B: A must be Disabled and B must be accepted.
                    if (cylAccess.A == AccessType.Disabled)
                    {
                        if (allACTypeListToConsider.Contains(cylAccess.B))
                            break;
                    }
                    return true;

                case CylinderType.MM:
                    // Both halves mechanical: the accepted list plays no part, and both halves
                    // must be Disabled.
                    if (cylAccess.A != AccessType.Disabled || cylAccess.B != AccessType.Disabled)
                        return true;
                    break;

                case CylinderType.M_:
                    if (cylAccess.A != AccessType.Disabled || (byte)cylAccess.B != 0)
                        return true;
                    break;

                case CylinderType._E:
                    // No A half with electronic B: A must have byte value zero and B must be
                    // accepted.
                    if ((byte)cylAccess.A == 0)
                    {
                        if (allACTypeListToConsider.Contains(cylAccess.B))
                            break;
                    }
                    return true;

                case CylinderType._M:
                    // No A half with mechanical B: A must have byte value zero and B must be
                    // Disabled.
                    if ((byte)cylAccess.A != 0 || cylAccess.B != AccessType.Disabled)
                        return true;
                    break;

                case CylinderType.None:
                    // With no cylinder type, and for any type not listed, both halves must have
                    // byte value zero.
                    if ((byte)cylAccess.A != 0 || (byte)cylAccess.B != 0)
                        return true;
                    break;

                default:
                    if ((byte)cylAccess.A != 0 || (byte)cylAccess.B != 0)
                        return true;
                    break;
            }

            // Reached only through a break, meaning the value fits its cylinder type and is kept.
            return false;
        }

        /// <summary>
        /// Method used to insert correct accesses for each Key Line Key Group or EK
        /// </summary>
        /// <param name="pKeyAccess"> Access object of key with wrong accesses or the one having all empty access or null</param>
        /// <param name="accesses"> List of accesses object </param>
        /// <param name="pIdSystem"> System id</param>
        /// <param name="pIdAccessType"> Access type of key(i.e.KL or KG or EK)</param>
        /// <param name="pIdKey"> Id of the key(i.e.KL or KG or EK)</param>
        /// <param name="pIdKeyLine"> Id of key line having access</param>
        /// <param name="cylinderGrps">List of cylindergroup</param>
        /// <param name="cylinders">List of cylinder</param>
        /// <param name="pConnection"> DB connection </param>
        /// <param name="pKeyDeviceType">Type of key(eg. dynamic key, electronic key with touch isolenoid or normal EK etc)</param>
        /// <param name="pIdKeyGroup">Id of Keygroup if the key belongs to any keygroup </param>
        private void DeleteAccessesAndInsertCorrectOne(Accesses pKeyAccess, List<Accesses> accesses, int pIdSystem,
                                                       AccessesKeyType pIdAccessType, int pIdKey, int pIdKeyLine,
                                                       List<CylinderGroup> cylinderGrps,
                                                       List<Cylinder> cylinders, IDatabaseConnection pConnection,
                                                       KeyDeviceType pKeyDeviceType = KeyDeviceType.None, int pIdKeyGroup = 0)
        {
            // Builds the complete new row in memory first and writes it with a single create or
            // update call at the end.
            int idSystem = pIdSystem;
            int idKeyLine = pIdKeyLine;
            Accesses newAccess = new Accesses();
            int idKey = pIdKey;

            // With an existing row, its system, key id, key type and first index are copied so the
            // update targets that same row; a new row takes these from the parameters and starts
            // at first index 1.
            if (pKeyAccess != null)
            {
                newAccess.IDSystem = pKeyAccess.IDSystem;
                newAccess.ID.IDKey = pKeyAccess.ID.IDKey;
                newAccess.ID.KeyType = pKeyAccess.ID.KeyType;
                newAccess.FirstIndex = pKeyAccess.FirstIndex;
            }
            else
            {
                newAccess.IDSystem = idSystem;
                newAccess.ID.IDKey = idKey;
                newAccess.ID.KeyType = pIdAccessType;
                newAccess.FirstIndex = 1;
            }
            
            int numberOfCylGroups = cylinderGrps.Count;

            // Every index used by a cylinder group or cylinder starts out empty, so any index the
            // rules below do not write keeps this empty value.
            foreach (CylinderGroup cylGroup in cylinderGrps)
                newAccess.SetAccess(cylGroup.AccessesIndex, AccessTypes.GetEmpty());
            foreach (Cylinder cylinder in cylinders)
                newAccess.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());

            // Default value for an electronic half when there is no key group row to copy from:
            // OFF for ordinary keys, OFF_OFF for dynamic keys.
            AccessType emptyAccessType = AccessType.OFF;
            if (pKeyDeviceType == KeyDeviceType.DynamicKey)
                emptyAccessType = AccessType.OFF_OFF;

            // Rebuilds each group's value. Empty values from an existing key line row are kept,
            // empty values on the parent key line are copied down, and all other groups get ON if
            // they hold cylinders or empty if they do not.
            foreach (CylinderGroup cylGroup in cylinderGrps)
            {
                // An existing key line row keeps its empty group values, so rebuilding never
                // grants a key line access it did not have.
                if (pIdAccessType == AccessesKeyType.KeyLine && pKeyAccess != null)
                {
                    if (pKeyAccess.GetAccess(cylGroup.AccessesIndex).IsEmpty())
                    {
                        newAccess.SetAccess(cylGroup.AccessesIndex, pKeyAccess.GetAccess(cylGroup.AccessesIndex));
                        continue;
                    }
                }

                // For key groups and electronic keys, a group that is empty on the parent key line
                // stays empty here.
                if (pIdAccessType != AccessesKeyType.KeyLine)
                {
                    Accesses keyLineRow = accesses.Find(c => c.ID.IDKey == pIdKeyLine && c.ID.KeyType == AccessesKeyType.KeyLine);
                    if (keyLineRow != null && keyLineRow.GetAccess(cylGroup.AccessesIndex).IsEmpty())
                    {
                        newAccess.SetAccess(cylGroup.AccessesIndex, AccessTypes.GetEmpty());
                        continue;
                    }
                }

                // For example, a group with 3 cylinders gets ON and a group with 0 cylinders gets
                // the empty value.
                if (cylGroup.CylinderQty > 0)
                {
                    newAccess.SetAccess(cylGroup.AccessesIndex, AccessTypes.Get(AccessType.ON));
                }
                else
                {
                    newAccess.SetAccess(cylGroup.AccessesIndex, AccessTypes.GetEmpty());
                }
                
            }

            // The key group row is looked up once for all cylinders. With the default group id 0
            // it may find nothing, and it is used only when the key is an electronic key.
            Accesses keyGroupRow = accesses.Find(c => c.ID.IDKey == pIdKeyGroup && c.ID.KeyType == AccessesKeyType.KeyGroup);
            foreach (Cylinder cyl in cylinders)
            {
                 // Same two empty-value rules as for groups, applied at each cylinder's own index.
                 if (pIdAccessType == AccessesKeyType.KeyLine && pKeyAccess != null)
                 {
                     if (pKeyAccess.GetAccess(cyl.AccessesIndex).IsEmpty())
                     {
                         newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                         continue;
                     }
                 }

                if (pIdAccessType != AccessesKeyType.KeyLine)
                {
                    Accesses keyLineRow = accesses.Find(c => c.ID.IDKey == idKeyLine && c.ID.KeyType == AccessesKeyType.KeyLine);
                    if (keyLineRow != null && keyLineRow.GetAccess(cyl.AccessesIndex).IsEmpty())
                    {
                        newAccess.SetAccess(cyl.AccessesIndex, AccessTypes.GetEmpty());
                        continue;
                    }
                }

                // For each cylinder type, a missing row or a value the check rejects gets a new
                // value, and a value the check accepts is copied unchanged from the old row. New
                // values come from the key group row for grouped electronic keys, and from type
                // defaults otherwise.
                switch (cyl.Type)
                {
                    case CylinderType.E_:
                        // When pKeyAccess is null the check is never called, so a new row always
                        // takes the replacement branch.
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                var ekAccess = keyGroupRow.GetAccess(cyl.AccessesIndex);

                                if (pKeyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    // For dynamic keys, the group's A half is turned into a pair:
                                    // ON becomes ON_ON and OFF becomes OFF_OFF. Any other A value
                                    // writes nothing, so the index keeps the empty value set at
                                    // the start.
                                    if (ekAccess.A == AccessType.ON) 
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.None));
                                    if (ekAccess.A == AccessType.OFF)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.None));
                                    break;
                                }
                                // Ordinary electronic keys copy the group's value at this cylinder
                                // unchanged.
                                newAccess.SetAccess(cyl.AccessesIndex, ekAccess);
                                break;
                            }
                            // Default for E_: the electronic half gets OFF or OFF_OFF, and B is
                            // None.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(emptyAccessType, AccessType.None));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType._E:
                        // Mirror of E_ with the halves swapped: the B half is the electronic one
                        // and is the one converted for dynamic keys.
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                var ekAccess = keyGroupRow.GetAccess(cyl.AccessesIndex);

                                if (pKeyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (ekAccess.B == AccessType.ON)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.None, AccessType.ON_ON));
                                    if (ekAccess.B == AccessType.OFF)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes( AccessType.None, AccessType.OFF_OFF));
                                    break;
                                }
                                newAccess.SetAccess(cyl.AccessesIndex, ekAccess);
                                break;
                            }
                            // Default for _E: A is None and B gets OFF or OFF_OFF.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.None, emptyAccessType));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType.EM:
                        // Like E_, but the mechanical B half is always written as Disabled.
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                var ekAccess = keyGroupRow.GetAccess(cyl.AccessesIndex);

                                if (pKeyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (ekAccess.A == AccessType.ON)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.ON_ON, AccessType.Disabled));
                                    if (ekAccess.A == AccessType.OFF)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.OFF_OFF, AccessType.Disabled));
                                    break;
                                }
                                newAccess.SetAccess(cyl.AccessesIndex, ekAccess);
                                break;
                            }
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(emptyAccessType, AccessType.Disabled));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType.ME:
                        // Like _E, but the mechanical A half is always written as Disabled.
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                var ekAccess = keyGroupRow.GetAccess(cyl.AccessesIndex);

                                if (pKeyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (ekAccess.B == AccessType.ON)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.ON_ON));
                                    if (ekAccess.B == AccessType.OFF)
                                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.OFF_OFF));
                                    break;
                                }
                                newAccess.SetAccess(cyl.AccessesIndex, ekAccess);
                                break;
                            }
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.Disabled, emptyAccessType));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType.EE:
                        // Both halves are converted separately for dynamic keys. Unlike the
                        // one-sided types, this always writes a value, so a half that is neither
                        // ON nor OFF becomes None rather than keeping the empty start value.
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                var ekAccess = keyGroupRow.GetAccess(cyl.AccessesIndex);

                                AccessTypes newEKAccess = new AccessTypes(AccessType.None, AccessType.None);
                                if (pKeyDeviceType == KeyDeviceType.DynamicKey)
                                {
                                    if (ekAccess.A == AccessType.ON)
                                        newEKAccess.A = AccessType.ON_ON;
                                    if (ekAccess.A == AccessType.OFF)
                                        newEKAccess.A = AccessType.OFF_OFF;
                                    if (ekAccess.B == AccessType.ON)
                                        newEKAccess.B = AccessType.ON_ON;
                                    if (ekAccess.B == AccessType.OFF)
                                        newEKAccess.B = AccessType.OFF_OFF;
                                    newAccess.SetAccess(cyl.AccessesIndex, newEKAccess);
                                    break;
                                }                    
                                newAccess.SetAccess(cyl.AccessesIndex, ekAccess);
                                break;
                            }
                            // Default for EE: both halves get OFF, or OFF_OFF for dynamic keys.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(emptyAccessType, emptyAccessType));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType.M_:
                        // For mechanical-only types, grouped electronic keys copy the group's
                        // value as is, with no dynamic-key conversion.
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                newAccess.SetAccess(cyl.AccessesIndex, keyGroupRow.GetAccess(cyl.AccessesIndex));
                                break;
                            }
                            // Default for M_: the mechanical half is Disabled and the absent half
                            // is None.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType._M:
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                newAccess.SetAccess(cyl.AccessesIndex, keyGroupRow.GetAccess(cyl.AccessesIndex));
                                break;
                            }
                            // Default for _M: the absent half is None and the mechanical half is
                            // Disabled.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.None, AccessType.Disabled));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType.MM:
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                newAccess.SetAccess(cyl.AccessesIndex, keyGroupRow.GetAccess(cyl.AccessesIndex));
                                break;
                            }
                            // Default for MM: both halves are Disabled.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.Disabled));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    case CylinderType.None:
                        if (pKeyAccess == null || checkIfCylinderHaveAccess(pKeyAccess, accesses, idKeyLine, pIdAccessType, cyl, pKeyDeviceType))
                        {
                            if (pIdAccessType == AccessesKeyType.ElectronicKey && keyGroupRow != null)
                            {
                                newAccess.SetAccess(cyl.AccessesIndex, keyGroupRow.GetAccess(cyl.AccessesIndex));
                                break;
                            }
                            // With no cylinder type, the default is None in both halves.
                            newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                            break;
                        }
                        newAccess.SetAccess(cyl.AccessesIndex, pKeyAccess.GetAccess(cyl.AccessesIndex));
                        break;
                    default:
                        // Any cylinder type not listed always gets None in both halves, whether or
                        // not the old value would have passed the check.
                        newAccess.SetAccess(cyl.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                        break;
                }
            }

            // A null pKeyAccess means the key had no row, so the row is created; otherwise the
            // existing row is updated. Both calls send the whole row as one blob.
            if (pKeyAccess == null)
            {
                IDatabaseCommand commandIns = pConnection.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses);
                commandIns.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, newAccess.IDSystem);
                commandIns.AddParameter(Properties.Resources.IDKEY, DatabaseParameterFieldType.Integer, newAccess.ID.IDKey);
                commandIns.AddParameter(Properties.Resources.KEYTYPE, DatabaseParameterFieldType.Byte, newAccess.ID.KeyType);
                commandIns.AddParameter(Properties.Resources.FIRST_INDEX, DatabaseParameterFieldType.Integer, newAccess.FirstIndex);
                commandIns.AddParameter(Properties.Resources.ACCESS_BLOB, DatabaseParameterFieldType.ByteArray, convertAccessTypesToBytes(newAccess.AccessesData));
                int numberAffected = commandIns.Execute();
            }
            else
            {
                // The update is addressed by the system, key id and key type copied from the
                // existing row, together with its first index.
                IDatabaseCommand commandCre = pConnection.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);
                commandCre.AddParameter(Properties.Resources.APPDB_IDENTITY, DatabaseParameterFieldType.Integer, newAccess.IDSystem);
                commandCre.AddParameter(Properties.Resources.IDKEY, DatabaseParameterFieldType.Integer, newAccess.ID.IDKey);
                commandCre.AddParameter(Properties.Resources.KEYTYPE, DatabaseParameterFieldType.Byte, newAccess.ID.KeyType);
                commandCre.AddParameter(Properties.Resources.FIRST_INDEX, DatabaseParameterFieldType.Integer, newAccess.FirstIndex);
                commandCre.AddParameter(Properties.Resources.ACCESS_BLOB, DatabaseParameterFieldType.ByteArray, convertAccessTypesToBytes(newAccess.AccessesData));
                int numberAffected = commandCre.Execute();
            }
        }
    }
}
