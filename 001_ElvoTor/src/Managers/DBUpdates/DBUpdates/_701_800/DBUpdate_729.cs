using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Must run after 728, because the procedure now takes ExternalID as VarChar, which needs the
    /// column change applied first.
    /// </summary>
    [DBUpdateInformation(729, "Change Stored Procedure [cylinders].[CreateCylinder] to handle ExternalID as VarChar")]
    public class DBUpdate_729 : DBUpdateBase
    {
        public DBUpdate_729() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; the script's own statements decide whether the
            // procedure is dropped and recreated.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update729.query").Execute();
        }
    }
}
