/*
 * Fills in ElectronicKeys.ArticleNumber from the Backwards Storage documents the key rows refer
 * to. It first copies every IDBackwardsStorage value into a list and closes the reader, then loads
 * each document through IBackwardsStorageManager on the same connection. Only documents of type
 * ELS are processed. A table of article IDs and their article numbers is built from one group of
 * item lists, and each key entry whose article ID appears in that table gets the matching number
 * written to its row.
 */
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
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

    [DBUpdateInformation(636, "Recover the Article Number for the electronic keys from the Backwards Storage")]
    public class DBUpdate_636 : DBUpdateBase
    {
        public DBUpdate_636() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            var rows = connection.CreateQuery("SELECT IDBackwardsStorage FROM electronicKeys.ElectronicKeys").ExecuteQuery();

            // ----------------------------------------------------------------------------
            // 1st: Read all the IDs from the database

            var count = rows.CountRows();

            // We have to read all our IDs in a different list
            var ids = new List<int>();
            for (int i = 0; i < count; i++)
            {
                var idBackwardsStorage = rows.GetInteger(0);
                ids.Add(idBackwardsStorage);
                rows.NextRow();
            }
            rows.Close();

            // ----------------------------------------------------------------------------
            // Second: Read all the Backwards Storage documents from the database

            var backwardsStorageManager = ServiceLocator.Current.GetService<IBackwardsStorageManager>();

            // The loop runs once per key row, so a document shared by several keys is loaded and
            // processed once for each of them; repeated passes write the same values again.
            for (int i = 0; i < count; i++)
            {
                var idBackwardStorage = ids[i];
                var document = backwardsStorageManager.GetDocumentInDatabase(idBackwardStorage, connection);

                // A document type other than ELS matches no case, and its keys are left untouched.
                switch (document.DocumentType)
                {
                    case BackwardsStorageDocumentType.ELS:

                        // These seven lists are parallel: entry k of each describes the same item,
                        // so the loops below index them with one counter. int.Parse throws on any
                        // entry that is not an integer, which stops the update.
                        var keyIDs = document.GetItemsField("");
                        var axImStatuses = document.GetItemsField("");
                        var keyArticleIDs = document.GetItemsField("");
                        var articleNumberOptions = document.GetItemsField("");
                        var articleIDs = document.GetItemsField("");
                        var BraElements = document.GetItemsField("");
                        var articleNumbers = document.GetItemsField("");

                        // Look for the Article Number in the table navigate it
                        List<string> stopWords = new List<string>();
                        List<int> articleNumberIDs = new List<int>();
                        {
                            int count2 = articleNumberOptions.Count;
                            // An entry enters the table only when its option value equals -1 and
                            // its BraElements value equals 3. articleNumberIDs and stopWords grow
                            // together, so position l of one pairs with position l of the other.
                            for (int k = 0; k < count2; k++)
                            {
                                if (int.Parse(articleNumberOptions[k]) == -1)
                                {
                                    if (int.Parse(BraElements[k]) == 3)
                                    {
                                        var articleID = int.Parse(articleIDs[k]);
                                        var articleNumber = articleNumbers[k];
                                        articleNumberIDs.Add(articleID);
                                        stopWords.Add(articleNumber);
                                    }
                                }
                            }
                        }

                        // We can read in here the data from the ELS
                        {
                            int count2 = keyIDs.Count;
                            for (int k = 0; k < count2; k++)
                            {
                                var idInBackwardsStorage = int.Parse(keyIDs[k]);

                                // Keys whose status is not -1 are skipped. So are keys whose
                                // article ID is below 1, such as 0 or -1.
                                if (int.Parse(axImStatuses[k]) == -1)
                                {
                                    var idArticle = int.Parse(keyArticleIDs[k]);

                                    if (idArticle >= 1)
                                    {
                                        // Okay nice, this row has really an article number
                                        int selectedArticleNumber = -1;
                                        // A linear search that stops at the first match, so if the
                                        // table holds an article ID twice, the first entry's
                                        // number is used. Example: with articleNumberIDs [4, 7]
                                        // and stopWords [A, B], a key with article ID 7 gives l =
                                        // 1 and writes B, while article ID 9 finds nothing and
                                        // leaves selectedArticleNumber at -1.
                                        for (int j = articleNumberIDs.Count, l = 0; l < j; l++)
                                        {
                                            if (articleNumberIDs[l] == idArticle)
                                            {
                                                selectedArticleNumber = l;
                                                break;
                                            }
                                        }

                                        // A key with no match gets no UPDATE, so its ArticleNumber
                                        // keeps whatever value it already had.
                                        if (selectedArticleNumber != -1)
                                        {
                                            // The row is found by the document's ID together with
                                            // the key's ID inside that document, so only the key
                                            // that came from this entry changes.
                                            var query = connection.CreateQuery("UPDATE electronicKeys.ElectronicKeys SET ArticleNumber = @articleNumber WHERE IDBackwardsStorage = @backwardsStorage AND IDInBackwardsStorage = @id");
                                            query.AddParameter("@backwardsStorage", DatabaseParameterFieldType.Integer, idBackwardStorage);
                                            query.AddParameter("@id", DatabaseParameterFieldType.Integer, idInBackwardsStorage);
                                            query.AddParameter("@articleNumber", DatabaseParameterFieldType.String, stopWords[selectedArticleNumber]);
                                            query.Execute();
                                        }
                                    }
                                }
                            }
                        }

                        break;
                }
            }
        }
    }

    #endregion
}
