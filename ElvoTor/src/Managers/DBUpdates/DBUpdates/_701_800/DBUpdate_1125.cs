/*
 * Redefines [systemCounters].[UpdateSystemCounters] so that it writes @next_c_key to [NextIDCKey]
 * as well as the columns from DBUpdate_1121, unless update 1087 is already recorded as applied.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1125, "Change Stored Procedure [systemCounters].[UpdateSystemCounters] to support NextIDCKey field")]
    public class DBUpdate_1125 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [systemCounters].[UpdateSystemCounters]
	@id_system INT,
	@next_key_line INT,
	@next_mechanical_key INT,
	@next_cylinder_group INT,
	@next_cylinder INT,
	@next_handout INT,
	@next_handin INT,
	@next_cylinder_accesses_index INT,
	@next_job INT,
	@next_person INT,
	@next_user INT,
	@next_schedule_template INT,
	@next_electronic_key INT,
	@next_c_key INT
AS
	UPDATE [systemCounters].[SystemCounters] SET
		[NextIDKeyLine] = @next_key_line,
		[NextIDMechanicalKey] = @next_mechanical_key,
		[NextIDCylinderGroup] = @next_cylinder_group,
		[NextIDCylinder] = @next_cylinder,
		[NextIDHandOut] = @next_handout,
		[NextIDHandIn] = @next_handin,
		[NextCylinderAccessesIndex] = @next_cylinder_accesses_index,
		[NextIDJob] = @next_job,
		[NextIDPerson] = @next_person,
		[NextIDUser] = @next_user,
		[NextIDScheduleTemplate] = @next_schedule_template,
		[NextIDElectronicKey] = @next_electronic_key,
		[NextIDCKey] = @next_c_key
	WHERE [IDSystem] = @id_system";

        public DBUpdate_1125()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {

            // Check if the update has been applied
            int targetPatch = 1087;
            // The guard asks about update 1087, not this update's own number 1125.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(targetPatch, connection))
            {
                return;
            }

            int rowsChanged = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }

    }
}
