/*
 * Moves a system's backwards-storage document in and out of a backup section, then adjusts stored
 * external IDs when an older backup is restored. GetData reads the document through the
 * IBackwardsStorageManager service and keeps its two type codes and two compressed payloads as
 * Byte and hexadecimal text. SaveData turns those back into bytes and recreates the document in
 * the database. Then, based on the backup header's FileVersion, it may run ConversionStage01
 * and/or ConversionStage02. Each stage reloads the document it just wrote and uses its item fields
 * to rewrite IDExternal in the cylinder, electronic key, mechanical key, key group and key line
 * tables.
 */
using ElvoTor.Managers.Database;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;

using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Types;


namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionBackwardsCompatibilityInformation : MBDataPart
    {
        /// <summary>
        /// System the section belongs to; GetData copies it from the loaded document, while
        /// SaveData ignores it and uses its idSystem argument.
        /// </summary>
        private Int32 _IDSystem;
        /// <summary>
        /// Numeric code of BackwardsStorageDocumentType, narrowed to a Byte so it can be written
        /// into the section and cast back in SaveData.
        /// </summary>
        private Byte _DocumentType;
        /// <summary>
        /// Compressed document bytes as hexadecimal text, two characters per byte, so a 3-byte
        /// payload becomes a 6-character string.
        /// </summary>
        private String _Data;
        /// <summary>
        /// A value of 0 is the "not present" marker: SaveData then falls back to DocumentType.
        /// </summary>
        private Byte _LastDocumentType;
        /// <summary>
        /// An empty string is the "not present" marker: SaveData then reuses the decoded Data
        /// bytes.
        /// </summary>
        private String _LastData;

        /// <summary>
        /// Starts with zero codes and empty strings so that a section with no last-document values
        /// restores through the fallbacks in SaveData rather than decoding null.
        /// </summary>
        public MBSectionBackwardsCompatibilityInformation()
            : base()
        {
            this.IDSystem = 0;
            this.DocumentType = 0;
            this.Data = "";

            this.LastDocumentType = 0;
            this.LastData = "";
        }

        public Int32 IDSystem
        {
            get
            {
                return this._IDSystem;
            }
            set
            {
                this._IDSystem = value;
            }
        }

        public Byte DocumentType
        {
            get
            {
                return this._DocumentType;
            }
            set
            {
                this._DocumentType = value;
            }
        }

        public String Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                this._Data = value;
            }
        }

        public Byte LastDocumentType
        {
            get
            {
                return this._LastDocumentType;
            }
            set
            {
                this._LastDocumentType = value;
            }
        }

        public String LastData
        {
            get
            {
                return this._LastData;
            }
            set
            {
                this._LastData = value;
            }
        }

        /// <summary>
        /// Fills the section from the database. The document is looked up by idSystem with a null
        /// connection, and every value is taken from that document, including IDSystem.
        /// </summary>
        public void GetData(MBContext context, Int32 idSystem)
        {
            var backwardsStorageManager = ServiceLocator.Current.GetService<Managers.BackwardsStorage.Interfaces.IBackwardsStorageManager>();
            BackwardsStorageDocument backwardsStorageDocument = backwardsStorageManager.GetDocumentInDatabase(idSystem, null);

            // Taken from the loaded document rather than from the idSystem argument.
            this.IDSystem = backwardsStorageDocument.IDSystem;
            
            this.DocumentType = (Byte)backwardsStorageDocument.DocumentType;
            // The raw compressed bytes are stored as hex text so they can be written as a plain
            // string; SaveData decodes them with HexadecimalToByteArray.
            this.Data = HexadecimalUtils.ByteArrayToHexadecimal(backwardsStorageDocument.GetRawCompressedBackwardsStorageDocument());

            this.LastDocumentType = (Byte)backwardsStorageDocument.LastDocumentType;
            this.LastData = HexadecimalUtils.ByteArrayToHexadecimal(backwardsStorageDocument.GetLastRawCompressedBackwardsStorageDocument());
        }

        /// <summary>
        /// Restores the document for idSystem from the section, then runs the conversion stages for
        /// older file versions. The document must be written first, because both stages read it
        /// back from the database to get their item fields.
        /// </summary>
        public void SaveData(MBContext context, Int32 idSystem)
        {
            var backwardsStorageManager = ServiceLocator.Current.GetService<Managers.BackwardsStorage.Interfaces.IBackwardsStorageManager>();
            

            // Reverses the Byte narrowing done in GetData.
            BackwardsStorageDocumentType documentType = (BackwardsStorageDocumentType)this.DocumentType;
            Byte[] rawData = HexadecimalUtils.HexadecimalToByteArray(this.Data);

            // Fallback for sections with no last-document type: a LastDocumentType of 0 makes the
            // last type equal the current type, so for example DocumentType 2 with
            // LastDocumentType 0 yields 2 for both.
            BackwardsStorageDocumentType lastDocumentType = (this.LastDocumentType == 0) ? documentType : (BackwardsStorageDocumentType)this.LastDocumentType;
            // With LastData empty, the same rawData array is passed as both the current and the
            // last payload instead of decoding an empty string.
            Byte[] lastData = (this.LastData != "") ? HexadecimalUtils.HexadecimalToByteArray(this.LastData) : rawData;

            backwardsStorageManager.CreateDocumentInDatabaseDirect(idSystem, documentType, rawData, lastDocumentType, lastData);

            // Version thresholds: FileVersion 12 runs both stages, Stage01 first; FileVersion 13
            // runs only Stage02; 14 and above run neither.
            if (context.Header.FileVersion < 13)
            {
                this.ConversionStage01(idSystem);
            }

            if (context.Header.FileVersion < 14)
            {
                this.ConversionStage02(idSystem);
            }
        }
        

        /// <summary>
        /// For non-XML documents, renames rows whose IDExternal equals an item's per-table old
        /// field (for cylinders, IDExternalCylinder) to that item's IDExternal value. Every table
        /// is handled in two passes, lookups first and then updates by primary ID. Only lookups
        /// matching exactly one row lead to an update.
        /// </summary>
        private void ConversionStage01(Int32 idSystem)
        {
            var backwardsStorageManager = ServiceLocator.Current.GetService<Managers.BackwardsStorage.Interfaces.IBackwardsStorageManager>();
            

            // The using block disposes the connection on every exit, including the early return
            // for XML documents.
            using (var DBConn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // Reads back the document SaveData just created, through this stage's connection.
                BackwardsStorageDocument backwardsStorageDocument = backwardsStorageManager.GetDocumentInDatabase(idSystem, DBConn);

                // XML documents need no ID conversion, so nothing in the database is touched.
                if (backwardsStorageDocument.DocumentType == BackwardsStorageDocumentType.XML)
                {
                    return;
                }





                // Both lists come from the same document items, so index i pairs the new
                // IDExternal with the old IDExternalCylinder of one item. The loop counts
                // newIDELSs, so cylinderIDExternals needs at least as many entries or the indexer
                // throws.
                List<String> newIDELSs = backwardsStorageDocument.GetItemsField("IDExternal");
                List<String> cylinderIDExternals = backwardsStorageDocument.GetItemsField("IDExternalCylinder");

                // Collects every cylinder to rename before any UPDATE runs, so no lookup sees a
                // value changed earlier in this stage. Example: items (new B, old A) and (new C,
                // old B). Both lookups find their single rows first, giving A→B and B→C. Updating
                // at once would leave two rows holding B when B is looked up, and that second item
                // would be skipped.
                List<Cylinder> cylinders = new List<Cylinder>();

                for (Int32 i = 0, c = newIDELSs.Count; i < c; i++)
                {
                    var queryID = DBConn.CreateQuery(@"
                              SELECT
                                  *
                              FROM
                                  tblCylinders
                              WHERE
                                  IDSystem = @IDSystem AND
                                  IDExternal = @IDExternal");
                    queryID.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    queryID.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, cylinderIDExternals[i]);
                    // A new indexer is made for each query; the same instance goes to ExecuteQuery
                    // and then reads the matched row into a Cylinder.
                    var cylinderFieldIndexer = new Managers.Database.FieldIndexers.CylinderFieldIndexer();
                    var rows = queryID.ExecuteQuery(cylinderFieldIndexer);
                    // Zero matches or several matches are both skipped without error, so ambiguous
                    // old IDs leave those rows unchanged. The reader is closed on this path as
                    // well as after a successful read.
                    if (rows.CountRows() != 1)
                    {
                        rows.Close();
                        continue;
                    }

                    Cylinder cylinder = cylinderFieldIndexer.Read(rows);
                    cylinder.IDExternal = newIDELSs[i]; // this operation is not supposed to be saved into file but it is supposed to be set the database for future operations/references
                    cylinders.Add(cylinder);
                    rows.Close();
                }

                // Second pass: each update is keyed by the row's primary ID found in the first
                // pass, so it hits exactly that row whatever its current IDExternal is.
                for (Int32 i = 0; i < cylinders.Count; i++)
                {
                    var query = DBConn.CreateQuery(@"
                    UPDATE
                    tblCylinders
                    SET
                    IDExternal = @IDExternal
                    WHERE
                    IDSystem = @IDSystem AND
                    ID = @ID");
                    query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, cylinders[i].IDExternal);
                    query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.Integer, cylinders[i].ID);
                    Int32 affectedRows = query.Execute();
                }




                // Only ELS documents carry the key, key group and key line mappings. Any other
                // non-XML type converts cylinders only.
                if (backwardsStorageDocument.DocumentType == BackwardsStorageDocumentType.ELS)
                {
                    // New values again come from the items' IDExternal field, paired by index with
                    // the IDExternalElectronicKey field. This list must be at least as long as
                    // newIDELKs.
                    List<String> newIDELKs = backwardsStorageDocument.GetItemsField("IDExternal");
                    List<String> electronicKeyIDExternals = backwardsStorageDocument.GetItemsField("IDExternalElectronicKey");

                    // Same look-up-all-then-update scheme as for cylinders, so renames within this
                    // table cannot affect each other's lookups.
                    List<ElectronicKey> electronicKeys = new List<ElectronicKey>();

                    for (Int32 i = 0, c = newIDELKs.Count; i < c; i++)
                    {
                        var queryID = DBConn.CreateQuery(@"
                              SELECT
                                  *
                              FROM
                                  tblElectronicKeys
                              WHERE
                                  IDSystem = @IDSystem AND
                                  IDExternal = @IDExternal");
                        queryID.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        queryID.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, electronicKeyIDExternals[i]);
                        var electronicKeyFieldIndexer = new Managers.Database.FieldIndexers.ElectronicKeyFieldIndexer();
                        var rows = queryID.ExecuteQuery(electronicKeyFieldIndexer);
                        // Only a unique match is renamed; missing or duplicate old IDs are
                        // skipped.
                        if (rows.CountRows() != 1)
                        {
                            rows.Close();
                            continue;
                        }

                        ElectronicKey electronicKey = electronicKeyFieldIndexer.Read(rows);
                        electronicKey.IDExternal = newIDELKs[i]; // this operation is not supposed to be saved into file but it is supposed to be set the database for future operations/references
                        electronicKeys.Add(electronicKey);
                        rows.Close();
                    }

                    // Updates by primary ID, one statement per electronic key found above.
                    for (Int32 i = 0; i < electronicKeys.Count; i++)
                    {
                        var query = DBConn.CreateQuery(@"
                             UPDATE
                                 tblElectronicKeys
                             SET
                                 IDExternal = @IDExternal
                             WHERE
                                 IDSystem = @IDSystem AND
                                 ID = @ID");
                        query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, electronicKeys[i].IDExternal);
                        query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.Integer, electronicKeys[i].ID);
                        Int32 affectedRows = query.Execute();
                    }

                  
                    // Pairs each item's IDExternal with its IDExternalMechanicalKey by index;
                    // mechanicalKeyIDExternals must have at least newIDMKs.Count entries.
                    List<String> newIDMKs = backwardsStorageDocument.GetItemsField("IDExternal");
                    List<String> mechanicalKeyIDExternals = backwardsStorageDocument.GetItemsField("IDExternalMechanicalKey");

                    List<MechanicalKey> mechanicalKeys = new List<MechanicalKey>();

                    for (Int32 i = 0, c = newIDMKs.Count; i < c; i++)
                    {
                        var queryID = DBConn.CreateQuery(@"
                              SELECT
                                  *
                              FROM
                                  tblMechanicalKeys
                              WHERE
                                  IDSystem = @IDSystem AND
                                  IDExternal = @IDExternal");
                        queryID.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        queryID.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, mechanicalKeyIDExternals[i]);
                        var mechanicalKeyFieldIndexer = new Managers.Database.FieldIndexers.MechanicalKeyFieldIndexer();
                        var rows = queryID.ExecuteQuery(mechanicalKeyFieldIndexer);
                        // Rows that are not uniquely matched are left as they are.
                        if (rows.CountRows() != 1)
                        {
                            rows.Close();
                            continue;
                        }

                        MechanicalKey mechanicalKey = mechanicalKeyFieldIndexer.Read(rows);
                        mechanicalKey.IDExternal = newIDMKs[i]; // this operation is not supposed to be saved into file but it is supposed to be set the database for future operations/references
                        mechanicalKeys.Add(mechanicalKey);
                        rows.Close();
                    }

                    // Writes the collected new IDExternal values back by primary ID.
                    for (Int32 i = 0; i < mechanicalKeys.Count; i++)
                    {
                        var query = DBConn.CreateQuery(@"
                             UPDATE
                                 tblMechanicalKeys
                             SET
                                 IDExternal = @IDExternal
                             WHERE
                                 IDSystem = @IDSystem AND
                                 ID = @ID");
                        query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, mechanicalKeys[i].IDExternal);
                        query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.Integer, mechanicalKeys[i].ID);
                        Int32 affectedRows = query.Execute();
                    }

                 
                    // Pairs each item's IDExternal with its IDExternalKeyGroup by index, as in the
                    // blocks above.
                    List<String> newIDKGs = backwardsStorageDocument.GetItemsField("IDExternal");
                    List<String> keyGroupIDExternals = backwardsStorageDocument.GetItemsField("IDExternalKeyGroup");

                    List<KeyGroup> keyGroups = new List<KeyGroup>();

                    for (Int32 i = 0, c = newIDKGs.Count; i < c; i++)
                    {
                        var queryID = DBConn.CreateQuery(@"
                              SELECT
                                  *
                              FROM
                                  tblKeyGroups
                              WHERE
                                  IDSystem = @IDSystem AND
                                  IDExternal = @IDExternal");
                        queryID.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        queryID.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, keyGroupIDExternals[i]);
                        var keyGroupFieldIndexer = new Managers.Database.FieldIndexers.KeyGroupFieldIndexer();
                        var rows = queryID.ExecuteQuery(keyGroupFieldIndexer);
                        // Skips missing or ambiguous key groups, closing the reader first.
                        if (rows.CountRows() != 1)
                        {
                            rows.Close();
                            continue;
                        }

                        KeyGroup keyGroup = keyGroupFieldIndexer.Read(rows);
                        keyGroup.IDExternal = newIDKGs[i]; // this operation is not supposed to be saved into file but it is supposed to be set the database for future operations/references
                        keyGroups.Add(keyGroup);
                        rows.Close();
                    }

                    // Applies the key group renames only after all lookups are done.
                    for (Int32 i = 0; i < keyGroups.Count; i++)
                    {
                        var query = DBConn.CreateQuery(@"
                              UPDATE
                                  tblKeyGroups
                              SET
                                  IDExternal = @IDExternal
                              WHERE
                                  IDSystem = @IDSystem AND
                                  ID = @ID");
                        query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, keyGroups[i].IDExternal);
                        query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.Integer, keyGroups[i].ID);
                        Int32 affectedRows = query.Execute();
                    }

                  
                    // Pairs each item's IDExternal with its IDExternalKeyLine by index for the
                    // last table.
                    List<String> newIDKLs = backwardsStorageDocument.GetItemsField("IDExternal");
                    List<String> keyLineIDExternals = backwardsStorageDocument.GetItemsField("IDExternalKeyLine");

                    List<KeyLine> keyLines = new List<KeyLine>();

                    for (Int32 i = 0, c = newIDKLs.Count; i < c; i++)
                    {
                        var queryID = DBConn.CreateQuery(@"
                              SELECT
                                  *
                              FROM
                                  tblKeyLines
                              WHERE
                                  IDSystem = @IDSystem AND
                                  IDExternal = @IDExternal");
                        queryID.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        queryID.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, keyLineIDExternals[i]);
                        var keyLineFieldIndexer = new Managers.Database.FieldIndexers.KeyLineFieldIndexer();
                        var rows = queryID.ExecuteQuery(keyLineFieldIndexer);
                        // Skips missing or ambiguous key lines, closing the reader first.
                        if (rows.CountRows() != 1)
                        {
                            rows.Close();
                            continue;
                        }

                        KeyLine keyLine = keyLineFieldIndexer.Read(rows);
                        keyLine.IDExternal = newIDKLs[i]; // this operation is not supposed to be saved into file but it is supposed to be set the database for future operations/references
                        keyLines.Add(keyLine);
                        rows.Close();
                    }

                    // Applies the key line renames by primary ID.
                    for (Int32 i = 0; i < keyLines.Count; i++)
                    {
                        var query = DBConn.CreateQuery(@"
                              UPDATE
                                  tblKeyLines
                              SET
                                  IDExternal = @IDExternal
                              WHERE
                                  IDSystem = @IDSystem AND
                                  ID = @ID");
                        query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, keyLines[i].IDExternal);
                        query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.Integer, keyLines[i].ID);
                        Int32 affectedRows = query.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// For ELS documents only, rewrites IDExternal in the opposite direction to Stage01: rows
        /// holding an item's IDExternal value get that item's per-table field value. Each rename is
        /// a single UPDATE matched on IDExternal itself, with no lookup pass and no single-row
        /// check. Every row of the system holding the old value is changed.
        /// </summary>
        private void ConversionStage02(Int32 idSystem)
        {
            var backwardsStorageManager = ServiceLocator.Current.GetService<Managers.BackwardsStorage.Interfaces.IBackwardsStorageManager>();
            
            

            using (var DBConn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // Reloads the document through this stage's own connection. When Stage01 ran
                // first, its renames are already in the database.
                BackwardsStorageDocument backwardsStorageDocument = backwardsStorageManager.GetDocumentInDatabase(idSystem, DBConn);

                // Non-ELS documents, XML included, have nothing to convert here.
                if (backwardsStorageDocument.DocumentType != BackwardsStorageDocumentType.ELS)
                {
                    return;
                }


                // The old value comes from each item's IDExternal and the new one from
                // IDExternalCylinder, paired by index. For an item with IDExternal N and
                // IDExternalCylinder O, a cylinder row holding N is set to O.
                List<String> oldIDELSs = backwardsStorageDocument.GetItemsField("IDExternal");
                List<String> newIDELSs = backwardsStorageDocument.GetItemsField("IDExternalCylinder");

                List<Cylinder> cylinders = new List<Cylinder>();

                // The loop counts the old list, so newIDELSs must have at least as many entries or
                // the indexer throws.
                for (Int32 i = 0, c = oldIDELSs.Count; i < c; i++)
                {
                    // Renames are applied one after another in item order, so a row set to a value
                    // in one iteration is matched again if a later item's old value equals it.
                    var query = DBConn.CreateQuery(@"
                                UPDATE
                                    tblCylinders
                                SET
                                    IDExternal = @IDExternal
                                WHERE
                                    IDSystem = @IDSystem AND
                                    IDExternal = @ID");
                    query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, newIDELSs[i]);
                    query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.String, oldIDELSs[i]);
                    Int32 affectedRows = query.Execute();
                }


                // Electronic keys: the old value from IDExternal is replaced by
                // IDExternalElectronicKey for matching rows.
                List<String> oldIDELKs = backwardsStorageDocument.GetItemsField("IDExternal");
                List<String> newIDELKs = backwardsStorageDocument.GetItemsField("IDExternalElectronicKey");

                List<ElectronicKey> electronicKeys = new List<ElectronicKey>();

                // Any number of rows may match each old ID, including none; no count is checked.
                for (Int32 i = 0, c = oldIDELKs.Count; i < c; i++)
                {
                    var query = DBConn.CreateQuery(@"
                                UPDATE
                                    tblElectronicKeys
                                SET
                                    IDExternal = @IDExternal
                                WHERE
                                    IDSystem = @IDSystem AND
                                    IDExternal = @ID");
                    query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, newIDELKs[i]);
                    query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.String, oldIDELKs[i]);
                    Int32 affectedRows = query.Execute();
                }

                // Mechanical keys: the old value from IDExternal is replaced by
                // IDExternalMechanicalKey.
                List<String> oldIDMKs = backwardsStorageDocument.GetItemsField("IDExternal");
                List<String> newIDMKs = backwardsStorageDocument.GetItemsField("IDExternalMechanicalKey");

                List<MechanicalKey> mechanicalKeys = new List<MechanicalKey>();

                for (Int32 i = 0, c = oldIDMKs.Count; i < c; i++)
                {
                    var query = DBConn.CreateQuery(@"
                                UPDATE
                                    tblMechanicalKeys
                                SET
                                    IDExternal = @IDExternal
                                WHERE
                                    IDSystem = @IDSystem AND
                                    IDExternal = @ID");
                    query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, newIDMKs[i]);
                    query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.String, oldIDMKs[i]);
                    Int32 affectedRows = query.Execute();
                }

                // Key groups: the old value from IDExternal is replaced by IDExternalKeyGroup.
                List<String> oldIDKGs = backwardsStorageDocument.GetItemsField("IDExternal");
                List<String> newIDKGs = backwardsStorageDocument.GetItemsField("IDExternalKeyGroup");

                List<KeyGroup> keyGroups = new List<KeyGroup>();

                for (Int32 i = 0, c = oldIDKGs.Count; i < c; i++)
                {
                    var query = DBConn.CreateQuery(@"
                                UPDATE
                                    tblKeyGroups
                                SET
                                    IDExternal = @IDExternal
                                WHERE
                                    IDSystem = @IDSystem AND
                                    IDExternal = @ID");
                    query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, newIDKGs[i]);
                    query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.String, oldIDKGs[i]);
                    Int32 affectedRows = query.Execute();
                }

                // Key lines: the old value from IDExternal is replaced by IDExternalKeyLine; this
                // is the last table the stage changes before the connection is disposed.
                List<String> oldIDKLs = backwardsStorageDocument.GetItemsField("IDExternal");
                List<String> newIDKLs = backwardsStorageDocument.GetItemsField("IDExternalKeyLine");

                List<KeyLine> keyLines = new List<KeyLine>();

                for (Int32 i = 0, c = oldIDKLs.Count; i < c; i++)
                {
                    var query = DBConn.CreateQuery(@"
                                UPDATE
                                    tblKeyLines
                                SET
                                    IDExternal = @IDExternal
                                WHERE
                                    IDSystem = @IDSystem AND
                                    IDExternal = @ID");
                    query.AddParameter("@IDSystem", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    query.AddParameter("@IDExternal", Managers.Database.Types.DatabaseParameterFieldType.String, newIDKLs[i]);
                    query.AddParameter("@ID", Managers.Database.Types.DatabaseParameterFieldType.String, oldIDKLs[i]);
                    Int32 affectedRows = query.Execute();
                }
            }
        }
    }
}
