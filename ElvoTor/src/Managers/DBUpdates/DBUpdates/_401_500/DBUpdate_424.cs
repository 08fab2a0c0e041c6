using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    /// <summary>
    /// Runs after update 423 in the numbered sequence. It executes the script in SQLUpdate424.res
    /// and ignores the returned count.
    /// </summary>
    [DBUpdateInformation(424, "Delete main index of the columns table")]
    public class DBUpdate_424 : DBUpdateBase
    {
        public DBUpdate_424()
            : base()
        {

        }

        /// <summary>
        /// Executes one non-query script. Any database error propagates to whatever runs the
        /// updates.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            var iRes = connection.CreateQuery(SQLUpdate424.res.Query).Execute();
        }
    }
}
