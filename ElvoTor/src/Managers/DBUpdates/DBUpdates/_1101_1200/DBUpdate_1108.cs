/*
 * Copies a flag from stored XML documents into [systems].[Systems].IsSyronoptic. It first reads
 * the IDSystem value of every [backwardsStorage].[Documents] row with DocumentType 0 into a list
 * and closes that row set. It then loads each document through the backwards storage manager and,
 * for XML documents, writes the ZForce attribute to the systems linked to that id.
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
    /// DBUpdate to set the system flag IsSyronoptic from the XML backwards storage documents
    /// </summary>
    [DBUpdateInformation(1108, "Get BrandingCode from BackwardsStorageDocument")]
    public class DBUpdate_1108 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor of this class
        /// </summary>
        public DBUpdate_1108()
        {
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Méthode pour exécution de la mise à jour de la base de données
        /// </summary>
        /// <param name="connection">Connection à la base de données</param>
        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseRows backwardsStorageDocumentIds = connection.CreateQuery("SELECT IDSystem FROM backwardsStorage.Documents WHERE DocumentType=0").ExecuteQuery();
            // The row count fixes the length of both loops; an empty result means no updates at
            // all.
            int nbBackwards = backwardsStorageDocumentIds.CountRows();

            List<int> documentIds = new List<int>();

            for (int i = 0; i < nbBackwards; ++i)
            {
                // Column 0 is IDSystem; the current row is read before NextRow advances.
                int id = backwardsStorageDocumentIds.GetInteger(0);

                documentIds.Add(id);

                backwardsStorageDocumentIds.NextRow();
            }

            // Closed before the second loop so no row set stays open while the per-document
            // queries run on the same connection.
            backwardsStorageDocumentIds.Close();

            IBackwardsStorageManager manager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            for (int i = 0; i < nbBackwards; ++i)
            {
                int id = documentIds[i];

                BackwardsStorage.DataModel.BackwardsStorageDocument document = manager.GetDocumentInDatabase(id, connection);

                // Documents of any other type are skipped without change.
                if (document.DocumentType == BackwardsStorageDocumentType.XML)
                {
                    string attributeValue = document.GetAttribute("ZForce");
                    // A missing ZForce attribute is written as 0 rather than leaving the flag as
                    // it was.
                    if (attributeValue == null)
                        attributeValue = "0";

                    // Every system joined to this document id through
                    // cylinders.DocumentSystemInformations gets the same value; a document with no
                    // linked systems updates nothing.
                    connection.CreateQuery("UPDATE systems.Systems SET IsSyronoptic = @ZForce WHERE Systems.Id IN" +
                                                "(SELECT SystemId FROM cylinders.Documents INNER JOIN cylinders.DocumentSystemInformations ON Documents.Id = DocumentSystemInformations.DocumentId " +
                                                "WHERE cylinders.Documents.Id = @Id)")
                              .AddParameter("Id", DatabaseParameterFieldType.Integer, id)
                              .AddParameter("ZForce", DatabaseParameterFieldType.Integer, attributeValue)
                              .Execute();
                }
            }
        }
        #endregion
    }
}
