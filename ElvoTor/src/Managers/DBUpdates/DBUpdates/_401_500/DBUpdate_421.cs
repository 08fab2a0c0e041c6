/*
 * The code copies a key value onto existing user rows. It reads every row of the SelectUsers query
 * as (id, system id, key) from columns 0, 1 and 2, and keeps only the rows whose key is nonzero.
 * After the reader is closed, it runs one parameterised UpdateUser statement for each kept row.
 */
using System.Collections.Generic;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(421, "Assign IDCKey field to the users")]
    public class DBUpdate_421 : DBUpdateBase
    {
        public DBUpdate_421()
            : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            var rows = connection.CreateQuery(SQLUpdate421.res.SelectUsers).ExecuteQuery();

            // These three lists run in parallel: index i in each refers to the same source row, so
            // they are always appended together and must stay the same length.
            List<int> userId = new List<int>();
            List<int> systemId = new List<int>();
            List<int> ckey = new List<int>();
            for (int i = 0; i < rows.CountRows(); i++)
            {
                int iCKey = rows.GetInteger(2);
                // A key of 0 drops the row. For example, rows (5,1,0) and (6,1,9) produce exactly
                // one update, for user 6 with system 1 and key 9.
                if (iCKey != 0)
                {
                    int iID = rows.GetInteger(0);
                    int iSystemID = rows.GetInteger(1);
                    userId.Add(iID);
                    systemId.Add(iSystemID);
                    ckey.Add(iCKey);
                }

                rows.NextRow();
            }

            // All needed values are already buffered in the lists, so the reader is closed before
            // any update query is issued on the same connection.
            rows.Close();

            for (int i = 0; i < ckey.Count; i++)
            {
                // The system id, key and user id are bound from the same index i, so each update
                // writes the values read from one row.
                var iRes = connection.CreateQuery(SQLUpdate421.res.UpdateUser).AddParameter(CodeIdentifiers.FIELD_IDSYSTEM, Database.Types.DatabaseParameterFieldType.Integer, systemId[i])
                    .AddParameter(CodeIdentifiers.FIELD_IDCKEY, Database.Types.DatabaseParameterFieldType.Integer, ckey[i])
                    .AddParameter(CodeIdentifiers.FIELD_ID, Database.Types.DatabaseParameterFieldType.Integer, userId[i])
                    .Execute();
            }
        }
    }
}
