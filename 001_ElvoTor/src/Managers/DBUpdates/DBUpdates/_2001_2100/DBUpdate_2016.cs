using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2016, "Change Stored Procedure [remotePDs].[CreateRemotePD] and [controllers].[CreateController] to support LastHeartbeat field")]
    public class DBUpdate_2016 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2016()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // This runs after 2010, so the CreateRemotePD procedure now covers LastHeartbeat as
            // well as Hostname.
            int rowsAffected = connection.CreateQuery("EXECUTE [remotePDs].[ChangeStoredProcedure__CreateRemotePD]")
                .Execute();
            rowsAffected = connection.CreateQuery(@"ALTER PROCEDURE [controllers].[CreateController]
    @systemId INT, @name NVARCHAR(50), @marking NVARCHAR(50), @ipAddress NVARCHAR(30), @port NVARCHAR(10), @lastHeartbeat DATETIME
AS
    INSERT INTO [dbo].[Controllers] ([SystemId], [Name], [Marking], [IPAddress], [Port], [LastHeartbeat])
    VALUES (@systemId, @name, @marking, @ipAddress, @port, @lastHeartbeat);")
                .Execute();
        }

        #endregion
    }
}
