/*
 * Builds one query on the connection it receives and executes it directly, with no parameters and
 * no result read. The update number, 654, is carried only by the DBUpdateInformation attribute.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(654, "Change stored procedure [configuration].[UpdateConfiguration] to handle new Delete Events feature")]
    public class DBUpdate_654 : DBUpdateBase
    {
        public DBUpdate_654() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
