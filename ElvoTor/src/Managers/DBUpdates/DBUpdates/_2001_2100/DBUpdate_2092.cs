/*
 * Redefines the stored procedure that files a sanitized audit trail entry so that it takes a
 * cylinder side and passes it on when the cylinder row is added. Execute first asks the database
 * manager whether update 1157 is applied on this connection. If it is, the procedure is left as it
 * is. Otherwise the ALTER PROCEDURE runs once as a non-query and its result count is not checked.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Update procedure create audit trail item to add column cylinder side
    /// </summary>
    [DBUpdateInformation(2092, "Update procedure create audit trail item to add column cylinder side")]
    public class DBUpdate_2092 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2092()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        int pL_DBUpdateID = 1157;
        // A true result returns before the ALTER runs, so running this update where 1157 is
        // already recorded makes no change to the procedure.
        if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(pL_DBUpdateID, connection) == true)
        {
          return;
        }

        // Inside the procedure, @Type picks how the existing item is found: 2 looks up a user, 1 a
        // cylinder by tag, 0 a group, and any other value a group-to-cylinder item. A NULL item id
        // yields a single 0 and nothing is written. Otherwise the item size is read before and
        // after adding the cylinder with @CylinderSide and updating the item, and the result is
        // before minus after; sizes 10 then 12 return -2. @CylinderSide sits between
        // @CylinderSystemTag and @UserName, so any caller passing arguments by position must
        // supply it there.
        int executionResult = connection.CreateQuery(@"ALTER PROCEDURE [auditTrail].[AuditTrailCreateSanitizedItem]
                                                       (@Type tinyint, @LockingSystemID nvarchar(255), @LocalItemID int, @RemoteItemID int, @CylinderSystemTag nvarchar(255), @CylinderSide tinyint, @UserName nvarchar(255), @AccessPointID nvarchar(255), @GroupIds nvarchar(max), @EventID int, @EventDate as datetime, @Notes nvarchar(512), @Downloaded bit, @RemotePDID nvarchar(32), @StartDate datetime, @EndDate datetime)
                                                       AS
                                                       BEGIN
                                                         SET NOCOUNT ON;
                                                         DECLARE @AuditTrailItemID int = NULL;
                                                         IF @Type = 2 
                                                           EXECUTE  [auditTrail].[AuditTrailGetAUserAuditTrailItemID] @LockingSystemID, @AuditTrailItemID OUTPUT;
                                                         ELSE IF @Type = 1
                                                           EXECUTE  [auditTrail].[AuditTrailGetACylinderAuditTrailItemID] @LockingSystemID, @CylinderSystemTag, @AuditTrailItemID OUTPUT;
                                                         ELSE IF @Type = 0
                                                           EXECUTE  [auditTrail].[AuditTrailGetAGroupAuditTrailItemID] @LockingSystemID, @AuditTrailItemID OUTPUT;
                                                         ELSE
                                                           EXECUTE  [auditTrail].[auditTrailGetAGroupToCylinderAuditTrailItemID] @LockingSystemID, @CylinderSystemTag, @AuditTrailItemID OUTPUT;

                                                         IF @AuditTrailItemID IS NULL 
                                                           SELECT 0;
                                                         ELSE
                                                         BEGIN
                                                           DECLARE @Size int;
                                                           EXECUTE  [auditTrail].[AuditTrailGetAuditTrailItemSize] @AuditTrailItemID, @Size OUTPUT;

                                                           EXECUTE [auditTrail].[AuditTrailAddAuditTrailCylinder] @AuditTrailItemID, @CylinderSystemTag, @CylinderSide, @StartDate, @EndDate;
                                                           EXECUTE [auditTrail].[AuditTrailUpdateAuditTrailItem] @AuditTrailItemID, @Type, @LockingSystemID, @LocalItemID, @RemoteItemID, @UserName, @AccessPointID, @GroupIds, @EventID, @EventDate, @Notes, 0, @Downloaded, @RemotePDID, @StartDate, @EndDate;
                                                 
                                                           DECLARE @AfterSize int;
                                                           EXECUTE [auditTrail].[AuditTrailGetAuditTrailItemSize] @AuditTrailItemID, @AfterSize OUTPUT;

                                                           SELECT @Size - @AfterSize;
                                                         END
                                                                                          
                                                       END").Execute();
      }
    }
}
