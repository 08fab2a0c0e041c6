using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1151, "Change Stored Procedure [remotePDs].[CreateRemotePD] to support V2 Wall PDs")]
    public class DBUpdate_1151 : DBUpdateBase
    {
        public DBUpdate_1151()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery("[remotePDs].[CreateRemotePD]").Execute();
        }

    }
}
