/*
 * Walks every row of electronicKeys.ElectronicKeys, loads the Backwards Storage document that the
 * row's IDBackwardsStorage points to, and runs one parameterized query per element of that
 * document. It works in two passes over the same connection. The first pass copies all IDs into a
 * list and closes the reader. The second fetches each document through the
 * IBackwardsStorageManager service and issues the per-element queries. Two item lists read from
 * each document are walked in step, so index k of one pairs with index k of the other.
 */
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(621, "Recover the Article Number from the cylinders from the Backwards Storage")]
    public class DBUpdate_621 : DBUpdateBase
    {
        public DBUpdate_621() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The result is read by position: GetInteger(0) takes the only selected column.
            var rows = connection.CreateQuery("SELECT IDBackwardsStorage FROM electronicKeys.ElectronicKeys").ExecuteQuery();

            // ----------------------------------------------------------------------------
            // 1st: Read all the IDs from the database

            var count = rows.CountRows();

            var ids = new List<int>();
            for (int i = 0; i < count; i++)
            {
                var idBackwardsStorage = rows.GetInteger(0);
                ids.Add(idBackwardsStorage);
                rows.NextRow();
            }
            // Closing here, after every ID has been copied, means no reader stays open while the
            // later queries run on this connection.
            rows.Close();

            // ----------------------------------------------------------------------------
            // Second: Store the article numbers of every Backwards Storage document

            var backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            for (int i = 0; i < count; i++)
            {
                var idBackwardStorage = ids[i];
                var document = backwardsStorageManager.GetDocumentInDatabase(idBackwardStorage, connection);

                var elementIDs = document.GetItemsField("");
                var articleNumbers = document.GetItemsField("");

                // j is fixed once to the element count. A non-numeric element ID makes int.Parse
                // throw, which stops the whole update.
                for (int j = elementIDs.Count, k = 0; k < j; k++)
                {
                    var query = connection.CreateQuery("");
                    query.AddParameter("@backwardsStorage", DatabaseParameterFieldType.Integer, idBackwardStorage);
                    query.AddParameter("@id", DatabaseParameterFieldType.Integer, int.Parse(elementIDs[k]));
                    query.AddParameter("@articleNumber", DatabaseParameterFieldType.String, articleNumbers[k]);
                    query.Execute();
                }
            }
        }
    }

    #endregion
}
