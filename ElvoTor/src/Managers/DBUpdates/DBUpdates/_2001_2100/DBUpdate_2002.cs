using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates the main index of the controllers table
    /// </summary>
    [DBUpdateInformation(2002, "Create Controllers main Index")]
    public class DBUpdate_2002 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2002()
        {

        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // The index is on SystemId because controllers are looked up and deleted by system.
            string query = "CREATE NONCLUSTERED INDEX [ix_Controllers_Main] ON [dbo].[Controllers] " +
                           "( " +
                           "	[SystemId] ASC " +
                           ")WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON[PRIMARY]";

            // This depends on update 2001 having created the Controllers table first.
            _ = connection.CreateQuery(query).Execute();
        }
    }
}
