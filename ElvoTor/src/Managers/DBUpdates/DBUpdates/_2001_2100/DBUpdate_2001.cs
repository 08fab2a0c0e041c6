/*
 * Creates the Controllers table in the dbo schema with one statement on the connection passed to
 * Execute, and ties each controller row to a row of the Systems table.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates the controllers table
    /// </summary>
    [DBUpdateInformation(2001, "Create Controllers Table")]
    public class DBUpdate_2001 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2001()
        {
           
        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Id counts up from 1 and is the clustered primary key. SystemId must match an
            // existing Systems Id, so that table must exist first. Name and Marking may be NULL,
            // but IPAddress and Port may not. Port is kept as text of up to 10 characters, not as
            // a number.
            string query = "CREATE TABLE [dbo].[Controllers]( " +
                           "    [Id]						INT				IDENTITY(1,1) NOT NULL, " +
                           "    [SystemId]				INT				NOT NULL REFERENCES [systems].[Systems](Id), " +
                           "    [Name]					NVARCHAR(50)	NULL, " +
                           "    [Marking]				NVARCHAR(50)	NULL, " +
                           "    [IPAddress]				NVARCHAR(30)	NOT NULL, " +
                           "    [Port]						NVARCHAR(10)	NOT NULL, " +
                           "    CONSTRAINT [PK_Controllers] PRIMARY KEY CLUSTERED " +
                           "    ( " +
                           "	    [Id] ASC " +
                           "    )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, OPTIMIZE_FOR_SEQUENTIAL_KEY = OFF) ON[PRIMARY]" +
                           ") ON[PRIMARY]";

            // CREATE TABLE has no existence check here, so running this a second time on the same
            // database fails.
            _ = connection.CreateQuery(query).Execute();
        }
    }
}
