/*
 * Migration step 1136 rewrites CKey access rows so that each qualifying CKey gets access entries
 * for the cylinder groups of its system. It first buffers every system ID from
 * [systems].[Systems]. Then, for each system, it loads CKeys, cylinder groups, cylinders and
 * access rows through stored procedures, closing each row set before the next query. A CKey is
 * rewritten only when it is not OldMaster or Replacement, has an access row, and some cylinder's
 * stored A/B pair falls outside the combination its cylinder type allows. The new record is built
 * from scratch and sent to UpdateAccesses, with its data packed by GetAccessBytes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Database.DBFieldNames;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1136, "Update cylinder group accesses from CKey Lockchart")]
    public class DBUpdate_1136 : DBUpdateBase
    {
        public DBUpdate_1136()
        {

        }

        /// <summary>
        /// Work runs in a fixed order: all system IDs are read and their row set is closed, then
        /// each system is handled in full. Within a system, each key's update is written as soon as
        /// that key is decided, before the next key is examined.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

            // IDs are copied into systemIDs so that this row set can be closed before any
            // per-system command opens another one on the same connection.
            IDatabaseRows rows = connection.CreateQuery("SELECT [ID], [SystemNumber] FROM [systems].[Systems]").ExecuteQuery();

            int systemCount = rows.CountRows();
            List<int> systemIDs = new List<int>();

            // Each pass reads the current row and then calls NextRow, so exactly CountRows rows
            // are taken, in query order.
            for (int i = 0; i < systemCount; i++)
            {
                int id = rows.GetInteger(0);
                string name = rows.GetString(1).Trim();
                systemIDs.Add(id);

                rows.NextRow();
            }

            rows.Close();

            systemCount = systemIDs.Count;

            for (int i = 0; i < systemCount; i++)
            {
                int idSystem = systemIDs[i];

                // Indexers and collections are created anew for each system, so no keys, groups,
                // cylinders or accesses carry over from the previous system.
                CKeyFieldIndexer cKeyFieldIndexer = new CKeyFieldIndexer();
                ObservableCollection<CKey> cKeys = new ObservableCollection<CKey>();

                // The same indexer instance is passed to ExecuteQuery and then used to read each
                // row into a CKey.
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CKeys.GetCKeysBySystem);
                IDatabaseCommand param = command.AddParameter(SystemsFieldNames.ID, DatabaseParameterFieldType.Integer, idSystem);

                rows = command.ExecuteQuery(cKeyFieldIndexer);

                int rowCount = rows.CountRows();

                // The counter runs from 1 to rowCount only to repeat rowCount times; rows are
                // reached through NextRow, not through j.
                for (int j = 1; j <= rowCount; j++)
                {
                    CKey cKey = cKeyFieldIndexer.Read(rows);
                    cKeys.Add(cKey);

                    rows.NextRow();
                }

                rows.Close();

                CylinderGroupFieldIndexer cylinderGroupFieldIndexer = new CylinderGroupFieldIndexer();
                ObservableCollection<CylinderGroup> cylinderGroups = new ObservableCollection<CylinderGroup>();

                command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                // The cylinder group, cylinder and access procedures all receive idSystem, but
                // under different parameter names: a resource string here, the literal ID_SISTEMA
                // for cylinders, and SystemsFieldNames.ID for accesses.
                param = command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                rows = command.ExecuteQuery(cylinderGroupFieldIndexer);

                rowCount = rows.CountRows();

                for (int y = 1; y <= rowCount; y++)
                {
                    CylinderGroup cylinderGroup = cylinderGroupFieldIndexer.Read(rows);
                    cylinderGroups.Add(cylinderGroup);

                    rows.NextRow();
                }

                rows.Close();

                CylinderFieldIndexer cylinderFieldIndexer = new CylinderFieldIndexer();
                ObservableCollection<Cylinder> cylinders = new ObservableCollection<Cylinder>();

                command = connection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                param = command.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, idSystem);

                rows = command.ExecuteQuery(cylinderFieldIndexer);

                rowCount = rows.CountRows();

                for (int y = 1; y <= rowCount; y++)
                {
                    Cylinder cylinder = cylinderFieldIndexer.Read(rows);
                    cylinders.Add(cylinder);

                    rows.NextRow();
                }

                rows.Close();

                AccessesFieldIndexer accessesFieldIndexer = new AccessesFieldIndexer();
                // This is a List rather than an ObservableCollection because the key loop searches
                // it with List.Find.
                List<Accesses> accesses = new List<Accesses>();

                command = connection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                param = command.AddParameter(SystemsFieldNames.ID, DatabaseParameterFieldType.Integer, idSystem);

                rows = command.ExecuteQuery(accessesFieldIndexer);

                rowCount = rows.CountRows();

                for (int y = 1; y <= rowCount; y++)
                {
                    Accesses access = accessesFieldIndexer.Read(rows);
                    accesses.Add(access);

                    rows.NextRow();
                }

                rows.Close();

                // For each CKey in system update corresponding Cylinder Group access level, if it has any access

                foreach (CKey cKey in cKeys)
                {
                    // Don't check Replacement or OldMaster CKeys

                    if (cKey.Type == CKeyType.OldMaster || cKey.Type == CKeyType.Replacement)
                        continue;

                    // Find returns the first access row with this key ID and key type CKey, or
                    // null; a key without such a row is skipped and nothing is written for it.
                    Accesses cKeyAccess = accesses.Find(p => p.ID.IDKey == cKey.ID && p.ID.KeyType == AccessesKeyType.CKey);

                    if (cKeyAccess == null)
                        continue;

                    #region Check if has any access

                    // hasAnyAccess turns true as soon as one cylinder's stored pair differs from
                    // what the key type allows; a single such cylinder is enough to rewrite the
                    // key.
                    bool hasAnyAccess = false;

                    // keyFuncAccess is the ON value matching the key type; any type other than
                    // Master, SubMaster or Normal leaves it None.
                    AccessType keyFuncAccess = AccessType.None;

                    if (cKey.Type == CKeyType.Master)
                    {
                        keyFuncAccess = AccessType.MasterCKeyON;
                    }
                    if (cKey.Type == CKeyType.SubMaster)
                    {
                        keyFuncAccess = AccessType.SubMasterCKeyON;
                    }
                    if (cKey.Type == CKeyType.Normal)
                    {
                        keyFuncAccess = AccessType.NormalCKeyON;
                    }

                    foreach (Cylinder cylinder in cylinders)
                    {
                        // This check sits at the top of each pass, so once a case sets
                        // hasAnyAccess the loop stops at the next cylinder. A continue inside the
                        // switch moves on to the next cylinder, while break only leaves the
                        // switch.
                        if (hasAnyAccess)
                            break;

                        // The pair comes from the key's existing access row, at the cylinder's
                        // AccessesIndex.
                        AccessTypes cylinderAccess = cKeyAccess.GetAccess(cylinder.AccessesIndex);

                        switch (cylinder.Type)
                        {
                            case CylinderType.E_:
                                // Example for a Master key: an A of MasterCKeyON or CKeyOFF with B
                                // equal to 0 is accepted, and the next cylinder is checked. An A
                                // of SubMasterCKeyON, or any nonzero B, marks access.
                                if (((cylinderAccess.A == keyFuncAccess) || cylinderAccess.A == AccessType.CKeyOFF) && cylinderAccess.B == 0)
                                    continue;

                                hasAnyAccess = true;
                                break;
                            case CylinderType._E:
                                if (((cylinderAccess.B == keyFuncAccess) || cylinderAccess.B == AccessType.CKeyOFF) && cylinderAccess.A == 0)
                                    continue;

                                hasAnyAccess = true;
                                break;
                            case CylinderType.EM:
                                // EM requires CKeyOFF in B rather than 0. For a Normal key,
                                // (NormalCKeyON, CKeyOFF) passes, while NormalCKeyON paired with
                                // any other B marks access.
                                if (((cylinderAccess.A == keyFuncAccess) || cylinderAccess.A == AccessType.CKeyOFF) && cylinderAccess.B == AccessType.CKeyOFF)
                                    continue;

                                hasAnyAccess = true;
                                break;
                            case CylinderType.ME:
                                if (((cylinderAccess.B == keyFuncAccess) || cylinderAccess.B == AccessType.CKeyOFF) && cylinderAccess.A == AccessType.CKeyOFF)
                                    continue;

                                hasAnyAccess = true;
                                break;
                            case CylinderType.EE:
                                // EE accepts either the key's own ON value or CKeyOFF,
                                // independently, on both A and B.
                                if (((cylinderAccess.A == keyFuncAccess) || cylinderAccess.A == AccessType.CKeyOFF) && ((cylinderAccess.B == keyFuncAccess) || cylinderAccess.B == AccessType.CKeyOFF))
                                    continue;

                                hasAnyAccess = true;
                                break;
                            case CylinderType.None:
                                // A cylinder of type None marks access only when both A and B are
                                // nonzero. Types without a case here, such as MM, M_ and _M, never
                                // mark access.
                                if (cylinderAccess.A != 0 && cylinderAccess.B != 0)
                                    hasAnyAccess = true;
                                break;
                        }
                    }

                    // Keys with no marked cylinder keep their stored row unchanged.
                    if (hasAnyAccess == false)
                        continue;

                    #endregion

                    #region Setup Accesses

                    // The record starts with only the system and key identity. All of its access
                    // data comes from the SetAccess calls below, and none of the values in
                    // cKeyAccess are copied in.
                    Accesses cylinderGroupAccess = new Accesses()
                    {
                        IDSystem = idSystem,
                        ID = new AccessesID(AccessesKeyType.CKey, cKey.ID)
                    };

                    // Every cylinder group of the system is set to (Disabled, None) for this key.
                    foreach (CylinderGroup cylinderGroup in cylinderGroups)
                    {
                        cylinderGroupAccess.SetAccess(cylinderGroup.AccessesIndex, new AccessTypes(AccessType.Disabled, AccessType.None));
                    }

                    // This reset pass runs before the typed pass, so a cylinder whose type has no
                    // case in the switch below still ends up as (None, None).
                    foreach (Cylinder cylinder in cylinders)
                    {
                        // First, remove all cylinder accesses

                        cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                    }

                    // Example for a SubMaster key: an ME cylinder becomes (CKeyOFF,
                    // SubMasterCKeyON) and an EE cylinder becomes (SubMasterCKeyON,
                    // SubMasterCKeyON).
                    foreach (Cylinder cylinder in cylinders)
                    {
                        // Now, activate the required cylinder accesses only

                        switch (cylinder.Type)
                        {
                            case CylinderType.E_:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(keyFuncAccess, AccessType.None));
                                break;
                            case CylinderType._E:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, keyFuncAccess));
                                break;
                            case CylinderType.EM:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(keyFuncAccess, AccessType.CKeyOFF));
                                break;
                            case CylinderType.ME:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.CKeyOFF, keyFuncAccess));
                                break;
                            case CylinderType.EE:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(keyFuncAccess, keyFuncAccess));
                                break;
                            // These types get the same (None, None) pair as the reset pass.
                            case CylinderType.MM:
                            case CylinderType.M_:
                            case CylinderType._M:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                                break;
                            case CylinderType.None:
                                cylinderGroupAccess.SetAccess(cylinder.AccessesIndex, new AccessTypes(AccessType.None, AccessType.None));
                                break;
                        }
                    }

                    #endregion

                    // Update over Database

                    command = connection.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);
                    // The parameters are the system ID, the key ID, the key type sent as Byte,
                    // FirstIndex and the access data as a byte array; one UpdateAccesses call is
                    // made per rewritten key.
                    command.AddParameter(SystemsFieldNames.ID, DatabaseParameterFieldType.Integer, cylinderGroupAccess.IDSystem);
                    command.AddParameter(AccessesFieldNames.IDKEY, DatabaseParameterFieldType.Integer, cylinderGroupAccess.ID.IDKey);
                    command.AddParameter(AccessesFieldNames.KEYTYPE, DatabaseParameterFieldType.Byte, cylinderGroupAccess.ID.KeyType);
                    command.AddParameter(AccessesFieldNames.FIRSTINDEX, DatabaseParameterFieldType.Integer, cylinderGroupAccess.FirstIndex);
                    command.AddParameter(AccessesFieldNames.ACCESSES, DatabaseParameterFieldType.ByteArray, GetAccessBytes(cylinderGroupAccess.AccessesData));
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Packs the access values one per byte, in array order, by casting each AccessType; a
        /// three-element array gives three bytes, and an empty array gives an empty one.
        /// </summary>
        private byte[] GetAccessBytes(AccessType[] data)
        {
            int count = data.Length;
            byte[] accessesData = new byte[count];

            for (int i = 0; i < count; i++)
            {
                accessesData[i] = (byte)data[i];
            }

            return accessesData;
        }
    }
}
