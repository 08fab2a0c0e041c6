using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(192, "Create the Counters record")]
    public class DBUpdate_192 : DBUpdateBase
    {
        public DBUpdate_192()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Counters.CreateCounters);
            command.AddParameter("@next_employee_number", DatabaseParameterFieldType.Integer, 2);
            command.AddParameter("@next_visitor_number", DatabaseParameterFieldType.Integer, 1);
            command.ExecuteQuery().Close();


        }

    }
}
