/*
 * Redefines the procedure that removes a cylinder from a cylinder audit trail so that it deletes
 * only rows whose side matches @CylinderSide. Execute skips the change when update 1158 is
 * reported applied on this connection. Otherwise it sends the ALTER PROCEDURE through
 * ExecuteQuery.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Alter procedure delete cylinder audit trail to take in consideration the cylinder side
    /// </summary>
    [DBUpdateInformation(2093, "Alter procedure delete cylinder audit trail to take in consideration the cylinder side")]
    public class DBUpdate_2093 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2093()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        int pL_DBUpdateID = 1158;
        // True means the procedure is left untouched and the method returns at once.
        if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(pL_DBUpdateID, connection) == true)
        {
          return;
        }

        // The procedure looks up the cylinder audit trail item for the locking system and tag, and
        // returns if there is none. It deletes the linked cylinder rows that match both tag and
        // side, then counts the cylinder rows left; a NULL or zero count also deletes the audit
        // trail row itself. For example, an item holding the same tag on sides 1 and 2, called
        // with side 1, keeps one row and so keeps the item.
        IDatabaseRows rows = connection.CreateQuery(@"ALTER PROCEDURE [auditTrail].[DeleteCylinderFromCylinderAuditTrails]
                                                      (@LockingSystemID nvarchar(255), @CylinderSystemTag nvarchar(255), @CylinderSide tinyint)
                                                      AS
                                                      BEGIN
                                                        SET NOCOUNT ON;
                                                        DECLARE @AuditTrailItemID int;
                                                        EXECUTE [auditTrail].[AuditTrailGetACylinderAuditTrailItemID] @LockingSystemID, @CylinderSystemTag, @AuditTrailItemID OUTPUT;
  
                                                        IF @AuditTrailItemID IS NULL
  	                                                      RETURN;

                                                        DELETE CTable FROM [auditTrail].[AuditTrailCylindersTable] CTable
                                                        INNER JOIN [audittrail].[AuditTrailCylindersItemsLinkTable] 
  	                                                      ON [audittrail].[AuditTrailCylindersItemsLinkTable].[CylinderRowID] = CTable.[AuditTrailCylindersRowID]
                                                        WHERE [audittrail].[AuditTrailCylindersItemsLinkTable].[AuditTrailItemRowID]  = @AuditTrailItemID AND CTable.[CylinderSystemTag] = @CylinderSystemTag AND CTable.[CylinderSide] = @CylinderSide;
  
                                                        DECLARE @RowCountLeft int;
                                                        EXECUTE [auditTrail].[AuditTrailGetAuditTrailCylinderCount] @AuditTrailItemID, @RowCountLeft OUTPUT;
  
                                                        IF @RowCountLeft is null or @RowCountLeft = 0
  	                                                      DELETE FROM [auditTrail].[AuditTrailTable] 
  		                                                    WHERE [AuditTrailRowID] = @AuditTrailItemID;
                                                      END").ExecuteQuery();
      }
    }
}
