namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedures that the jobs transceiver calls, over [jobs].[jobs] after step 2414, and
    /// gives [jobs].[GetJobsBySystem] (update 470) the columns the jobs field indexer reads.
    /// </summary>
    [DBUpdateInformation(2426, "Create the job stored procedures of the program")]
    public class DBUpdate_2426 : DBUpdateBase
    {
        private const string SP_GET_JOBS_BY_SYSTEM = @"ALTER PROCEDURE [jobs].[GetJobsBySystem]
    @idSystem INT, @elementType TINYINT
AS
    SELECT [IDSystem], [ID], [IDElement], [IDCKey], CAST([Type] AS TINYINT) AS [Type], CAST([Status] AS TINYINT) AS [Status], [Reason], [CreationDateTime],
        CAST([ElementType] AS TINYINT) AS [ElementType], [IDAuxElement], CAST([CylinderSide] AS TINYINT) AS [CylinderSide], [ExtraData], [JobKey], [LinkedJobs]
    FROM [jobs].[jobs] WHERE [IDSystem] = @idSystem AND [ElementType] = @elementType ORDER BY [ID];";

        private const string SP_CREATE_JOB = @"CREATE PROCEDURE [dbo].[Create_Job]
    @idSystem INT, @idJob INT, @idElement INT, @elementType TINYINT, @idCKey INT, @type TINYINT, @status TINYINT, @reason TINYINT,
    @creationDateTime DATETIME, @idAuxDevice INT, @cylinderSide TINYINT, @extraData VARBINARY(MAX) = NULL, @jobKey VARBINARY(MAX) = NULL, @linkedJobs NVARCHAR(MAX)
AS
    INSERT INTO [jobs].[jobs] ([IDSystem], [ID], [IDElement], [ElementType], [IDCKey], [Type], [Status], [Reason], [CreationDateTime], [IDAuxElement], [CylinderSide], [ExtraData], [JobKey], [LinkedJobs])
    VALUES (@idSystem, @idJob, @idElement, @elementType, @idCKey, @type, @status, @reason, @creationDateTime, @idAuxDevice, @cylinderSide, @extraData, @jobKey, @linkedJobs);";

        private const string SP_UPDATE_JOB = @"CREATE PROCEDURE [dbo].[Update_Job]
    @idSystem INT, @idJob INT, @idCKey INT, @status TINYINT, @jobKey VARBINARY(MAX) = NULL, @linkedJobs NVARCHAR(MAX)
AS
    UPDATE [jobs].[jobs] SET [IDCKey] = @idCKey, [Status] = @status, [JobKey] = ISNULL(@jobKey, [JobKey]), [LinkedJobs] = @linkedJobs
    WHERE [IDSystem] = @idSystem AND [ID] = @idJob;";

        private const string SP_DELETE_JOBS_BY_SYSTEM = @"CREATE PROCEDURE [dbo].[Delete_Jobs_BySystem]
    @idSystem INT
AS
    DELETE FROM [jobs].[jobs] WHERE [IDSystem] = @idSystem;";

        private const string SP_DELETE_JOB = @"CREATE PROCEDURE [dbo].[Delete_Job]
    @idSystem INT, @idJob INT, @cylinderSide TINYINT
AS
    DELETE FROM [jobs].[jobs] WHERE [IDSystem] = @idSystem AND [ID] = @idJob AND [CylinderSide] = @cylinderSide;";

        private const string SP_DELETE_JOBS_BY_ELEMENT = @"CREATE PROCEDURE [dbo].[Delete_Jobs_ByElement]
    @idSystem INT, @idElement INT, @elementType TINYINT
AS
    DELETE FROM [jobs].[jobs] WHERE [IDSystem] = @idSystem AND [IDElement] = @idElement AND [ElementType] = @elementType;";

        public DBUpdate_2426()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_GET_JOBS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_CREATE_JOB).Execute();
            connection.CreateQuery(SP_UPDATE_JOB).Execute();
            connection.CreateQuery(SP_DELETE_JOBS_BY_SYSTEM).Execute();
            connection.CreateQuery(SP_DELETE_JOB).Execute();
            connection.CreateQuery(SP_DELETE_JOBS_BY_ELEMENT).Execute();
        }
    }
}
