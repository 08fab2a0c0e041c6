using System;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Update step 1069: for each archived document about cylinders, it writes the ID values stored
    /// in the document back into the live cylinder, key, key group and key line rows.
    /// </summary>
    [DBUpdateInformation(1069, "Update external ID of cylinder to use id cylinder instead of PID")]
    public class DBUpdate_1069 : DBUpdateBase
    {
        public DBUpdate_1069()
        {
        }

        /// <summary>
        /// Runs every statement on the passed connection. Each matched row gets its own UPDATE, so
        /// the number of statements grows with the number of items in the archived documents.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            //Select all backwards storage that uses a cylinder (only those are the ones that needs to be changed)
            IDatabaseRows rows = connection.CreateQuery(@"
WITH Temp AS (
	select IDBackwardsStorage from historicBackwards.BackwardsStorage where IDType=5000
	union
	select IDBackwardsStorage from historicBackwards.BackwardsStorage where IDType=5003
)
SELECT BS.IDBackwardsStorage
	,BS.IDType
	FROM historicBackwards.BackwardsStorage BS	
	inner join temp with (nolock) on BS.IDBackwardsStorage =temp.IDBackwardsStorage").ExecuteQuery();
            // The row count is read once, before the loop, and the loop then walks the rows with
            // NextRow, one row per pass.
            int len = rows.CountRows();

            // The IDs are collected first and the reader is closed before any document is loaded.
            // The later queries then run on the same connection without an open reader.
            List<int> ids = new List<int>();
            for (int i = 0; i < len; i++)
            {
                int ID = rows.GetInteger(0);
                string Type = rows.GetString(1).Trim();

                // Rows whose second column reads XML or JSON after trimming are left out of the
                // list.
                if (Type != "XML" && Type != "JSON")
                {
                    ids.Add(ID);
                }

                rows.NextRow();
            }
            rows.Close();

            // The storage manager comes from the service locator, so it has to be registered
            // before this update runs.
            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            //For each one, update its value
            len = ids.Count;
            for (int i = 0; i < len; i++)
            {
                int ID = ids[i];

                // Loads the archived document through the same connection that this update uses.
                BackwardsStorageDocument document = backwardsStorageManager.GetDocumentInDatabase(ID, connection);

                // XML documents are skipped. All other document types go through the cylinder
                // pass, and only ELS documents also go through the key passes below.
                if (document.DocumentType != BackwardsStorageDocumentType.XML)
                {
                    //Get list of old and new external IDs
                    List<string> oldIDs = document.GetItemsField("Cylinders/ID");
                    // This list is read by position next to oldIDs, so entry j of both lists has
                    // to describe the same item.
                    List<string> externalIDs = document.GetItemsField("Cylinders/IDExternal");

                    //Find with the ID cylinder which are the current values (need to query current cylinders)
                    List<Cylinder> cylinders = new List<Cylinder>();
                    // Runs one lookup per archived item, with the document ID bound as the system
                    // version.
                    for (int j = 0, len2 = oldIDs.Count; j < len2; j++)
                    {
                        IDatabaseRows subRows = connection.CreateQuery(@"
select IDCylinder,IDExternal,PID from cylinders.cylinders
where IDSystemVersion=@V and PID=@PID")
                                                                  .AddParameter("@V", DatabaseParameterFieldType.Integer, ID)
                                                                  .AddParameter("@PID", DatabaseParameterFieldType.String, externalIDs[j])
                                                                  .ExecuteQuery(new CylinderFieldIndexer());

                        // Zero matches or more than one match both skip the item, so a PID that is
                        // missing or appears twice leaves its row unchanged.
                        if (subRows.CountRows() != 1)
                        {
                            // The reader is closed before continue, so the next CreateQuery does
                            // not find a reader still open.
                            subRows.Close();
                            //Continue with next cylinder since not found
                            continue;
                        }

                        // The single matched row is read into a Cylinder through the indexer that
                        // the query was run with.
                        Cylinder cylinder = ((CylinderFieldIndexer)subRows.FieldIndexer).Read(subRows);

                        // This overwrites IDExternal in memory only. The database changes in the
                        // update loop below.
                        cylinder.IDExternal = oldIDs[j];//THIS IS THE RIGHT VALUE TO USE, IT'S THE VALUE STORED IN BACKWARDS STORAGE

                        cylinders.Add(cylinder);

                        subRows.Close();
                    }

                    //Finally update the cylinders
                    for (int j = 0; j < cylinders.Count; j++)
                    {
                        // The row is matched by its cylinder ID, and IDExternal is set from the
                        // value that was just put into IDExternal. Cylinders that were skipped
                        // above get no update.
                        IDatabaseQuery updateQuery = connection.CreateQuery(
                            @"UPDATE cylinders.cylinders SET IDExternal=@IDExternal WHERE IDCylinder=@IDRow and IDSystemVersion=@IDSystemVersion")
                                .AddParameter("@IDSystemVersion", DatabaseParameterFieldType.Integer, ID)
                                .AddParameter("@IDRow", DatabaseParameterFieldType.Integer, cylinders[j].ID)
                                .AddParameter("@IDExternal", DatabaseParameterFieldType.String, cylinders[j].IDExternal);

                        //Executes update
                        int result = updateQuery.Execute();
                    }

                    //For backwards ELS, change also in key objects
                    if (document.DocumentType == BackwardsStorageDocumentType.ELS)
                    {
                        //Get list of old and new external IDs
                        List<string> elsOldIDs = document.GetItemsField("ElectronicKeys/ID");
                        // Read by position next to elsOldIDs, in the same way as the cylinder
                        // lists.
                        List<string> elsExternalIDs = document.GetItemsField("ElectronicKeys/IDExternal");

                        //Find which are the current values (need to query current keys)
                        List<ElectronicKey> electronicKeys = new List<ElectronicKey>();
                        // Same lookup as for cylinders, but on electronic keys: exactly one match
                        // is required, or the key is skipped.
                        for (int j = 0, len2 = elsOldIDs.Count; j < len2; j++)
                        {
                            IDatabaseRows subRows = connection.CreateQuery(@"
select IDElectronicKey,PID from electronicKeys.electronicKeys
where IDSystemVersion=@V and PID=@PID")
                                                                  .AddParameter("@V", DatabaseParameterFieldType.Integer, ID)
                                                                  .AddParameter("@PID", DatabaseParameterFieldType.String, elsExternalIDs[j])
                                                                  .ExecuteQuery(new ElectronicKeyFieldIndexer());

                            // A key that is not found, or that matches more than once, is skipped
                            // without an error.
                            if (subRows.CountRows() != 1)
                            {
                                subRows.Close();
                                //Continue with next key since not found
                                continue;
                            }

                            // Reads the matched key through the indexer given to ExecuteQuery.
                            ElectronicKey key = ((ElectronicKeyFieldIndexer)subRows.FieldIndexer).Read(subRows);

                            // Sets the in-memory IDExternal to the archived ID, which the update
                            // below then writes.
                            key.IDExternal = elsOldIDs[j];//THIS IS THE RIGHT VALUE TO USE, IT'S THE VALUE STORED IN BACKWARDS STORAGE

                            electronicKeys.Add(key);

                            subRows.Close();
                        }

                        //Finally update the keys
                        for (int j = 0; j < electronicKeys.Count; j++)
                        {
                            // Matches on the key's ID and system version and writes the archived
                            // value into IDExternal.
                            IDatabaseQuery updateQuery = connection.CreateQuery(
                                @"UPDATE electronicKeys.electronicKeys SET IDExternal=@IDExternal WHERE IDElectronicKey=@IDRow and IDSystemVersion=@IDSystemVersion")
                                    .AddParameter("@IDSystemVersion", DatabaseParameterFieldType.Integer, ID)
                                    .AddParameter("@IDRow", DatabaseParameterFieldType.Integer, electronicKeys[j].ID)
                                    .AddParameter("@IDExternal", DatabaseParameterFieldType.String, electronicKeys[j].IDExternal);

                            //Executes update
                            int result = updateQuery.Execute();
                        }

                        // Mechanical keys get the same read, match and update pass, but on
                        // electronicKeys.mechanicalKeys.
                        List<string> mechOldIDs = document.GetItemsField("MechanicalKeys/ID");
                        List<string> mechExternalIDs = document.GetItemsField("MechanicalKeys/IDExternal");

                        //Find which are the current values (need to query current keys)
                        List<MechanicalKey> mechanicalKeys = new List<MechanicalKey>();
                        // Exactly one match per archived entry is required here too.
                        for (int j = 0, len2 = mechOldIDs.Count; j < len2; j++)
                        {
                            IDatabaseRows subRows = connection.CreateQuery(@"
select IDMechanicalKey,PID from electronicKeys.mechanicalKeys
where IDSystemVersion=@V and PID=@PID")
                                                                  .AddParameter("@V", DatabaseParameterFieldType.Integer, ID)
                                                                  .AddParameter("@PID", DatabaseParameterFieldType.String, mechExternalIDs[j])
                                                                  .ExecuteQuery(new MechanicalKeyFieldIndexer());

                            // Items with no match or with several matches are skipped.
                            if (subRows.CountRows() != 1)
                            {
                                subRows.Close();
                                //Continue with next key since not found
                                continue;
                            }

                            // Reads the matched mechanical key.
                            MechanicalKey key = ((MechanicalKeyFieldIndexer)subRows.FieldIndexer).Read(subRows);

                            // Changes the in-memory value only. The SQL below writes it.
                            key.IDExternal = mechOldIDs[j];//THIS IS THE RIGHT VALUE TO USE, IT'S THE VALUE STORED IN BACKWARDS STORAGE

                            mechanicalKeys.Add(key);

                            subRows.Close();
                        }

                        //Finally update the keys
                        for (int j = 0; j < mechanicalKeys.Count; j++)
                        {
                            // Same row ID and system version filter as the other passes.
                            IDatabaseQuery updateQuery = connection.CreateQuery(
                                @"UPDATE electronicKeys.mechanicalKeys SET IDExternal=@IDExternal WHERE IDMechanicalKey=@IDRow and IDSystemVersion=@IDSystemVersion")
                                    .AddParameter("@IDSystemVersion", DatabaseParameterFieldType.Integer, ID)
                                    .AddParameter("@IDRow", DatabaseParameterFieldType.Integer, mechanicalKeys[j].ID)
                                    .AddParameter("@IDExternal", DatabaseParameterFieldType.String, mechanicalKeys[j].IDExternal);

                            //Executes update
                            int result = updateQuery.Execute();
                        }

                        // Key groups live in electronicKeys.groupKeys, and their fields are read
                        // from the KeyGroups path of the document.
                        List<string> groupOldIDs = document.GetItemsField("KeyGroups/ID");
                        List<string> groupExternalIDs = document.GetItemsField("KeyGroups/IDExternal");

                        //Find which are the current values (need to query current key groups)
                        List<KeyGroup> keyGroups = new List<KeyGroup>();
                        // One lookup per archived key group.
                        for (int j = 0, len2 = groupOldIDs.Count; j < len2; j++)
                        {
                            IDatabaseRows subRows = connection.CreateQuery(@"
select IDKeyGroup,PID from electronicKeys.groupKeys
where IDSystemVersion=@V and PID=@PID")
                                                                  .AddParameter("@V", DatabaseParameterFieldType.Integer, ID)
                                                                  .AddParameter("@PID", DatabaseParameterFieldType.String, groupExternalIDs[j])
                                                                  .ExecuteQuery(new KeyGroupFieldIndexer());

                            // Unmatched or duplicate key groups are skipped.
                            if (subRows.CountRows() != 1)
                            {
                                subRows.Close();
                                //Continue with next key group since not found
                                continue;
                            }

                            // The variable name is key, but the object is a KeyGroup.
                            KeyGroup key = ((KeyGroupFieldIndexer)subRows.FieldIndexer).Read(subRows);

                            // Sets the in-memory value that the update below uses as its PID
                            // filter.
                            key.IDExternal = groupOldIDs[j];//THIS IS THE RIGHT VALUE TO USE, IT'S THE VALUE STORED IN BACKWARDS STORAGE

                            keyGroups.Add(key);

                            subRows.Close();
                        }

                        //Finally update the key groups
                        for (int j = 0; j < keyGroups.Count; j++)
                        {
                            // Writes the archived value into the key group's IDExternal.
                            IDatabaseQuery updateQuery = connection.CreateQuery(
                                @"UPDATE electronicKeys.groupKeys SET IDExternal=@IDExternal WHERE IDKeyGroup=@IDRow and IDSystemVersion=@IDSystemVersion")
                                    .AddParameter("@IDSystemVersion", DatabaseParameterFieldType.Integer, ID)
                                    .AddParameter("@IDRow", DatabaseParameterFieldType.Integer, keyGroups[j].ID)
                                    .AddParameter("@IDExternal", DatabaseParameterFieldType.String, keyGroups[j].IDExternal);

                            //Executes update
                            int result = updateQuery.Execute();
                        }

                        // Key lines are the last pass, and they too are handled only for ELS
                        // documents.
                        List<string> keyLineOldIDs = document.GetItemsField("KeyLines/ID");
                        List<string> keyLineExternalIDs = document.GetItemsField("KeyLines/IDExternal");

                        //Find which are the current values (need to query current key lines)
                        List<KeyLine> keyLines = new List<KeyLine>();
                        // One lookup per archived key line.
                        for (int j = 0, len2 = keyLineOldIDs.Count; j < len2; j++)
                        {
                            IDatabaseRows subRows = connection.CreateQuery(@"
select IDKeyLine,PID from electronicKeys.keyLines
where IDSystemVersion=@V and PID=@PID")
                                                                  .AddParameter("@V", DatabaseParameterFieldType.Integer, ID)
                                                                  .AddParameter("@PID", DatabaseParameterFieldType.String, keyLineExternalIDs[j])
                                                                  .ExecuteQuery(new KeyLineFieldIndexer());

                            // Unmatched or duplicate key lines are skipped.
                            if (subRows.CountRows() != 1)
                            {
                                subRows.Close();
                                //Continue with next key line since not found
                                continue;
                            }

                            // Reads the matched key line.
                            KeyLine key = ((KeyLineFieldIndexer)subRows.FieldIndexer).Read(subRows);

                            // Sets the in-memory value that the update below uses as its PID
                            // filter.
                            key.IDExternal = keyLineOldIDs[j];//THIS IS THE RIGHT VALUE TO USE, IT'S THE VALUE STORED IN BACKWARDS STORAGE

                            keyLines.Add(key);

                            subRows.Close();
                        }

                        //Finally update the key lines
                        for (int j = 0; j < keyLines.Count; j++)
                        {
                            // Writes the archived value into the key line's IDExternal.
                            IDatabaseQuery updateQuery = connection.CreateQuery(
                                @"UPDATE electronicKeys.keyLines SET IDExternal=@IDExternal WHERE IDKeyLine=@IDRow and IDSystemVersion=@IDSystemVersion")
                                    .AddParameter("@IDSystemVersion", DatabaseParameterFieldType.Integer, ID)
                                    .AddParameter("@IDRow", DatabaseParameterFieldType.Integer, keyLines[j].ID)
                                    .AddParameter("@IDExternal", DatabaseParameterFieldType.String, keyLines[j].IDExternal);

                            //Executes update
                            int result = updateQuery.Execute();
                        }


                    }
                }
            }
        }

    }
}
