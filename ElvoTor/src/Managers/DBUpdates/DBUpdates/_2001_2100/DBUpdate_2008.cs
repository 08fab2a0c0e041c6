using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that creates a default controller for every existing system
    /// </summary>
    [DBUpdateInformation(2008, "Create controllers for existing systems")]
    public class DBUpdate_2008 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2008()
        {
           
        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // The system ids are read first and the reader is closed before any inserts run, so
            // the connection is not used by two commands at once.
            string query = "SELECT  " +
                "	[Id], " +
                "	[SystemNumber] " +
                "FROM  " +
                "	[systems].[Systems](NOLOCK) " +
                "ORDER BY  " +
                "	[SystemNumber]";

            IDatabaseRows rows = connection.CreateQuery(query).ExecuteQuery();
            int rowCount = rows.CountRows();
            List<int> systemIds = new List<int>();
            for (int i = 0; i < rowCount; i++)
            {
                int id = rows.GetInteger(0);
                // The system number is read but only the ids are kept.
                string marking = rows.GetString(1).Trim();
                systemIds.Add(id);

                // The reader is advanced by hand; the loop runs exactly CountRows times. With no
                // systems, no controllers are created.
                _ = rows.NextRow();
            }
            rows.Close();

            // rowCount is reused as the id count here.
            rowCount = systemIds.Count;
            for (int i = 0; i < rowCount; i++)
            {
                int systemId = systemIds[i];

                // Each system gets one controller named "Main" on port 22002, with an empty
                // marking and IP address. The empty strings satisfy the NOT NULL columns.
                // The procedure that update 2004 made, with its parameters.
                IDatabaseCommand cmd = connection.CreateCommand(Database.DBStoredProcedureNames.StoredProcedureNames.Controllers.CreateController);
                _ = cmd.AddParameter("systemId", DatabaseParameterFieldType.Integer, systemId);
                _ = cmd.AddParameter("name", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Name, "Main");
                _ = cmd.AddParameter("marking", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Marking, "");
                _ = cmd.AddParameter("ipAddress", DatabaseParameterFieldType.String, DataModelSizes.Controllers.IPAddress, "");
                _ = cmd.AddParameter("port", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Port, "22002");
                // Closing the result releases the command before the next system is processed.
                cmd.ExecuteQuery().Close();
            }
        }
    }
}
