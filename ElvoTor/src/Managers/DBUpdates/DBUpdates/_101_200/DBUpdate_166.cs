using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(166, "Drop Index from the cylinders that uses the PIDGroup field")]
    public class DBUpdate_166 : DBUpdateBase
    {
        public DBUpdate_166()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_166.DBUpdate_166).Execute();

        }

    }
}
