using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Add new fields UseStaticIP, IPAddress, SubnetMask, Gateway and DNS to the Remote PDs
    /// </summary>
    [DBUpdateInformation(2096, "Add new fields UseStaticIP, IPAddress, SubnetMask, Gateway and DNS to the Remote PDs")]
    public class DBUpdate_2096 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2096()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // Add new column to the RemotePDs table
        int executionResult = connection.CreateQuery(@"ALTER TABLE [remotePDs].[RemotePDsTable] 
                                                       ADD
                                                       UseStaticIP bit NOT NULL DEFAULT (0),
                                                       IPAddress nvarchar(32),
                                                       SubnetMask int,
                                                       Gateway nvarchar(32),
                                                       DNS nvarchar(32)").Execute();
      }
    }
}
