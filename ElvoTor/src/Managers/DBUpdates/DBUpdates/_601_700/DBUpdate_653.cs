/*
 * Creates a single query on the given connection and executes it without parameters. Like the
 * neighbouring updates, it has no fields and a constructor that only chains to DBUpdateBase.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(653, "Change stored procedure [configuration].[CreateConfiguration] to handle new Delete Events feature")]
    public class DBUpdate_653 : DBUpdateBase
    {
        public DBUpdate_653() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
