using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{

    /// <summary>
    /// Add DefaultLockchartEditMode in configuration table
    /// </summary>
    [DBUpdateInformation(2098, "Add DefaultLockchartEditMode in configuration table")]
    public class DBUpdate_2098 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2098()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // Add new column to the Configuration table
        int executionResult = connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] 
                                                       ADD [DefaultLockchartEditMode] int NULL").Execute();

      }
    }
}
