using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    /// <summary>
    /// Step 423 adds the per-system key to the columns table. The stored script holds the actual
    /// column definition.
    /// </summary>
    [DBUpdateInformation(423, "Add IDSystem field to the Columns Table")]
    public class DBUpdate_423 : DBUpdateBase
    {
        public DBUpdate_423()
            : base()
        {

        }

        /// <summary>
        /// Runs the script as a non-query and ignores the affected-row count.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            var iRes = connection.CreateQuery(SQLUpdate423.res.Query).Execute();
        }
    }
}
