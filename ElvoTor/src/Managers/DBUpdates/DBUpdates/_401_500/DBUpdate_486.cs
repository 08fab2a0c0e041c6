/*
 * Migration 486 redefines [jobs].[DeleteJob] so that the match also requires CylinderSide; jobs
 * for another side of the same cylinder stay in place.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(486, "Change stored procedure [jobs].[DeleteJob] to handle CylinderSide")]
    public class DBUpdate_486 : DBUpdateBase
    {
        public DBUpdate_486()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @CylinderSide has no default, so callers must now pass it as the third argument. A
            // call for side 0 deletes only rows whose CylinderSide is 0, including rows that got 0
            // from migration 484.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [jobs].[DeleteJob](
		@IDSystem			INTEGER,
		@IDCylinder			INTEGER,
		@CylinderSide		INTEGER,
		@IDElectronicKey	INTEGER,
		@IDMechanicalKey	INTEGER
) AS
	DELETE FROM [jobs].[jobs] WHERE [IDSystem]=@IDSystem AND [IDCylinder]=@IDCylinder AND [CylinderSide]=@CylinderSide AND [IDElectronicKey]=@IDElectronicKey AND [IDMechanicalKey]=@IDMechanicalKey;
").Execute();
        }
    }
}
