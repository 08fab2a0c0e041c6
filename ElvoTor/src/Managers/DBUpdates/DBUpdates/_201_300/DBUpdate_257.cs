namespace ElvoTor.Managers.DBUpdates.DBUpdates._201_300
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Gives [userConfiguration].[UserConfiguration] one row per user with the lockchart, C-Key
    /// lockchart and list settings in place of the key/value rows of step 198, and creates the
    /// update procedure that step 436 changes. IDSystem is added in step 431.
    /// </summary>
    [DBUpdateInformation(257, "Change table [userConfiguration].[UserConfiguration] to the user settings columns")]
    public class DBUpdate_257 : DBUpdateBase
    {
        public DBUpdate_257()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string DROP_INDEX = "DROP INDEX [IX_UserConfiguration_Main] ON [userConfiguration].[UserConfiguration]";

            const string DROP_COLUMNS =
@"ALTER TABLE [userConfiguration].[UserConfiguration] DROP COLUMN [UserId], [Context], [Key], [DesValue], [DateTimeCreated], [DateTimeCreatedTimeZoneOffset]";

            const string ADD_COLUMNS =
@"ALTER TABLE [userConfiguration].[UserConfiguration] ADD
	[IDUser] INT NOT NULL DEFAULT(0),
	[HeaderExpanded] BIT NOT NULL DEFAULT(0),
	[SplitterLeft] FLOAT NOT NULL DEFAULT(0),
	[SplitterTop] FLOAT NOT NULL DEFAULT(0),
	[ZoomValue] INT NOT NULL DEFAULT(0),
	[Flipped] BIT NOT NULL DEFAULT(0),
	[CKeysLockchartHeaderExpanded] BIT NOT NULL DEFAULT(0),
	[CKeysLockchartSplitterLeft] FLOAT NOT NULL DEFAULT(0),
	[CKeysLockchartSplitterTop] FLOAT NOT NULL DEFAULT(0),
	[CKeysLockchartZoomValue] INT NOT NULL DEFAULT(0),
	[CKeysLockchartFlipped] BIT NOT NULL DEFAULT(0),
	[KeyListShowAll] BIT NOT NULL DEFAULT(0),
	[CylinderListShowAll] BIT NOT NULL DEFAULT(0),
	[LockchartShowAll] BIT NOT NULL DEFAULT(0),
	[LockchartShowOnlyElectronic] BIT NOT NULL DEFAULT(0),
	[PersonListShowAll] BIT NOT NULL DEFAULT(0)";

            const string UPDATE_USER_CONFIGURATION =
@"CREATE PROCEDURE [userConfiguration].[UpdateUserConfiguration](
	@idUser						INTEGER,
	@LockchartHeaderExpanded	BIT,
	@LockchartSplitterLeft		FLOAT,
	@LockchartSplitterTop		FLOAT,
	@LockchartZoomValue			INTEGER,
	@LockchartFlipped			BIT
) AS
	UPDATE [userConfiguration].[UserConfiguration] SET
	[HeaderExpanded]=@LockchartHeaderExpanded,
	[SplitterLeft]=@LockchartSplitterLeft,
	[SplitterTop]=@LockchartSplitterTop,
	[ZoomValue]=@LockchartZoomValue,
	[Flipped]=@LockchartFlipped
	WHERE [IDUser]=@idUser;";

            connection.CreateQuery(DROP_INDEX).Execute();
            connection.CreateQuery("DELETE FROM [userConfiguration].[UserConfiguration]").Execute();
            connection.CreateQuery(DROP_COLUMNS).Execute();
            connection.CreateQuery(ADD_COLUMNS).Execute();
            connection.CreateQuery(UPDATE_USER_CONFIGURATION).Execute();
        }
    }
}
