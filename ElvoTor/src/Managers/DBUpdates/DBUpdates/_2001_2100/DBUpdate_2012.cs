/*
 * Update 2012 fills the Hostname column of the BackwardsStorage Items rows from the documents
 * stored with them. It collects every document ID first. It then loads each document through the
 * IBackwardsStorageManager service on the same connection. For ELS and A2B documents it issues one
 * UPDATE per PD ID, matching rows by document ID and PD ID.
 */
using System.Collections.Generic;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2012, "Retrieve Hostname from BackwardsStorage")]
    public class DBUpdate_2012 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2012()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Only IDSystem is selected, so column 0 of each row is the document ID.
            IDatabaseRows documentRows = connection.CreateQuery("SELECT IDSystem FROM " + DatabaseSchemas.BackwardsStorage + ".Documents").ExecuteQuery();
            int documentsCount = documentRows.CountRows();
            List<int> documentIDs = new List<int>();

            for (int i = 0; i < documentsCount; i++)
            {
                int documentID = documentRows.GetInteger(0);
                documentIDs.Add(documentID);

                documentRows.NextRow();
            }

            // All IDs are buffered and this row set is closed before the document loads and
            // updates below issue further queries on the same connection.
            documentRows.Close();

            IBackwardsStorageManager backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();
            documentsCount = documentIDs.Count;

            for (int i = 0; i < documentsCount; i++)
            {
                int documentID = documentIDs[i];
                BackwardsStorageDocument document = backwardsStorageManager.GetDocumentInDatabase(documentID, connection);

                // Documents of any other type are skipped, and their Items rows are left as they
                // are.
                if ((document.DocumentType != BackwardsStorageDocumentType.ELS) && (document.DocumentType != BackwardsStorageDocumentType.A2B))
                {
                    continue;
                }

                // ELS documents keep the hostname list under the item field PDHostnames, and A2B
                // documents keep it under Hostnames.
                List<string> hostnames;
                if (document.DocumentType == BackwardsStorageDocumentType.ELS)
                {
                    hostnames = document.GetItemsField("PDHostnames");
                }
                else
                {
                    hostnames = document.GetItemsField("Hostnames");
                }

                List<string> pdIDs = document.GetItemsField("PDIDs");
                // Hostnames are paired with PD IDs by position, and the PD ID list sets the count.
                // For example, PDIDs ["7","9"] with hostnames ["a","b"] writes Hostname a for PD 7
                // and b for PD 9.
                int hostnameCount = pdIDs.Count;

                for (int j = 0; j < hostnameCount; j++)
                {
                    IDatabaseQuery updateQuery = connection.CreateQuery("UPDATE " + DatabaseSchemas.BackwardsStorage + ".Items SET Hostname = @Hostname WHERE IDDocument = @IDDocument AND PDID = @PDID");
                    updateQuery.AddParameter("@IDDocument", DatabaseParameterFieldType.Integer, documentID);
                    updateQuery.AddParameter("@PDID", DatabaseParameterFieldType.String, pdIDs[j]);
                    updateQuery.AddParameter("@Hostname", DatabaseParameterFieldType.String, hostnames[j]);
                    int rowsAffected = updateQuery.Execute();
                }
            }
        }

        #endregion
    }
}
