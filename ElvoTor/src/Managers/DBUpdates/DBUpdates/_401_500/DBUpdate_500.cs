/*
 * Migration 500 adds a unique index on the Key column of [cKeyTasks].[CKeyTasks].
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(500, "Create Main Index for CKeyTasks table")]
    public class DBUpdate_500 : DBUpdateBase
    {
        public DBUpdate_500()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // From then on, an insert whose Key equals an existing one fails, and the index
            // creation itself fails if duplicate Keys are already present.
            int countRows = connection.CreateQuery("CREATE UNIQUE INDEX [IX_CKeyTasks_Key] ON [cKeyTasks].[CKeyTasks]([Key]);").Execute();
        }
    }
}
