/*
 * Reads and writes the application's configuration record through the database layer. Each public
 * operation opens its own connection from DatabaseManager, runs one stored procedure (or, for the
 * custom lock ID, one inline UPDATE), and disposes the connection before returning. Reads are
 * decoded by a ConfigurationFieldIndexer, the class's only instance state, which ResetIndexers
 * replaces. Writes flatten a DataModel.Configuration into named parameters, and every write except
 * the custom lock ID update requires exactly one affected row. Create and Update send an identical
 * parameter list, so a setting added to one has to be added to the other in the same form.
 */
using System;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Configuration;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Database-backed implementation of IConfigurationTransceiver. It holds no connection between
    /// calls, so each method is self-contained, and the indexer field is the only state shared
    /// across calls.
    /// </summary>
    public class ConfigurationTransceiver : TransceiverBase, IConfigurationTransceiver
    {
        /// <summary>
        /// Column indexer handed to the GetConfiguration query and then used to read its row. Both
        /// steps use this one instance, so swapping it through ResetIndexers affects only queries
        /// started after the swap.
        /// </summary>
        private ConfigurationFieldIndexer mo_ConfigurationIndexer = new ConfigurationFieldIndexer();

        public ConfigurationTransceiver()
        {
            return;
        }

        /// <summary>
        /// Discards the current indexer and starts from a new one. Anything the old indexer held is
        /// lost, and the next GetConfiguration works with the fresh instance.
        /// </summary>
        public void ResetIndexers()
        {
            this.mo_ConfigurationIndexer = new ConfigurationFieldIndexer();
            return;
        }

        /// <summary>
        /// Returns the AA code stored in the configuration, read as a single byte from the first
        /// column of the stored procedure's result. An empty result is not treated as an error: it
        /// yields AACode.FromByte(0) instead.
        /// </summary>
        public AACode GetConfigurationAACode()
        {
            // Stays null only if the try block exits through an exception, and in that case the
            // catch rethrows, so the final return always hands back a value built by
            // AACode.FromByte.
            AACode aaCode = null;
            try
            {
                using IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
                // The query here runs without a field indexer, so the byte is read by position
                // (column 0) rather than by column name.
                IDatabaseRows databaseRows = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.GetConfigurationAACode).ExecuteQuery();
                // No configuration row is mapped to code 0. Callers therefore cannot tell a
                // missing record from a stored zero through this method.
                if (databaseRows.CountRows() == 0)
                {
                    return AACode.FromByte(0);
                }

                // Only the first column is read. Any additional rows or columns returned by the
                // procedure are ignored.
                aaCode = AACode.FromByte(databaseRows.GetByte(0));
            }

            catch (Exception e)
            {
                // The only catch here wraps every exception, including a
                // DatabaseManagerBaseException raised inside the database layer. The caller
                // therefore always sees this message with the original exception as its inner
                // exception.
                throw new DatabaseManagerBaseException("An error occurred while trying to get configuration AA code from level 2.", e);
            }

            return aaCode;
        }

        /// <summary>
        /// Loads the full configuration as one object built by the indexer from a single result
        /// row. Any row count other than one is reported as an error rather than returning null or
        /// a default.
        /// </summary>
        public DataModel.Configuration GetConfiguration()
        {
            try
            {
                DataModel.Configuration configuration = null;
                // The connection is disposed when this block ends. That is after Read has consumed
                // the rows, which is why the return sits outside the block.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    var databaseRows = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.GetConfiguration).ExecuteQuery(this.mo_ConfigurationIndexer);

                    // Both zero rows and more than one row take this branch. For example, two
                    // stored configuration rows fail here instead of silently taking the first
                    // one.
                    if (databaseRows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("The configuration was not found on level 2.");
                    }

                    // Builds the DataModel.Configuration from the row set. Whatever mapping rules
                    // the indexer applies decide which columns fill which properties.
                    configuration = this.mo_ConfigurationIndexer.Read(databaseRows);
                }
                return configuration;
            }

            catch(DatabaseManagerBaseException e)
            {
                // Exceptions already of the database exception type, such as the not-found error
                // above, are rethrown as they are. Without this catch, the generic catch below
                // would wrap them a second time.
                throw e;
            }

            catch (Exception e)
            {
                // Any other failure (connection, query or mapping) is wrapped with a message, and
                // the original is kept as the inner exception.
                throw new DatabaseManagerBaseException("An error occurred while trying to get configuration from level 2.", e);
            }
        }

        /// <summary>
        /// Writes every setting of the given configuration through the update procedure. Exactly
        /// one affected row counts as success.
        /// </summary>
        public void UpdateConfiguration(DataModel.Configuration configuration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Parameter names must match the stored procedure's parameters, since each
                    // value is bound by name. Renaming one here without the procedure would make
                    // the call fail.
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfiguration);

                    // USER DATA
                    databaseCommand.AddParameter("@NAME", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Name, configuration.CompanyData.Name);
                    // The company text fields pass an explicit maximum length taken from
                    // DataModelSizes.CompanyData. The other string parameters further down use the
                    // overload without a size.
                    databaseCommand.AddParameter("@ADDRESS", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Address, configuration.CompanyData.Address);
                    databaseCommand.AddParameter("@ZIPCODE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.ZipCode, configuration.CompanyData.ZipCode);
                    databaseCommand.AddParameter("@CITY", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.City, configuration.CompanyData.City);
                    databaseCommand.AddParameter("@PROVINCE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Province, configuration.CompanyData.Province);
                    databaseCommand.AddParameter("@COUNTRY", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Country, configuration.CompanyData.Country);
                    databaseCommand.AddParameter("@PHONE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Phone, configuration.CompanyData.Phone);
                    databaseCommand.AddParameter("@EMAIL", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Email, configuration.CompanyData.Email);
                    // The logo is passed as a raw byte array, with no length from DataModelSizes.
                    databaseCommand.AddParameter("@LOGO", DatabaseParameterFieldType.ByteArray, configuration.CompanyData.Logo);

                    // AA CODE
                    databaseCommand.AddParameter("@AA_CODE", DatabaseParameterFieldType.Byte, configuration.AACode.Value);

                    // DATETIME PREFERENCES
                    databaseCommand.AddParameter("@TIME_FORMAT", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.TimeFormat);
                    // Time and date formats travel as single bytes, so their values must fit in 0
                    // to 255.
                    databaseCommand.AddParameter("@DATE_FORMAT", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DateFormat);
                    // Day counts are sent as integers exactly as they are held on the object. No
                    // range check is done before the call.
                    databaseCommand.AddParameter("@HAND_IN_DEFAULT_DAYS", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.HandInDefaultDays);
                    databaseCommand.AddParameter("@EMPLOYEE_VALIDITY_DEFAULT_DAYS", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.EmployeeValidityDefaultDays);
                    databaseCommand.AddParameter("@ALLOW_USER_TO_CONFIGURE_DST", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.AllowUserToConfigureDST);

                    // NOTIFICATION PREFERENCES
                    databaseCommand.AddParameter("@NOTIFY_OVERDUE_KEYS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueKeys);
                    databaseCommand.AddParameter("@NOTIFY_OVERDUE_EMPLOYEES", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueEmployees);
                    databaseCommand.AddParameter("@NOTIFY_OVERDUE_VISITORS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueVisitors);

                    // OTHER PREFERENCES
                    databaseCommand.AddParameter("@ALLOW_EDITING_ALTERNATIVE_MARKINGS", DatabaseParameterFieldType.Boolean, configuration.Other.AllowEditingAlternativeMarkings);
                    databaseCommand.AddParameter("@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToApplyDynamicKeyChangesManually);

                    // BACKUP REMINDERS
                    databaseCommand.AddParameter("@NOTIFY_BACKUP_REMINDERS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyBackupReminders);
                    // Backup reminders are not a column-ready value, so BackupReminderUtils packs
                    // them into a byte array first. A new helper instance is created for each
                    // call.
                    databaseCommand.AddParameter("@BACKUP_REMINDERS", DatabaseParameterFieldType.ByteArray, new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
                    // The last generation time is stored together with the reminders, so updating
                    // the configuration also overwrites this timestamp with whatever the object
                    // currently holds.
                    databaseCommand.AddParameter("@LAST_BACKUP_REMINDERS_GENERATED_DATETIME", DatabaseParameterFieldType.DateTime, configuration.Notifications.LastBackupRemindersGeneratedDateTime);

                    // AUDITRAIL RETENTION
                    databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_AUDITTRAILS", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteAudiTrails);
                    // The audit trail day count is read from DaysToResetAuditTrail, while the flag
                    // beside it comes from AutomaticallyDeleteAudiTrails. Keep both property names
                    // as they are when editing.
                    databaseCommand.AddParameter("@DAYS_TO_DELETE_AUDITTRAILS", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToResetAuditTrail);

                    // SECURITY PARAMETERS
                    databaseCommand.AddParameter("@FORCE_CKEY_PIN_AFTER_IDLE", DatabaseParameterFieldType.Boolean, configuration.Security.ForceCKeyPinAfterIdle);
                    databaseCommand.AddParameter("@IDLE_TIME", DatabaseParameterFieldType.Integer, configuration.Security.IdleTime);

                    // FILE AND LOGS RETENTION
                    databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_LOG_FILES", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteLogFiles);
                    // Log file retention uses the same pattern as audit trails: a Boolean switch
                    // followed by an integer day count.
                    databaseCommand.AddParameter("@DAYS_TO_DELETE_LOG_FILES", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteLogFiles);

					// CUSTOM LOCKID
					databaseCommand.AddParameter("@DB_LICENSE_CUSTOM_LOCKID", DatabaseParameterFieldType.ByteArray, configuration.Other.DBLicenseCustomLockID);

                    // EVENTS RETENTION
                    databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_EVENTS", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteEvents);
                    // Event retention follows the same switch-plus-days pattern, with the values
                    // taken from Retention.
                    databaseCommand.AddParameter("@DAYS_TO_DELETE_EVENTS", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteEvents);

                    // KEY VALIDITY POLICY
                    databaseCommand.AddParameter("@DEFAULT_KEY_VALIDITY_MODE", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DefaultKeyValidityMode);
                    // Both key validity values come from DateTimeSettings, even though the comment
                    // above groups them as a separate policy.
                    databaseCommand.AddParameter("@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways);

                    // BACKUP AND LAST COM PORT
                    databaseCommand.AddParameter("@BACKUP_PATH", DatabaseParameterFieldType.String, configuration.Other.BackupPath);
                    // Backup path and last COM port are plain strings with no explicit size, so
                    // any length limit is applied by the database side.
                    databaseCommand.AddParameter("@LAST_COM_PORT", DatabaseParameterFieldType.String, configuration.Other.LastCOMPort);

                    // OFFLINE SETTINGS
                    databaseCommand.AddParameter("@LICENSED_MKS", DatabaseParameterFieldType.String, configuration.Other.LicensedMKS);

                    // Heartbeat and offline revalidation values come from configuration.Remote and
                    // are sent as integers or a Boolean without conversion.
                    databaseCommand.AddParameter("@HEARTBEAT_TIME", DatabaseParameterFieldType.Integer, configuration.Remote.HeartbeatTime);
                    databaseCommand.AddParameter("@ENABLE_OFFLINE_SETTINGS", DatabaseParameterFieldType.Boolean, configuration.Remote.EnableOfflineSettings);
                    databaseCommand.AddParameter("@OFFLINE_REVALIDATIONS_PER_KEY", DatabaseParameterFieldType.Integer, configuration.Remote.OfflineRevalidationsPerKey);
                    databaseCommand.AddParameter("@OFFLINE_REVALIDATION_PERIOD", DatabaseParameterFieldType.Integer, configuration.Remote.OfflineRevalidationPeriod);

                    // LOCKCHART
                    databaseCommand.AddParameter("@DEFAULT_LOCKCHART_EDIT_MODE", DatabaseParameterFieldType.Byte, configuration.Other.DefaultLockchartEditMode);
                    // The lockchart edit mode travels as a byte, and the start-up flag as a
                    // Boolean.
                    databaseCommand.AddParameter("@FORCE_TO_SHOW_PD_OPTION_ON_START", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToShowPDOptionOnStart);

                    // GENERAL
                    databaseCommand.AddParameter("@DISPLAY_TODO_LIST", DatabaseParameterFieldType.Boolean, configuration.Other.DisplayToDoList);

                    // CLOSE BACKUP
                    databaseCommand.AddParameter("@CREATE_BACKUPS_ON_CLOSE", DatabaseParameterFieldType.Boolean, configuration.Other.CreateBackupsOnClose);
                    // The close-backup path is sent without a length, like the other path above.
                    databaseCommand.AddParameter("@CLOSE_BACKUP_PATH", DatabaseParameterFieldType.String, configuration.Other.CloseBackupPath);

                    // ENABLE RUNNER KEYS CHECKED
                    databaseCommand.AddParameter("@ENABLE_RUNNERKEY_CHECKD", DatabaseParameterFieldType.Boolean, configuration.Other.EnableRunnerKeyChecked);

                    // Execute returns the affected row count. Zero rows (nothing to update) and
                    // more than one row are both reported as failures.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("An error occurred while trying to update the configuration on level 2.");
                    }
                }

            }

            catch(DatabaseManagerBaseException e)
            {
                // Keeps the row-count error from being wrapped by the generic catch below.
                throw e;
            }

            catch (Exception e)
            {
                // Other failures are wrapped here, including a NullReferenceException when
                // configuration or one of its sections is null.
                throw new DatabaseManagerBaseException("An error occurred while trying to update configuration on level 2.", e);
            }
        }

        /// <summary>
        /// Inserts a configuration by sending the same parameter set as UpdateConfiguration to the
        /// create procedure, and treats exactly one affected row as success.
        /// </summary>
        public void CreateConfiguration(DataModel.Configuration configuration)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // From here to the execute call, the parameter list mirrors
                    // UpdateConfiguration line for line. A change made in one method needs the
                    // same change in the other.
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.CreateConfiguration);

                    // USER DATA
                    databaseCommand.AddParameter("@NAME", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Name, configuration.CompanyData.Name);
                    databaseCommand.AddParameter("@ADDRESS", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Address, configuration.CompanyData.Address);
                    databaseCommand.AddParameter("@ZIPCODE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.ZipCode, configuration.CompanyData.ZipCode);
                    databaseCommand.AddParameter("@CITY", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.City, configuration.CompanyData.City);
                    databaseCommand.AddParameter("@PROVINCE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Province, configuration.CompanyData.Province);
                    databaseCommand.AddParameter("@COUNTRY", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Country, configuration.CompanyData.Country);
                    databaseCommand.AddParameter("@PHONE", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Phone, configuration.CompanyData.Phone);
                    databaseCommand.AddParameter("@EMAIL", DatabaseParameterFieldType.String, DataModelSizes.CompanyData.Email, configuration.CompanyData.Email);
                    // As in the update, the logo and all later byte arrays are passed without a
                    // size limit.
                    databaseCommand.AddParameter("@LOGO", DatabaseParameterFieldType.ByteArray, configuration.CompanyData.Logo);

                    // AA CODE
                    databaseCommand.AddParameter("@AA_CODE", DatabaseParameterFieldType.Byte, configuration.AACode.Value);

                    // DATETIME PREFERENCES
                    databaseCommand.AddParameter("@TIME_FORMAT", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.TimeFormat);
                    databaseCommand.AddParameter("@DATE_FORMAT", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DateFormat);
                    databaseCommand.AddParameter("@HAND_IN_DEFAULT_DAYS", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.HandInDefaultDays);
                    databaseCommand.AddParameter("@EMPLOYEE_VALIDITY_DEFAULT_DAYS", DatabaseParameterFieldType.Integer, configuration.DateTimeSettings.EmployeeValidityDefaultDays);
                    databaseCommand.AddParameter("@ALLOW_USER_TO_CONFIGURE_DST", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.AllowUserToConfigureDST);

                    // NOTIFICATION PREFERENCES
                    databaseCommand.AddParameter("@NOTIFY_OVERDUE_KEYS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueKeys);
                    databaseCommand.AddParameter("@NOTIFY_OVERDUE_EMPLOYEES", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueEmployees);
                    databaseCommand.AddParameter("@NOTIFY_OVERDUE_VISITORS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyOverdueVisitors);

                    // OTHER
                    databaseCommand.AddParameter("@ALLOW_EDITING_ALTERNATIVE_MARKINGS", DatabaseParameterFieldType.Boolean, configuration.Other.AllowEditingAlternativeMarkings);
                    databaseCommand.AddParameter("@FORCE_TO_APPLY_DYNAMIC_KEY_CHANGES_MANUALLY", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToApplyDynamicKeyChangesManually);

                    // BACKUP REMINDERS
                    databaseCommand.AddParameter("@NOTIFY_BACKUP_REMINDERS", DatabaseParameterFieldType.Boolean, configuration.Notifications.NotifyBackupReminders);
                    // Reminders are packed with the same BackupReminderUtils conversion used by
                    // the update, so both paths store the same byte layout.
                    databaseCommand.AddParameter("@BACKUP_REMINDERS", DatabaseParameterFieldType.ByteArray, new BackupReminderUtils().ConfigurationBackupReminderWeekToBytes(configuration.BackupReminders));
                    databaseCommand.AddParameter("@LAST_BACKUP_REMINDERS_GENERATED_DATETIME", DatabaseParameterFieldType.DateTime, configuration.Notifications.LastBackupRemindersGeneratedDateTime);

                    // AUDITRAIL RETENTION
                    databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_AUDITTRAILS", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteAudiTrails);
                    // The day count again comes from DaysToResetAuditTrail, matching the update
                    // path.
                    databaseCommand.AddParameter("@DAYS_TO_DELETE_AUDITTRAILS", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToResetAuditTrail);

                    // SECURITY PARAMETERS
                    databaseCommand.AddParameter("@FORCE_CKEY_PIN_AFTER_IDLE", DatabaseParameterFieldType.Boolean, configuration.Security.ForceCKeyPinAfterIdle);
                    databaseCommand.AddParameter("@IDLE_TIME", DatabaseParameterFieldType.Integer, configuration.Security.IdleTime);

                    // FILE AND LOGS RETENTION
                    databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_LOG_FILES", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteLogFiles);
                    databaseCommand.AddParameter("@DAYS_TO_DELETE_LOG_FILES", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteLogFiles);
					
					// CUSTOM LOCKID
					databaseCommand.AddParameter("@DB_LICENSE_CUSTOM_LOCKID", DatabaseParameterFieldType.ByteArray, configuration.Other.DBLicenseCustomLockID);

                    // EVENTS RETENTION
                    databaseCommand.AddParameter("@AUTOMATICALLY_DELETE_EVENTS", DatabaseParameterFieldType.Boolean, configuration.Retention.AutomaticallyDeleteEvents);
                    databaseCommand.AddParameter("@DAYS_TO_DELETE_EVENTS", DatabaseParameterFieldType.Integer, configuration.Retention.DaysToDeleteEvents);

                    // KEY VALIDITY POLICY
                    databaseCommand.AddParameter("@DEFAULT_KEY_VALIDITY_MODE", DatabaseParameterFieldType.Byte, configuration.DateTimeSettings.DefaultKeyValidityMode);
                    databaseCommand.AddParameter("@USE_SCHEDULE_WHEN_DEFAULT_KEY_VALIDITY_ALWAYS", DatabaseParameterFieldType.Boolean, configuration.DateTimeSettings.UseScheduleWhenDefaultKeyValidityAlways);

                    // BACKUP AND LAST COM PORT
                    databaseCommand.AddParameter("@BACKUP_PATH", DatabaseParameterFieldType.String, configuration.Other.BackupPath);
                    databaseCommand.AddParameter("@LAST_COM_PORT", DatabaseParameterFieldType.String, configuration.Other.LastCOMPort);

                    // OFFLINE SETTINGS
                    databaseCommand.AddParameter("@LICENSED_MKS", DatabaseParameterFieldType.String, configuration.Other.LicensedMKS);

                    databaseCommand.AddParameter("@HEARTBEAT_TIME", DatabaseParameterFieldType.Integer, configuration.Remote.HeartbeatTime);
                    databaseCommand.AddParameter("@ENABLE_OFFLINE_SETTINGS", DatabaseParameterFieldType.Boolean, configuration.Remote.EnableOfflineSettings);
                    databaseCommand.AddParameter("@OFFLINE_REVALIDATIONS_PER_KEY", DatabaseParameterFieldType.Integer, configuration.Remote.OfflineRevalidationsPerKey);
                    databaseCommand.AddParameter("@OFFLINE_REVALIDATION_PERIOD", DatabaseParameterFieldType.Integer, configuration.Remote.OfflineRevalidationPeriod);

                    // LOCKCHART
                    databaseCommand.AddParameter("@DEFAULT_LOCKCHART_EDIT_MODE", DatabaseParameterFieldType.Byte, configuration.Other.DefaultLockchartEditMode);
                    databaseCommand.AddParameter("@FORCE_TO_SHOW_PD_OPTION_ON_START", DatabaseParameterFieldType.Boolean, configuration.Other.ForceToShowPDOptionOnStart);

                    // GENERAL
                    databaseCommand.AddParameter("@DISPLAY_TODO_LIST", DatabaseParameterFieldType.Boolean, configuration.Other.DisplayToDoList);

                    // CLOSE BACKUP
                    databaseCommand.AddParameter("@CREATE_BACKUPS_ON_CLOSE", DatabaseParameterFieldType.Boolean, configuration.Other.CreateBackupsOnClose);
                    databaseCommand.AddParameter("@CLOSE_BACKUP_PATH", DatabaseParameterFieldType.String, configuration.Other.CloseBackupPath);

                    // ENABLE RUNNER KEYS CHECKED
                    databaseCommand.AddParameter("@ENABLE_RUNNERKEY_CHECKD", DatabaseParameterFieldType.Boolean, configuration.Other.EnableRunnerKeyChecked);


                    // The insert must affect exactly one row. Any other count raises the error
                    // below.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("An error occurred while trying to create the configuration on level 2.");
                    }
                }

            }

            catch (DatabaseManagerBaseException e)
            {
                // Passes the row-count error through without a second wrapper.
                throw e;
            }

            catch (Exception e)
            {
                // Wraps everything else, including null configuration sections, with a
                // create-specific message.
                throw new DatabaseManagerBaseException("An error occurred while trying to create configuration on level 2.", e);
            }
        }

        /// <summary>
        /// Changes only the AA code through a dedicated procedure, leaving the other settings
        /// untouched. Exactly one affected row counts as success.
        /// </summary>
        public void UpdateConfigurationAACode(AACode aaCode)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.UpdateConfigurationAACode);
                    // The code is sent as its byte Value. A null aaCode fails here, and that
                    // failure is wrapped by the generic catch.
                    command.AddParameter("@AA_CODE", DatabaseParameterFieldType.Byte, aaCode.Value);

                    // A count other than one, such as zero when no configuration row exists, is
                    // treated as a failed update.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("An error occurred while trying to update configuration AA code on level 2.");
                    }
                }
            }
            catch (DatabaseManagerBaseException e)
            {
                // The row-count error above is rethrown unchanged.
                throw e;
            }
            catch (Exception e)
            {
                // All other failures are wrapped, and the original is kept as the inner exception.
                throw new DatabaseManagerBaseException("An error occurred while trying to update configuration AA code on level 2.", e);
            }
        }

        /// <summary>
        /// Writes only the custom lock ID bytes with an inline SQL statement instead of a stored
        /// procedure. It has no try/catch, so any exception reaches the caller in its original
        /// form.
        /// </summary>
        public  void  UpdateConfigurationCustomLockID(DataModel.Configuration configuration)
        {
			// The connection is opened the same way as in the other methods and disposed when the
			// block ends.
			using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
			{
                // The statement has no WHERE clause, so it sets the column on every row of the
                // configuration table.
                var command = databaseConnection.CreateQuery("UPDATE [configuration].[Configuration] SET [CustomLockID] = @DB_LICENSE_CUSTOM_LOCKID");
                // Only Other.DBLicenseCustomLockID is read from the passed configuration. Every
                // other setting in the object is ignored.
                command.AddParameter("@DB_LICENSE_CUSTOM_LOCKID", DatabaseParameterFieldType.ByteArray, configuration.Other.DBLicenseCustomLockID);

                // Returns the number of rows changed, which the method does not check.
                var ret = command.Execute();
			}
}
        /// <summary>
        /// Removes the configuration through the delete procedure and expects exactly one row to be
        /// affected.
        /// </summary>
        public void DeleteConfiguration()
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Execute returns a row count rather than rows, despite the variable's name.
                    var databaseRows = databaseConnection.CreateCommand(StoredProcedureNames.Configuration.DeleteConfiguration).Execute();

                    // Deleting when no configuration exists gives zero, and more than one row
                    // gives a higher count. Both take this error branch.
                    if (databaseRows != 1)
                    {
                        throw new DatabaseManagerBaseException("An error occurred while trying to delete configuration on level 2.");
                    }
                }
            }

            catch (DatabaseManagerBaseException e)
            {
                // The row-count error is rethrown as is.
                throw e;
            }

            catch (Exception e)
            {
                // Connection and execution failures are wrapped with a delete-specific message.
                throw new DatabaseManagerBaseException("An error occurred while trying to delete configuration on level 2.", e);
            }
        }
    }
}
