/*
 * Redefines cliqAudit.CreateAuditTrailItem so each inserted audit row also stores the cylinder
 * side passed in @cylinderSide.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1157,
        "Update procedure create audit trail item to add column cylinder side")]
    public class DBUpdate_1157 : DBUpdateBase
    {
        public DBUpdate_1157()
        {

        }

        public override void Execute(
            IDatabaseConnection connection)
        {
            // None of the 11 parameters has a default, so every caller must now pass @cylinderSide
            // as well. The 11 columns and 11 values pair by position. @cylinderCK goes into
            // [CylinderCKeyName], sixth of each, and @cylinderSide goes into [CylinderSide],
            // seventh of each, so inserting a column means inserting its value at the same place.
            var rowsAffected = connection.CreateQuery(
                @"
                ALTER PROCEDURE [cliqAudit].[CreateAuditTrailItem]
                    @productVersion nvarchar(16),
                    @severity nvarchar(32),
                    @className nvarchar(64),
                    @methodName nvarchar(64),
                    @source nvarchar(128),
	                @cylinderCK int,
	                @cylinderSide int,
                    @creationDate datetime2(7),
                    @message nvarchar(max),
                    @innerException nvarchar(max),
                    @userFullName nvarchar(64) 
                AS
                INSERT
                INTO [cliqAudit].[AuditTrail]
                    ([ProductVersion],[Severity],[ClassName],[MethodName],[Source],[CylinderCKeyName],[CylinderSide],[CreationDate],[Message],[InnerException],[UserFullName])
                VALUES
                    (@productVersion,@severity,@className,@methodName,@source,@cylinderCK,@cylinderSide,@creationDate,@message,@innerException,@userFullName)
                "
                ).Execute();
        }

    }
}
