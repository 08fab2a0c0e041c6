/*
 * Migration 483 creates [jobs].[DeleteJob], which removes the jobs in one system that match a
 * given cylinder, electronic key and mechanical key ID.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(483, "Create stored procedure [jobs].[DeleteJob]")]
    public class DBUpdate_483 : DBUpdateBase
    {
        public DBUpdate_483()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // All four conditions must hold at once, and every matching row is deleted, whether
            // that is zero, one or many. Migration 486 adds CylinderSide to this match.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [jobs].[DeleteJob](
		@IDSystem			INTEGER,
		@IDCylinder			INTEGER,
		@IDElectronicKey	INTEGER,
		@IDMechanicalKey	INTEGER
) AS
	DELETE FROM [jobs].[jobs] WHERE [IDSystem]=@IDSystem AND [IDCylinder]=@IDCylinder AND [IDElectronicKey]=@IDElectronicKey AND [IDMechanicalKey]=@IDMechanicalKey;
").Execute();
        }
    }
}
