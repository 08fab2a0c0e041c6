/*
 * The code builds supervisor entries from the rows of one query, taking the system id from column
 * 0 and the system number from column 1. Every entry gets the same username, looked up in the
 * language manager by a fixed key, and the same fixed password wrapped in ProtectedString. Each
 * entry is passed to one SupervisorPasswordFileManager through AddSupervisorInfo.
 */
using System.Text;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.Users;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(458, "Generate GPUxData file")]
    public class DBUpdate_458 : DBUpdateBase
    {
        public DBUpdate_458()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var rows = connection.CreateQuery(SQLUpdate458.res.Query).ExecuteQuery();

            // The manager is resolved once, before the loop. Indexing it with the key returns the
            // text stored under that key.
            ILanguageManager manager = ServiceLocator.Current.GetService<ILanguageManager>();
            int count = rows.CountRows();
            SupervisorPasswordFileManager passwordManager = new SupervisorPasswordFileManager();
            for (int i = 0; i < count; i++)
            {
                SupervisorPasswordItem item = new SupervisorPasswordItem();
                item.IDSystem = rows.GetInteger(0);
                item.SystemNumber = rows.GetString(1);
                item.Username = manager[CodeIdentifiers.ADMINISTRATORUSERNAME];
                item.Password = new ElvoTor.Utils.Security.ProtectedString(CodeIdentifiers.ADMINISTRATORPASSWORD);
                // Each row results in one AddSupervisorInfo call, so two rows with the same system
                // id lead to two calls.
                passwordManager.AddSupervisorInfo(item.IDSystem, item.SystemNumber, item.Username, item.Password);

                rows.NextRow();
            }

            rows.Close();
        }
    }
}
