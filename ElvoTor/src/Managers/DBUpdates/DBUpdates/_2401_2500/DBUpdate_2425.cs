namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds the lockchart states, lockchart structure and key list structure settings to
    /// [userConfiguration].[UserConfiguration], lets its procedures read and write every setting, and
    /// creates the per-system delete that step 437 dropped.
    /// </summary>
    [DBUpdateInformation(2425, "Add the lockchart states and structure settings to the UserConfiguration table and its stored procedures")]
    public class DBUpdate_2425 : DBUpdateBase
    {
        public DBUpdate_2425()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string PARAMETERS =
@"	@idSystem INT, @idUser INT,
	@LockchartHeaderExpanded BIT, @LockchartSplitterLeft FLOAT, @LockchartSplitterTop FLOAT, @LockchartZoomValue INT, @LockchartFlipped BIT,
	@CKeysLockchartHeaderExpanded BIT, @CKeysLockchartSplitterLeft FLOAT, @CKeysLockchartSplitterTop FLOAT, @CKeysLockchartZoomValue INT, @CKeysLockchartFlipped BIT,
	@ListsKeyListShowAll BIT, @ListsCylinderListShowAll BIT, @ListsLockchartShowAll BIT, @ListsLockchartShowOnlyElectronic BIT,
	@ListsPersonListShowAll BIT, @ListsRemoteListShowAll BIT,
	@ListsLockchartShowStates INT, @ListsLockchartShowStructure INT, @ListsKeyListShowStructure INT
";

            string[] queries =
            {
@"ALTER TABLE [userConfiguration].[UserConfiguration] ADD
	[LockchartShowStates] INT NOT NULL DEFAULT(0),
	[LockchartShowStructure] INT NOT NULL DEFAULT(0),
	[KeyListShowStructure] INT NOT NULL DEFAULT(0)",

@"ALTER PROCEDURE [userConfiguration].[CreateUserConfiguration]
" + PARAMETERS + @"AS
	INSERT INTO [userConfiguration].[UserConfiguration]
		([IDSystem], [IDUser], [HeaderExpanded], [SplitterLeft], [SplitterTop], [ZoomValue], [Flipped],
		 [CKeysLockchartHeaderExpanded], [CKeysLockchartSplitterLeft], [CKeysLockchartSplitterTop], [CKeysLockchartZoomValue], [CKeysLockchartFlipped],
		 [KeyListShowAll], [CylinderListShowAll], [LockchartShowAll], [LockchartShowOnlyElectronic], [PersonListShowAll], [RemoteListShowAll],
		 [LockchartShowStates], [LockchartShowStructure], [KeyListShowStructure])
	VALUES
		(@idSystem, @idUser, @LockchartHeaderExpanded, @LockchartSplitterLeft, @LockchartSplitterTop, @LockchartZoomValue, @LockchartFlipped,
		 @CKeysLockchartHeaderExpanded, @CKeysLockchartSplitterLeft, @CKeysLockchartSplitterTop, @CKeysLockchartZoomValue, @CKeysLockchartFlipped,
		 @ListsKeyListShowAll, @ListsCylinderListShowAll, @ListsLockchartShowAll, @ListsLockchartShowOnlyElectronic, @ListsPersonListShowAll, @ListsRemoteListShowAll,
		 @ListsLockchartShowStates, @ListsLockchartShowStructure, @ListsKeyListShowStructure)",

@"ALTER PROCEDURE [userConfiguration].[UpdateUserConfiguration]
" + PARAMETERS + @"AS
	UPDATE [userConfiguration].[UserConfiguration] SET
		[HeaderExpanded] = @LockchartHeaderExpanded, [SplitterLeft] = @LockchartSplitterLeft, [SplitterTop] = @LockchartSplitterTop,
		[ZoomValue] = @LockchartZoomValue, [Flipped] = @LockchartFlipped,
		[CKeysLockchartHeaderExpanded] = @CKeysLockchartHeaderExpanded, [CKeysLockchartSplitterLeft] = @CKeysLockchartSplitterLeft,
		[CKeysLockchartSplitterTop] = @CKeysLockchartSplitterTop, [CKeysLockchartZoomValue] = @CKeysLockchartZoomValue,
		[CKeysLockchartFlipped] = @CKeysLockchartFlipped,
		[KeyListShowAll] = @ListsKeyListShowAll, [CylinderListShowAll] = @ListsCylinderListShowAll, [LockchartShowAll] = @ListsLockchartShowAll,
		[LockchartShowOnlyElectronic] = @ListsLockchartShowOnlyElectronic, [PersonListShowAll] = @ListsPersonListShowAll,
		[RemoteListShowAll] = @ListsRemoteListShowAll, [LockchartShowStates] = @ListsLockchartShowStates,
		[LockchartShowStructure] = @ListsLockchartShowStructure, [KeyListShowStructure] = @ListsKeyListShowStructure
	WHERE [IDSystem] = @idSystem AND [IDUser] = @idUser",

@"ALTER PROCEDURE [userConfiguration].[GetUserConfiguration]
	@idSystem INT,
	@idUser INT
AS
	SELECT * FROM [userConfiguration].[UserConfiguration] WHERE [IDSystem] = @idSystem AND [IDUser] = @idUser",

@"CREATE PROCEDURE [userConfiguration].[DeleteUserConfigurationBySystem]
	@idSystem INT
AS
	DELETE FROM [userConfiguration].[UserConfiguration] WHERE [IDSystem] = @idSystem",
            };

            foreach (string query in queries)
            {
                connection.CreateQuery(query).Execute();
            }
        }
    }
}
