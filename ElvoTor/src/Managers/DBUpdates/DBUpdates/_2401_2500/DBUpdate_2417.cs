namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Adds the firmware upgrade session counter to [systemCounters].[SystemCounters] (step 1100 adds
    /// the electronic key and C-Key counters), lets its create and update procedures write every
    /// counter, and its read procedure return the hand-out and hand-in counters of update 224 as the
    /// INT the program reads.
    /// </summary>
    [DBUpdateInformation(2417, "Add the firmware upgrade session counter to the SystemCounters table, and every counter to its stored procedures")]
    public class DBUpdate_2417 : DBUpdateBase
    {
        public DBUpdate_2417()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string PARAMETERS =
@"	@id_system INT,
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
	@next_remote_pd_id INT,
	@next_cylinder_firmware_upgrade_session_id INT,
	@next_electronic_key INT,
	@next_c_key INT
";

            const string ADD_COLUMNS =
@"ALTER TABLE [systemCounters].[SystemCounters] ADD
	[NextIDCylinderFirmwareUpgradeSession] INT NOT NULL DEFAULT(0)";

            const string CREATE_SYSTEM_COUNTERS =
@"ALTER PROCEDURE [systemCounters].[CreateSystemCounters]
" + PARAMETERS + @"AS
	INSERT INTO [systemCounters].[SystemCounters]([IDSystem], [NextIDKeyLine], [NextIDMechanicalKey], [NextIDCylinderGroup], [NextIDCylinder],
		[NextIDHandOut], [NextIDHandIn], [NextCylinderAccessesIndex], [NextIDJob], [NextIDPerson], [NextIDUser], [NextIDScheduleTemplate],
		[NextIDRemotePD], [NextIDCylinderFirmwareUpgradeSession], [NextIDElectronicKey], [NextIDCKey])
	VALUES(@id_system, @next_key_line, @next_mechanical_key, @next_cylinder_group, @next_cylinder,
		@next_handout, @next_handin, @next_cylinder_accesses_index, @next_job, @next_person, @next_user, @next_schedule_template,
		@next_remote_pd_id, @next_cylinder_firmware_upgrade_session_id, @next_electronic_key, @next_c_key)";

            const string UPDATE_SYSTEM_COUNTERS =
@"ALTER PROCEDURE [systemCounters].[UpdateSystemCounters]
" + PARAMETERS + @"AS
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
		[NextIDRemotePD] = @next_remote_pd_id,
		[NextIDCylinderFirmwareUpgradeSession] = @next_cylinder_firmware_upgrade_session_id,
		[NextIDElectronicKey] = @next_electronic_key,
		[NextIDCKey] = @next_c_key
	WHERE [IDSystem] = @id_system";

            const string GET_SYSTEM_COUNTERS_BY_SYSTEM =
@"ALTER PROCEDURE [systemCounters].[GetSystemCountersBySystem]
	@id_system INT
AS
	SELECT [IDSystem], [NextIDKeyLine], [NextIDMechanicalKey], [NextIDCylinderGroup], [NextIDCylinder],
		CAST([NextIDHandOut] AS INT) AS [NextIDHandOut], CAST([NextIDHandIn] AS INT) AS [NextIDHandIn], [NextCylinderAccessesIndex], [NextIDJob],
		[NextIDPerson], [NextIDUser], [NextIDScheduleTemplate], [NextIDRemotePD], [NextIDCylinderFirmwareUpgradeSession], [NextIDElectronicKey], [NextIDCKey]
	FROM [systemCounters].[SystemCounters] WHERE [IDSystem] = @id_system";

            connection.CreateQuery(ADD_COLUMNS).Execute();
            connection.CreateQuery(CREATE_SYSTEM_COUNTERS).Execute();
            connection.CreateQuery(UPDATE_SYSTEM_COUNTERS).Execute();
            connection.CreateQuery(GET_SYSTEM_COUNTERS_BY_SYSTEM).Execute();
        }
    }
}
