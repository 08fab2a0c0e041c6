/*
 * Migration 482 redefines [jobs].[CreateJob] so that a new job row also stores IDAuxElement and
 * IDElement, the columns added by migrations 481 and 467.
 */
using System;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(482, "Change stored procedure [jobs].[CreateJob]")]
    public class DBUpdate_482 : DBUpdateBase
    {
        public DBUpdate_482()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Each of the 21 parameters is bound to the column of the same name at the same
            // position in the INSERT list. Adding a field therefore means extending the parameter
            // list, the column list and the VALUES list together. No parameter has a default, and
            // unlike CreateElectronicKey, the procedure selects no new ID afterwards.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [jobs].[CreateJob](
		@IDSystem			INTEGER,
		@IDCylinder			INTEGER,
		@IDElectronicKey	INTEGER,
		@IDMechanicalKey	INTEGER,
		@IDAuxElement		INTEGER,
		@IDElement			INTEGER,
		@LocalSolution		TINYINT,
		@Type				INTEGER,
		@Status				INTEGER,
		@TaskDetails		CHAR(MAX),
		@Timestamp 			DATETIME,
		@CKeyCode1 			CHAR(20),
		@CKeyCode2 			CHAR(20),
		@CKeyCode3 			CHAR(20),
		@CKeyCode4 			CHAR(20),
		@CKeyCode5 			CHAR(20),
		@EKeyCode1 			CHAR(20),
		@EKeyCode2 			CHAR(20),
		@EKeyCode3 			CHAR(20),
		@MechKeyCode1 		CHAR(20),
		@MechKeyCode2 		CHAR(20)
) AS
	INSERT INTO [jobs].[jobs]([IDSystem], [IDCylinder], [IDElectronicKey], [IDMechanicalKey], [IDAuxElement], [IDElement], [LocalSolution], [Type], [Status], [TaskDetails], [Timestamp], [CKeyCode1], [CKeyCode2], [CKeyCode3], [CKeyCode4], [CKeyCode5], [EKeyCode1], [EKeyCode2], [EKeyCode3], [MechKeyCode1], [MechKeyCode2])
		VALUES(@IDSystem, @IDCylinder, @IDElectronicKey, @IDMechanicalKey, @IDAuxElement, @IDElement, @LocalSolution, @Type, @Status, @TaskDetails, @Timestamp, @CKeyCode1, @CKeyCode2, @CKeyCode3, @CKeyCode4, @CKeyCode5, @EKeyCode1, @EKeyCode2, @EKeyCode3, @MechKeyCode1, @MechKeyCode2);").Execute();
        }
    }
}
