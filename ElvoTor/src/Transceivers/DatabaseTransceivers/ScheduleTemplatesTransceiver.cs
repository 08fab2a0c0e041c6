/*
 * Reads and writes schedule templates through stored procedures, opening one database connection
 * per call. Each method gets a connection from DatabaseManager, builds a command with named, typed
 * parameters and runs it. The query method turns result rows into ScheduleTemplate objects through
 * a shared field indexer. Create and update first serialize the schedule data to bytes according
 * to its mode. Most failures reach the caller as DatabaseManagerBaseException, with the underlying
 * exception as the inner exception where there is one.
 */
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
using ElvoTor.Utils.KeySchedules;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class ScheduleTemplatesTransceiver : TransceiverBase, IScheduleTemplatesTransceiver
    {
        #region Private Fields

        /// <summary>
        /// One indexer instance is reused by every query. It is passed to ExecuteQuery and then
        /// used to read each row into a ScheduleTemplate.
        /// </summary>
        private readonly ScheduleTemplateFieldIndexer f_ScheduleTemplateFieldIndexer = new ScheduleTemplateFieldIndexer();

        #endregion

        #region Public Functions

        /// <summary>
        /// Returns all templates stored for the given system, in the order the procedure returns
        /// them. If there are no rows, it returns an empty collection rather than null.
        /// </summary>
        public ObservableCollection<ScheduleTemplate> GetScheduleTemplatesBySystem(int idSystem)
        {
            var entries = new ObservableCollection<ScheduleTemplate>();

            // The try wraps the whole using block, so a failure to open the connection is wrapped
            // too. The connection is disposed before the wrapping exception is thrown.
            try
            {
                using(var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    var command = databaseConnection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ScheduleTemplates.GetScheduleTemplatesBySystem);

                    command.AddParameter(DBParameterNames.ParameterNames.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                    var rows = command.ExecuteQuery(f_ScheduleTemplateFieldIndexer);
                    var rowCount = rows.CountRows();
                    
                    // The loop runs exactly CountRows times. Each pass reads the current row
                    // before moving to the next one, so reading begins wherever ExecuteQuery
                    // leaves the cursor. For example, with 3 rows there are 3 reads and 3 NextRow
                    // calls, and the last NextRow moves past the final row.
                    for(int iRow = 1; iRow <= rowCount; iRow++)
                    {
                        var entry = f_ScheduleTemplateFieldIndexer.Read(rows);

                        entries.Add(entry);

                        var readResult = rows.NextRow();
                    }
                }

                return entries;
            }
            catch(Exception ee) 
            {
                // Every failure here is wrapped, including a DatabaseManagerBaseException raised
                // further down, so callers see this message with the original as the inner
                // exception.
                throw new DatabaseManagerBaseException("Unable to get Schedule Templates.", ee);    
            }
        }

        /// <summary>
        /// Inserts a template under its system and ID. The connection is opened outside the try, so
        /// an error while opening it propagates unwrapped.
        /// </summary>
        public void CreateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            using(var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    var command = databaseConnection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ScheduleTemplates.CreateScheduleTemplate);

                    command.AddParameter(DBParameterNames.ParameterNames.IDSystem, DatabaseParameterFieldType.Integer, scheduleTemplate.IDSystem);
                    command.AddParameter(DBParameterNames.ParameterNames.ID, DatabaseParameterFieldType.Integer, scheduleTemplate.ID);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleName, DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.Name, scheduleTemplate.Name);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleNotes, DatabaseParameterFieldType.String, scheduleTemplate.Notes);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleMode, DatabaseParameterFieldType.Byte, scheduleTemplate.ScheduleMode);
                    // Schedule data is stored as bytes. The mode is passed to the converter
                    // because the byte layout depends on it.
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleData, DatabaseParameterFieldType.ByteArray, new KeyScheduleUtils().KeyScheduleDataToBytes(scheduleTemplate.ScheduleMode, scheduleTemplate.ScheduleData));

                    var nRowsEffected = command.Execute();

                    // Exactly one affected row counts as success. Zero rows, or more than one, is
                    // treated as a database error, and the exception has no inner exception.
                    if(nRowsEffected != 1)
                    {
                        throw new DatabaseManagerBaseException("Unable to create schedule template because a database error", null);
                    }
                }
                catch(DatabaseManagerBaseException ee)
                {
                    // This passes DatabaseManagerBaseException through unchanged, including the
                    // row-count error above, so the general handler below does not wrap it a
                    // second time.
                    throw ee;
                }
                catch(Exception ee)
                {
                    throw new DatabaseManagerBaseException("Unable to create schedule template.", ee);
                }
            }
        }

        /// <summary>
        /// Updates the template that matches both IDSystem and ID. Parameter handling, the one-row
        /// check and exception handling are the same as in create.
        /// </summary>
        public void UpdateScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            using(var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    var command = databaseConnection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ScheduleTemplates.UpdateScheduleTemplate);

                    command.AddParameter(DBParameterNames.ParameterNames.IDSystem, DatabaseParameterFieldType.Integer, scheduleTemplate.IDSystem);
                    command.AddParameter(DBParameterNames.ParameterNames.ID, DatabaseParameterFieldType.Integer, scheduleTemplate.ID);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleName, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Name, scheduleTemplate.Name);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleNotes, DatabaseParameterFieldType.String, scheduleTemplate.Notes);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleMode, DatabaseParameterFieldType.Byte, scheduleTemplate.ScheduleMode);
                    command.AddParameter(DBParameterNames.ParameterNames.ScheduleData, DatabaseParameterFieldType.ByteArray, new KeyScheduleUtils().KeyScheduleDataToBytes(scheduleTemplate.ScheduleMode, scheduleTemplate.ScheduleData));

                    var nRowsEffected = command.Execute();

                    if(nRowsEffected != 1)
                    {
                        throw new DatabaseManagerBaseException("Unable to update schedule template because a database error", null);
                    }
                }
                catch(DatabaseManagerBaseException ee)
                {
                    throw ee;
                }
                catch(Exception ee)
                {
                    throw new DatabaseManagerBaseException("Unable to update schedule template.", ee);
                }
            }
        }

        /// <summary>
        /// Deletes every template belonging to the system. The affected-row count is not checked,
        /// so a system with no templates completes without error.
        /// </summary>
        public void DeleteScheduleTemplatesBySystem(int idSystem)
        {
            // The connection is created before the try, so an exception from
            // GenerateDatabaseConnection is not wrapped. The finally block disposes the connection
            // whether or not the command succeeds.
            var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                var command = databaseConnection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ScheduleTemplates.DeleteScheduleTemplatesBySystem);

                command.AddParameter(DBParameterNames.ParameterNames.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                var nRowsEffected = command.Execute();
            }
            catch(Exception ee)
            {
                throw new DatabaseManagerBaseException("Unable to delete Schedule Template.", ee);
            }
            finally
            {

                if(databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the template that matches both IDSystem and ID. A template that does not exist
        /// affects no rows and raises no error, because the count is not checked.
        /// </summary>
        public void DeleteScheduleTemplate(ScheduleTemplate scheduleTemplate)
        {
            var databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                var command = databaseConnection.CreateCommand(ElvoTor.Managers.Database.DBStoredProcedureNames.StoredProcedureNames.ScheduleTemplates.DeleteScheduleTemplate);

                command.AddParameter(DBParameterNames.ParameterNames.IDSystem, DatabaseParameterFieldType.Integer, scheduleTemplate.IDSystem);
                command.AddParameter(DBParameterNames.ParameterNames.ID, DatabaseParameterFieldType.Integer, scheduleTemplate.ID);

                var nRowsEffected = command.Execute();
            }
            catch(Exception ee)
            {
                throw new DatabaseManagerBaseException("Unable to delete Schedule Template.", ee);
            }
            finally
            {

                if(databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        #endregion
    }
}
