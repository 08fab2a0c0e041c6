using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Add new field WallPDCertificateExpirationDate to RemotePDs table
    /// </summary>
    [DBUpdateInformation(2088, "Add new field WallPDCertificateExpirationDate to RemotePDs table")]
    public class DBUpdate_2088 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2088()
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
                                                       ADD  WallPDCertificateExpirationDate DATETIME NULL").Execute();
      }
    }
}
