/*
 * Migration 678 builds one accesses record per C-Key in every system and stores it through the
 * CreateAccesses stored procedure. Execute first copies all system IDs into a list and closes that
 * reader. It then loads each system's C-Keys and cylinders into lists the same way. For each C-Key
 * it fills a new Accesses object, placing at each cylinder's AccessesIndex the pair of levels that
 * GetAccessLevel derives from the key type and the cylinder type. GetAccessesData turns the stored
 * levels into a byte array for the command's data parameter.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.Utils;
using System.Collections.Generic;
using ElvoTor.Types.Jobs;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Types.Accesses;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(678, "Generate all the C-Key accesses for existing systems and C-Keys")]
    public class DBUpdate_678 : DBUpdateBase
    {
        public DBUpdate_678()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Only the ID column is selected, so GetInteger(0) reads it.
            IDatabaseRows systemRows = connection.CreateQuery("SELECT [ID] FROM [systems].[Systems]").ExecuteQuery();
            int countSystems = systemRows.CountRows();
            List<int> listSystems = new List<int>();
            // Each pass reads the current row and then calls NextRow, so the loop depends on
            // CountRows giving the full count. The reader is closed before the per-system queries
            // start.
            for (int i = 0; i<countSystems; i++)
            {
                int idSystem = systemRows.GetInteger(0);
                listSystems.Add(idSystem);
                systemRows.NextRow();
            }
            systemRows.Close();

            // Keys and cylinders are both filtered by @IDSystem, so a key only receives levels for
            // cylinders of its own system.
            for (int iSystem = 0; iSystem < countSystems; iSystem++)
            {
                int idSystem = listSystems[iSystem];
                CKeyFieldIndexer indexerCKeys = new CKeyFieldIndexer();
                // The same indexer instance is given to ExecuteQuery and is then used to Read each
                // row into a CKey.
                IDatabaseRows cKeysRows = connection.CreateQuery("SELECT * FROM [cKeys].[cKeys] WHERE [IDSystem]=@IDSystem;").AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem).ExecuteQuery(indexerCKeys);
                int countCKeys = cKeysRows.CountRows();
                List<CKey> listCKeys = new List<CKey>();
                for(int i=0;i<countCKeys;i++)
                {
                    CKey cKey = indexerCKeys.Read(cKeysRows);
                    listCKeys.Add(cKey);
                    cKeysRows.NextRow();
                }
                cKeysRows.Close();

                CylinderFieldIndexer indexerCylinders = new CylinderFieldIndexer();
                IDatabaseRows cylindersRows = connection.CreateQuery("SELECT * FROM [cylinders].[cylinders] WHERE [IDSystem]=@IDSystem;").AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, idSystem).ExecuteQuery(indexerCylinders);
                int countCylinders = cylindersRows.CountRows();
                List<Cylinder> listCylinders = new List<Cylinder>();
                for (int i=0;i<countCylinders;i++)
                {
                    Cylinder cylinder = indexerCylinders.Read(cylindersRows);
                    listCylinders.Add(cylinder);
                    cylindersRows.NextRow();
                }
                cylindersRows.Close();

                //Add the Accesses
                for(int iCKey = 0; iCKey < countCKeys; iCKey++)
                {
                    CKey cKey = listCKeys[iCKey];

                    // A fresh Accesses object is built per key, identified by the system, the key
                    // type CKey and the key's ID.
                    Accesses accesses = new Accesses();
                    accesses.IDSystem = idSystem;
                    accesses.ID.KeyType = ElvoTor.Types.Accesses.AccessesKeyType.CKey;
                    accesses.ID.IDKey = cKey.ID;

                    // With no cylinders this loop does nothing, but the record is still written. A
                    // system with no C-Keys gets no records.
                    for(int iCylinder = 0; iCylinder < countCylinders; iCylinder++)
                    {
                        Cylinder cylinder = listCylinders[iCylinder];

                        // Example: a SubMaster key on an EM cylinder yields SubMasterCKeyON first
                        // and CKeyOFF second.
                        AccessTypes accessType = GetAccessLevel(cKey, cylinder);
                        accesses.SetAccess(cylinder.AccessesIndex, accessType);
                    }

                    IDatabaseCommand command = connection.CreateCommand(Database.DBStoredProcedureNames.StoredProcedureNames.Accesses.CreateAccesses);
                    command.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, accesses.IDSystem);
                    command.AddParameter("@KeyType", DatabaseParameterFieldType.Byte, accesses.ID.KeyType);
                    command.AddParameter("@IDKey", DatabaseParameterFieldType.Integer, accesses.ID.IDKey);
                    command.AddParameter("@FirstIndex", DatabaseParameterFieldType.Integer, accesses.FirstIndex);
                    // GetAccessesData converts each level to one byte, because the parameter is
                    // sent as a byte array.
                    command.AddParameter("@AccessesData", DatabaseParameterFieldType.ByteArray, GetAccessesData(accesses.AccessesData));

                    int rowsAffected = command.Execute();
                    // Any count other than one throws and stops the migration at that key. This
                    // method does not remove records already written for earlier keys.
                    if(rowsAffected!= 1)
                    {
                        throw new Exception();
                    }
                }
            }
        }

        /// <summary>
        /// The key type picks one level: Master, Replacement and OldMaster give MasterCKeyON,
        /// SubMaster gives SubMasterCKeyON, and Normal or any other type gives NormalCKeyON. The
        /// cylinder type then sets each of the two sides to that level, to CKeyOFF or to None. For
        /// example, E_ gives the level and None, MM gives CKeyOFF twice, and an unlisted cylinder
        /// type also gives CKeyOFF on both sides.
        /// </summary>
        private AccessTypes GetAccessLevel(CKey cKey, Cylinder cylinder)
        {
            AccessType cKeyLevel = AccessType.None;
            switch (cKey.Type)
            {
                case CKeyType.Master:
                case CKeyType.Replacement:
                case CKeyType.OldMaster:
                    cKeyLevel = AccessType.MasterCKeyON;
                    break;
                case CKeyType.SubMaster:
                    cKeyLevel = AccessType.SubMasterCKeyON;
                    break;
                case CKeyType.Normal:
                    cKeyLevel = AccessType.NormalCKeyON;
                    break;
                default:
                    cKeyLevel = AccessType.NormalCKeyON;
                    break;
            }

            switch (cylinder.Type)
            {
                case CylinderType.E_:
                    return new AccessTypes(cKeyLevel, AccessType.None);
                case CylinderType._E:
                    return new AccessTypes(AccessType.None, cKeyLevel);
                case CylinderType.EE:
                    return new AccessTypes(cKeyLevel, cKeyLevel);
                case CylinderType.EM:
                    return new AccessTypes(cKeyLevel, AccessType.CKeyOFF);
                case CylinderType.ME:
                    return new AccessTypes(AccessType.CKeyOFF, cKeyLevel);
                case CylinderType.M_:
                    return new AccessTypes(AccessType.CKeyOFF, AccessType.None);
                case CylinderType._M:
                    return new AccessTypes(AccessType.None, AccessType.CKeyOFF);
                case CylinderType.MM:
                    return new AccessTypes(AccessType.CKeyOFF, AccessType.CKeyOFF);
                default:
                    return new AccessTypes(AccessType.CKeyOFF, AccessType.CKeyOFF);
            }

        }

        /// <summary>
        /// Each entry becomes its AccessType value cast to a byte, in the same order and with the
        /// same length as the input.
        /// </summary>
        private byte[] GetAccessesData(AccessType[] accesses)
        {
            byte[] data = new byte[accesses.Length];
            for(int i=0;i<data.Length;i++)
            {
                data[i]=(byte)accesses[i];
            }
            return data;
        }
    }
}
