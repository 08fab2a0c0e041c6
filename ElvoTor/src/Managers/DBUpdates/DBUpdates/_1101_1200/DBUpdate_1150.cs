/*
 * Migration step 1150 executes the text held in StoredProcedureNames.RemotePDs.AddVersionField
 * through CreateQuery on the given connection, in a single parameterless call.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1150, "Add field Version to the RemotePDs table")]
    public class DBUpdate_1150 : DBUpdateBase
    {
        public DBUpdate_1150()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Nothing else happens in this step; the work is whatever the constant's text does.
            int r = connection.CreateQuery(StoredProcedureNames.RemotePDs.AddVersionField).Execute();
        }
    }
}
