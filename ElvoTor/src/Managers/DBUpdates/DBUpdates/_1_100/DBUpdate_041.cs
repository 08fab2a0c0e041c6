namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Makes [configuration].[Configuration] hold the program settings as one row in place of the
    /// key/value rows of step 40, writes that row with the default settings, and creates its read
    /// procedure and the create and update procedures that steps 461 and 1066 change (step 206 of
    /// another version, over other fields, stays out). Later steps add the company data (255, beside
    /// the other company fields of 205) and the other settings; step 376 drops the two employee
    /// expiration fields and step 1065 widens the CLIQ virtual switch path.
    /// </summary>
    [DBUpdateInformation(41, "Change table [configuration].[Configuration] to one row of settings and create its stored procedures")]
    public class DBUpdate_041 : DBUpdateBase
    {
        public DBUpdate_041()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string TABLE =
@"CREATE TABLE [configuration].[Configuration](
	[AACode] TINYINT NOT NULL DEFAULT(0),
	[TimeFormat] TINYINT NOT NULL DEFAULT(0),
	[DateFormat] TINYINT NOT NULL DEFAULT(0),
	[AllowUserConfigureDST] BIT NOT NULL DEFAULT(0),
	[NotifyOverdueKeys] BIT NOT NULL DEFAULT(0),
	[NotifyOverdueEmployees] BIT NOT NULL DEFAULT(0),
	[NotifyOverdueVisitors] BIT NOT NULL DEFAULT(0),
	[AllowEditingAltMarkings] BIT NOT NULL DEFAULT(0),
	[DefaultEmployeeExpirationPeriod] INT NULL,
	[DefaultEmployeeExpirationPeriodType] TINYINT NULL,
	[AutomaticallyDeleteAuditTrails] BIT NOT NULL DEFAULT(0),
	[DaysToResetAuditTrails] INT NOT NULL DEFAULT(0),
	[ForceCKeyPinAfterIdle] BIT NOT NULL DEFAULT(0),
	[ForceCKeyPinIdleTime] INT NOT NULL DEFAULT(0),
	[AutomaticallyDeleteLogFiles] BIT NOT NULL DEFAULT(0),
	[DaysToDeleteLogFiles] INT NOT NULL DEFAULT(0),
	[CustomLockID] VARBINARY(MAX) NULL,
	[AutomaticallyDeleteEvents] BIT NOT NULL DEFAULT(0),
	[DaysToDeleteEvents] INT NOT NULL DEFAULT(0),
	[CLIQVirtualSwitchPath] VARCHAR(100) NULL
)";

            const string CREATE_CONFIGURATION =
@"CREATE PROCEDURE [configuration].[CreateConfiguration]
	@AA_CODE TINYINT,
	@TIME_FORMAT TINYINT,
	@DATE_FORMAT TINYINT
AS
	INSERT INTO [configuration].[Configuration]([AACode], [TimeFormat], [DateFormat]) VALUES(@AA_CODE, @TIME_FORMAT, @DATE_FORMAT)";

            const string UPDATE_CONFIGURATION =
@"CREATE PROCEDURE [configuration].[UpdateConfiguration]
	@AA_CODE TINYINT,
	@TIME_FORMAT TINYINT,
	@DATE_FORMAT TINYINT
AS
	UPDATE [configuration].[Configuration] SET [AACode]=@AA_CODE, [TimeFormat]=@TIME_FORMAT, [DateFormat]=@DATE_FORMAT";

            connection.CreateQuery("DROP VIEW [configuration].[vw_Configuration]").Execute();
            connection.CreateQuery("DROP TABLE [configuration].[Configuration]").Execute();
            connection.CreateQuery(TABLE).Execute();
            connection.CreateQuery("INSERT INTO [configuration].[Configuration] DEFAULT VALUES").Execute();
            connection.CreateQuery(CREATE_CONFIGURATION).Execute();
            connection.CreateQuery(UPDATE_CONFIGURATION).Execute();
            connection.CreateQuery("CREATE PROCEDURE [configuration].[GetConfiguration] AS SELECT * FROM [configuration].[Configuration]").Execute();
        }
    }
}
