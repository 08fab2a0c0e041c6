/*
 * Copies external numbers stored in ELS backwards storage documents onto the matching rows of the
 * cylinders tables. Execute returns at once when update 1080 is reported as applied. Otherwise it
 * reads the Id and printer encoding of every backwards storage document, keeps the ids whose
 * trimmed encoding is neither of two listed values, and closes that row set. Each kept document is
 * then loaded through the backwards storage manager. If it is of ELS type, five pairs of item
 * lists drive one UPDATE per entry for cylinders, electronic keys, mechanical keys, key groups and
 * key lines.
 */
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Carries no state; all work happens in Execute against the connection it is given.
    /// </summary>
    [DBUpdateInformation(1118, "Update external ID in ELS to reuse PID")]
    public class DBUpdate_1118 : DBUpdateBase
    {
        public DBUpdate_1118()
        {
        }

        /// <summary>
        /// An empty document table, no kept encodings or no ELS documents leave the database
        /// unchanged.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            int dbUpdateId = 1080;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(dbUpdateId, connection))
                return;

            // Both columns are read by position below: 0 is Id, 1 is XmlPrinterEncoding.
            IDatabaseRows backwardsStorageDocuments = connection.CreateQuery("SELECT [Id],[XmlPrinterEncoding] FROM [backwardsStorage].[Documents]").ExecuteQuery();
            int countELSDocument = backwardsStorageDocuments.CountRows();

            List<int> elsIds = new List<int>();

            for (int i = 0; i < countELSDocument; ++i)
            {
                int id = backwardsStorageDocuments.GetInteger(0);
                // Trim lets padded values such as "7bit   " still match the excluded encodings.
                string printerEncoding = backwardsStorageDocuments.GetString(1).Trim();
                if (printerEncoding != "7bit" && printerEncoding != "iso-8859-8")
                    elsIds.Add(id);
                
                backwardsStorageDocuments.NextRow();
            }

            // Closed before any document is loaded so no row set stays open while the later
            // queries use the same connection.
            backwardsStorageDocuments.Close();

            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            // Reused to hold the filtered count, so the loop runs once per kept id, not once per
            // row read.
            countELSDocument = elsIds.Count;
            for (int i = 0; i < countELSDocument; ++i)
            {
                int documentId = elsIds[i];
                BackwardsStorage.DataModel.BackwardsStorageDocument document = backwardsStorageManager.GetDocumentInDatabase(documentId, connection);
                // Documents of other types are skipped.
                if (document.DocumentType == BackwardsStorageDocumentType.ELS)
                {
                    // References and external numbers are paired by index, so entry j of one list
                    // goes with entry j of the other. The external-number list therefore needs at
                    // least as many entries as the reference list, or the List indexer throws
                    // ArgumentOutOfRangeException.
                    List<string> cylinderReferences = document.GetItemsField("CylinderReference");
                    List<string> cylinderExternalNumbers = document.GetItemsField("CylinderExternalNumber");

                    int nbCylinders = cylinderReferences.Count;
                    for (int j = 0; j < nbCylinders; ++j)
                    {
                        // Scoped to this document's rows: the same reference under another
                        // document is not touched, and a reference with no matching row updates
                        // nothing.
                        connection.CreateQuery("UPDATE cylinders.Cylinders SET ExternalNumber = @extNumber WHERE DocumentId = @docId AND Reference = @reference")
                                  .AddParameter("docId", DatabaseParameterFieldType.Integer, documentId)
                                  .AddParameter("extNumber", DatabaseParameterFieldType.String, cylinderExternalNumbers[j])
                                  .AddParameter("reference", DatabaseParameterFieldType.Integer, cylinderReferences[j])
                                  .Execute();
                    }

                    // Electronic keys are matched on KeyHolderId rather than on Reference.
                    List<string> keyReferences = document.GetItemsField("KeyReference");
                    List<string> keyExternalNumbers = document.GetItemsField("KeyExternalNumber");

                    int nbKeys = keyReferences.Count;
                    for (int j = 0; j < nbKeys; ++j)
                    {
                        connection.CreateQuery("UPDATE cylinders.ElectronicKeys SET ExternalNumber = @extNumber WHERE DocumentId = @docId AND KeyHolderId = @reference")
                                 .AddParameter("docId", DatabaseParameterFieldType.Integer, documentId)
                                 .AddParameter("extNumber", DatabaseParameterFieldType.String, keyExternalNumbers[j])
                                 .AddParameter("reference", DatabaseParameterFieldType.Integer, keyReferences[j])
                                 .Execute();
                    }

                    // Mechanical keys use the same KeyHolderId match as electronic keys.
                    List<string> mechanicalKeyReferences = document.GetItemsField("MechanicalKeyReference");
                    List<string> mechanicalKeyExternalNumbers = document.GetItemsField("MechanicalKeyExternalNumber");

                    int nbMechanicalKeys = mechanicalKeyReferences.Count;
                    for (int j = 0; j < nbMechanicalKeys; ++j)
                    {
                        connection.CreateQuery("UPDATE cylinders.MechanicalKeys SET ExternalNumber = @extNumber WHERE DocumentId = @docId AND KeyHolderId = @reference")
                                  .AddParameter("docId", DatabaseParameterFieldType.Integer, documentId)
                                  .AddParameter("extNumber", DatabaseParameterFieldType.String, mechanicalKeyExternalNumbers[j])
                                  .AddParameter("reference", DatabaseParameterFieldType.Integer, mechanicalKeyReferences[j])
                                  .Execute();
                    }

                    // Key group entries are written to the key groups table, matched on
                    // KeyGroupId.
                    List<string> keyGroupReferences = document.GetItemsField("KeyGroupReference");
                    // As with the other kinds, entry j of this list is written for entry j of
                    // keyGroupReferences.
                    List<string> keyGroupExternalNumbers = document.GetItemsField("KeyGroupExternalNumber");

                    int nbKeyGroups = keyGroupReferences.Count;
                    for (int j = 0; j < nbKeyGroups; ++j)
                    {
                        connection.CreateQuery("UPDATE cylinders.KeyGroups SET ExternalNumber = @extNumber WHERE DocumentId = @docId AND KeyGroupId = @reference")
                                  .AddParameter("docId", DatabaseParameterFieldType.Integer, documentId)
                                  .AddParameter("extNumber", DatabaseParameterFieldType.String, keyGroupExternalNumbers[j])
                                  .AddParameter("reference", DatabaseParameterFieldType.Integer, keyGroupReferences[j])
                                  .Execute();
                    }

                    // Key line entries are written to the key lines table, matched on KeyLineId.
                    List<string> keyLineReferences = document.GetItemsField("KeyLineReference");
                    List<string> keyLineExternalNumbers = document.GetItemsField("KeyLineExternalNumber");

                    int nbKeyLines = keyLineReferences.Count;
                    for (int j = 0; j < nbKeyLines; ++j)
                    {
                        connection.CreateQuery("UPDATE cylinders.KeyLines SET ExternalNumber = @extNumber WHERE DocumentId = @docId AND KeyLineId = @reference")
                                  .AddParameter("docId", DatabaseParameterFieldType.Integer, documentId)
                                  .AddParameter("extNumber", DatabaseParameterFieldType.String, keyLineExternalNumbers[j])
                                  .AddParameter("reference", DatabaseParameterFieldType.Integer, keyLineReferences[j])
                                  .Execute();
                    }
                }
            }
        }
    }
}
