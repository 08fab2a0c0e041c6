namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the job procedures that steps 463 and 464 change, over the columns of step 382.
    /// </summary>
    [DBUpdateInformation(386, "Create the stored procedures [jobs].[CreateJob] and [jobs].[GetJobsBySystem]")]
    public class DBUpdate_386 : DBUpdateBase
    {
        private const string SP_CREATE_JOB = @"CREATE PROCEDURE [jobs].[CreateJob](
	@IDSystem INTEGER,
	@IDCylinder INTEGER,
	@IDElectronicKey INTEGER,
	@IDMechanicalKey INTEGER,
	@LocalSolution TINYINT,
	@Type INTEGER,
	@Status INTEGER,
	@TaskDetails VARCHAR(MAX),
	@Timestamp DATETIME,
	@CKeyCode1 CHAR(20),
	@CKeyCode2 CHAR(20),
	@CKeyCode3 CHAR(20),
	@CKeyCode4 CHAR(20),
	@CKeyCode5 CHAR(20),
	@EKeyCode1 CHAR(20),
	@EKeyCode2 CHAR(20),
	@EKeyCode3 CHAR(20),
	@MechKeyCode1 CHAR(20),
	@MechKeyCode2 CHAR(20)
) AS
	INSERT INTO [jobs].[jobs]([IDSystem], [IDCylinder], [IDElectronicKey], [IDMechanicalKey], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2])
		VALUES(@IDSystem, @IDCylinder, @IDElectronicKey, @IDMechanicalKey, @LocalSolution, @Type, @Status, @TaskDetails, @Timestamp, @CKeyCode1, @CKeyCode2, @CKeyCode3, @CKeyCode4, @CKeyCode5, @EKeyCode1, @EKeyCode2, @EKeyCode3, @MechKeyCode1, @MechKeyCode2);";

        private const string SP_GET_JOBS_BY_SYSTEM = @"CREATE PROCEDURE [jobs].[GetJobsBySystem](
	@IDSystem INTEGER
) AS
	SELECT [IDSystem], [IDCylinder], [IDElectronicKey], [IDMechanicalKey], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2]
	FROM [jobs].[jobs] WHERE [IDSystem]=@IDSystem;";

        public DBUpdate_386()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_CREATE_JOB).Execute();
            connection.CreateQuery(SP_GET_JOBS_BY_SYSTEM).Execute();
        }
    }
}
