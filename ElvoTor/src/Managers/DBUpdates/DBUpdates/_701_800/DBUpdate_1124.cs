/*
 * Redefines [systemCounters].[CreateSystemCounters] again, adding @next_c_key stored in
 * [NextIDCKey] to the fields set in DBUpdate_1120, unless update 1086 is already recorded as
 * applied. Whichever ALTER of this procedure runs last defines its signature.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1124, "Change Stored Procedure [systemCounters].[CreateSystemCounters] to support NextIDCKey field")]
    public class DBUpdate_1124 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [systemCounters].[CreateSystemCounters]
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
	INSERT INTO [systemCounters].[SystemCounters]([IDSystem], [NextIDKeyLine], [NextIDMechanicalKey], [NextIDCylinderGroup], [NextIDCylinder], [NextIDHandOut], [NextIDHandIn], [NextCylinderAccessesIndex], [NextIDJob], [NextIDPerson], [NextIDUser], [NextIDScheduleTemplate], [NextIDElectronicKey], [NextIDCKey])
		SELECT @id_system, @next_key_line, @next_mechanical_key, @next_cylinder_group, @next_cylinder, @next_handout, @next_handin, @next_cylinder_accesses_index, @next_job, @next_person, @next_user, @next_schedule_template, @next_electronic_key, @next_c_key
		WHERE NOT EXISTS(SELECT * FROM [systemCounters].[SystemCounters] WHERE [IDSystem] = @id_system)";

        public DBUpdate_1124()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {

            // Check if the update has been applied
            int targetPatch = 1086;
            // The guard asks about update 1086, not this update's own number 1124.
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(targetPatch, connection))
            {
                return;
            }

            int rowsChanged = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }

    }
}
