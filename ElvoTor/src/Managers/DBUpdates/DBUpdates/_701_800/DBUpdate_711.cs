using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(711, "Add field NextIDRemotePD to the SystemsCounters Table")]
    public class DBUpdate_711 : DBUpdateBase
    {
        public DBUpdate_711()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The column is added only when INFORMATION_SCHEMA shows no column of that name, so
            // rerunning this is harmless. Existing rows get 0.
            var numberOfRowsAffected = connection.CreateQuery("IF " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='systemCounters' AND TABLE_NAME='systemCounters' AND COLUMN_NAME='NextIDRemotePD') <= 0" +
                " ALTER TABLE [systemCounters].[systemCounters] ADD [NextIDRemotePD] [int] NOT NULL DEFAULT(0)").Execute();
        }
    }
}
