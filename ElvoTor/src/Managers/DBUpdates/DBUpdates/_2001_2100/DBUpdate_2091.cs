using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Update audit trail cylinders to add column cylinder side
    /// </summary>
    [DBUpdateInformation(2091, "Update audit trail cylinders to add column cylinder side")]
    public class DBUpdate_2091 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2091()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        // This update is skipped when update 1156 has already been applied, because that update is
        // checked as having added the same column and adding it twice would fail.
        int pL_DBUpdateID = 1156;
        if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(pL_DBUpdateID, connection) == true)
        {
          return;
        }

        // The default of 1 applies to rows inserted later without a side. Because the column is
        // nullable and no WITH VALUES is given, existing rows get NULL.
        int executionResult = connection.CreateQuery(@"ALTER TABLE [auditTrailCylinders].[CurrentProject] 
                                                       ADD CylinderSide tinyint default 1").Execute();
      }
    }
}
