/*
 * Redefines the procedure that lists audit trail items for a cylinder so that the cylinder rows
 * are also filtered by @CylinderSide. Execute returns without changes when update 1159 is reported
 * applied on this connection; otherwise it sends the ALTER PROCEDURE through ExecuteQuery. The
 * result set carries the audit trail columns plus a group id and is ordered by Timestamp.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// Alter procedure get audit trail by cylinder to include cylinder side
    /// </summary>
    [DBUpdateInformation(2094, "Alter procedure get audit trail by cylinder to include cylinder side")]
    public class DBUpdate_2094 : DBUpdateBase
    {
      /// <summary>
      /// Constructor
      /// </summary>
      public DBUpdate_2094()
      {
      }

      /// <summary>
      /// Executes the database update
      /// </summary>
      /// <param name="connection">The connection to the database</param>
      public override void Execute(IDatabaseConnection connection)
      {
        int pL_DBUpdateID = 1159;
        // A true result returns before the procedure is altered.
        if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(pL_DBUpdateID, connection) == true)
        {
          return;
        }

        // The derived table ATg joins two sources with UNION ALL. The first is the cylinder rows
        // matching tag and side, with no locking system filter, each paired with its item row id,
        // cylinder row id and the group id reached through the link and groups tables. The second
        // is every audit trail row joined to the accesses table and filtered on LockingSystemID,
        // with 0 as cylinder row id and NULL as group id. Each ATg row is then left-joined to
        // AuditTrailTable by item row id. SELECT DISTINCT removes exact repeats, yet an item
        // linked through groups 3 and 7 still returns two rows.
        IDatabaseRows rows = connection.CreateQuery(@"ALTER PROCEDURE [auditTrail].[GetAllItemsByCylinder]
                                                      (@LockingSystemUniqueID nvarchar(255), @CylinderSystemTag nvarchar(255), @CylinderSide tinyint)
                                                      AS
                                                      BEGIN
                                                        SET NOCOUNT ON;
                                                        Select distinct
                                                          ATt.[AuditTrailRowID],
                                                          ATt.[Type],
                                                          ATt.[LockingSystemID],
                                                          ATt.[LocalItemID],
                                                          ATt.[RemoteItemID],
                                                          ATt.[UserID],
                                                          ATt.[AccessPointID],
                                                          ATg.[GroupID],
                                                          ATt.[AuditTrailEventID],
                                                          ATt.[Timestamp], ATt.[Notes],
                                                          ATt.[DownloadedByRemotePDAt],
                                                          ATt.[RemotePDID],
                                                          ATt.[StartDate],
                                                          ATt.[EndDate]
                                                        FROM 
(SELECT distinct
                                                           CAT.[AuditTrailItemRowID],
                                                           CAT.[CylinderRowID],
                                                           ATg4.[GroupID]
                                                         from [auditTrail].[AuditTrailCylindersTable] AS CAT
                                                         INNER JOIN [auditTrail].[AuditTrailCylindersItemsLinkTable] as CYIL on CYIL.[CylinderRowID] = CAT.[AuditTrailCylindersRowID]
                                                         INNER JOIN [auditTrail].[AuditTrailGroupsTable] as ATg4  on ATg4.[AuditTrailGroupsRowID] = CYIL.[GroupRowID]
                                                         WHERE CAT.[CylinderSystemTag] = @CylinderSystemTag AND CAT.[CylinderSide] = @CylinderSide
                                                         UNION ALL
                                                         SELECT ATa.[AuditTrailRowID] as [AuditTrailItemRowID], 0 as [CylinderRowID], null as [GroupID] from [auditTrail].[AuditTrailTable] as ATa
                                                           inner JOIN [auditTrail].[AuditTrailAccessesTable] as ATa4 on ATa4.[AuditTrailAccessesRowID] =ATa.[AuditTrailAccessesRowID]
                                                           WHERE [LockingSystemID] = @LockingSystemUniqueID) as ATg
                                                        LEFT JOIN [auditTrail].[AuditTrailTable] as ATt on ATt.[AuditTrailRowID] = ATg.[AuditTrailItemRowID]
                                                        LEFT OUTER JOIN [auditTrail].[AuditTrailGroupsTable] as ATg2 on ATg2.[AuditTrailGroupsRowID] = ATg.[GroupID]
                                                        LEFT OUTER JOIN [auditTrail].[AuditTrailCylindersTable] as ATg3 on ATg3.[AuditTrailCylindersRowID] = ATg.[CylinderRowID]
                                                        Order by Timestamp
                                                      END").ExecuteQuery();
      }
    }
}
