/*
 * Redefines dbo.configuration_UpdateConfiguration, which writes the settings passed to it into
 * [configuration].[configuration] and then returns every row of that table. Execute runs the
 * definition as one batch.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(531, "Change Stored Procedure [configuration].[UpdateConfiguration] to handle ForceToApplyDynamicKeyChangedManually")]
    public class DBUpdate_531 : DBUpdateBase
    {
        public DBUpdate_531()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The UPDATE has no WHERE clause, so every row of the configuration table receives the
            // same values. All parameters except the last are required.
            // @fnForceToApplyDynamicKeyChangedManually defaults to 0 and is written to
            // fbForceToApplyDynamicKeyChangedManually, so a call that omits it clears that
            // setting. Example: a call with 1 sets the column to 1 in every row, and a later call
            // without the argument sets it back to 0.
            string query = @"/*===========================================
 * User Defined Stored Procedure          
 * ElvoTor                              
 * Update configuration     
 *=========================================== */
CREATE OR ALTER   PROCEDURE [dbo].[configuration_UpdateConfiguration]
--Params
		@fnResynchDays				SMALLINT,
		@fnResynchOperations		SMALLINT,
		@fnDaysBetweenResynch		SMALLINT,	
		@fnAuditTrailKeys			INT,
		@fnAuditTrailCylinders		INT,
		@fnAuditTrailAccessMatrix	INT,
		@fnDayStartTime				SMALLINT,
		@fnDayEndTime				SMALLINT,
		@fcCylinderPattern			NVARCHAR(30),
		@fnSmartSynchActived		INT,
		@fnTimeForFullSynch			SMALLINT,
		@fcRfidReadTransparency		CHAR(1),
		@fnTouchPasswords			INT,
		@fnForceToApplyDynamicKeyChangedManually INT = 0
AS
BEGIN
	SET NOCOUNT ON;

	UPDATE	[configuration].[configuration] SET
			fnResynchDays = @fnResynchDays,
			fnResynchOperations = @fnResynchOperations,
			fnDaysBetweenResynch = @fnDaysBetweenResynch,
			fnAuditTrailKeys = @fnAuditTrailKeys, 
			fnAuditTrailCylinders = @fnAuditTrailCylinders, 
			fnAuditTrailAccessMatrix = @fnAuditTrailAccessMatrix, 
			fnDayStartTime = @fnDayStartTime, 
			fnDayEndTime = @fnDayEndTime,
			fcCylinderPattern = @fcCylinderPattern,
			fnSmartSynchActived = @fnSmartSynchActived,
			fnTimeForFullSynch = @fnTimeForFullSynch,
			fcRfidReadTransparency = @fcRfidReadTransparency,
			fnTouchPasswords = @fnTouchPasswords,
            fbForceToApplyDynamicKeyChangedManually = @fnForceToApplyDynamicKeyChangedManually;


    	SELECT * FROM [configuration].[configuration];

  	RETURN 0
END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
