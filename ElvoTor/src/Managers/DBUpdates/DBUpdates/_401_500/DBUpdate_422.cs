using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    /// <summary>
    /// Clears every stored user column configuration, so users start again from default column
    /// layouts.
    /// </summary>
    [DBUpdateInformation(422, "Delete all user columns configurations")]
    public class DBUpdate_422 : DBUpdateBase
    {
        public DBUpdate_422()
            : base()
        {

        }

        /// <summary>
        /// Executes one non-query script. The returned count is not checked.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            var iRes = connection.CreateQuery(SQLUpdate422.res.Query).Execute();
        }
    }
}
