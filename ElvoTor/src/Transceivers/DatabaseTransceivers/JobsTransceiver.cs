/*
 * Reads and writes job records through stored procedures, using the database layer's connection,
 * command and row interfaces. Each public method opens its own connection from DatabaseManager,
 * binds typed named parameters, executes the procedure and disposes the connection before
 * returning. The three read methods call the same procedure and differ only in the element type
 * they pass, turning each result row into a Job through one shared field indexer. Create and
 * update require exactly one affected row, the deletes accept any count, and failures are rethrown
 * as DatabaseManagerBaseException.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class JobsTransceiver : TransceiverBase, IJobsTransceiver
    {
        #region PRIVATE ATTRIBUTES

        /// <summary>
        /// One indexer instance serves every read: it is handed to ExecuteQuery to describe the
        /// columns and then reads each row into a Job, so all read methods depend on it matching
        /// the procedure's result set.
        /// </summary>
        private readonly JobFieldIndexer m_JobsFieldIndexer = new JobFieldIndexer();

        #endregion

        /// <summary>
        /// Returns the system's cylinder jobs; when the procedure yields no rows the loop never
        /// runs and an empty collection is returned rather than null.
        /// </summary>
        public ObservableCollection<Job> GetCylinderJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> jobsList = new ObservableCollection<Job>();

            try
            {
                // The connection is created inside the try, so a failure while opening it is also
                // wrapped by the catch below.
                using (IDatabaseConnection l_Db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = l_Db.CreateCommand(StoredProcedureNames.Jobs.GetJobsBySystem)
                                                .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                                .AddParameter("@elementType", DatabaseParameterFieldType.Byte, JobElement.Cylinder);
                    // Builds the row set for the whole result before the loop, which needs
                    // CountRows up front.
                    IDatabaseRows jobRows = cmd.ExecuteQuery(m_JobsFieldIndexer);

                    Int32 count = jobRows.CountRows();
                    // The counter only bounds the number of passes and is not used as an index;
                    // with a count of 3 the body reads three rows and advances three times.
                    for (Int32 i = 1; i <= count; i++)
                    {
                        // Reads the row the cursor is on before advancing, so the first Read uses
                        // the position the row set starts at after ExecuteQuery.
                        Job job = this.m_JobsFieldIndexer.Read(jobRows);
                        jobsList.Add(job);

                        jobRows.NextRow();
                    }
                }

                // The collection is built in memory, so returning it after the connection has been
                // disposed is fine.
                return jobsList;
            }
            catch (Exception ex)
            {
                // Every exception, whether from the connection, the command or a row read, is
                // rethrown as a DatabaseManagerBaseException with the original as its inner
                // exception.
                throw new DatabaseManagerBaseException("Error onunable to retrieve system cylinders", ex);
            }
        }

        /// <summary>
        /// Same query and row loop as the cylinder read, but selecting jobs whose element type is
        /// DynamicKey.
        /// </summary>
        public ObservableCollection<Job> GetDynamicKeyJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> jobsList = new ObservableCollection<Job>();

            try
            {
                using (IDatabaseConnection l_Db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = l_Db.CreateCommand(StoredProcedureNames.Jobs.GetJobsBySystem)
                                                .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                                .AddParameter("@elementType", DatabaseParameterFieldType.Byte, JobElement.DynamicKey);
                    // The indexer's column layout is reused unchanged, so this procedure must
                    // return the same shape for every element type.
                    IDatabaseRows jobRows = cmd.ExecuteQuery(m_JobsFieldIndexer);

                    Int32 count = jobRows.CountRows();
                    for (Int32 i = 1; i <= count; i++)
                    {
                        Job job = this.m_JobsFieldIndexer.Read(jobRows);
                        jobsList.Add(job);

                        jobRows.NextRow();
                    }
                }

                return jobsList;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error onunable to retrieve system cylinders", ex);
            }
        }

        /// <summary>
        /// Same query and loop, filtered on the ReplacementKey element type.
        /// </summary>
        public ObservableCollection<Job> GetLOTJobsBySystem(int idSystem)
        {
            ObservableCollection<Job> jobsList = new ObservableCollection<Job>();

            try
            {
                using (IDatabaseConnection l_Db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = l_Db.CreateCommand(StoredProcedureNames.Jobs.GetJobsBySystem)
                                                .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                                .AddParameter("@elementType", DatabaseParameterFieldType.Byte, JobElement.ReplacementKey);
                    IDatabaseRows jobRows = cmd.ExecuteQuery(m_JobsFieldIndexer);

                    Int32 count = jobRows.CountRows();
                    for (Int32 i = 1; i <= count; i++)
                    {
                        Job job = this.m_JobsFieldIndexer.Read(jobRows);
                        jobsList.Add(job);

                        jobRows.NextRow();
                    }
                }

                return jobsList;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error onunable to retrieve system lots", ex);
            }
        }

        /// <summary>
        /// Inserts a new job row with every field of the Job, including its ID, which is sent as a
        /// parameter.
        /// </summary>
        public void CreateJob(Job job)
        {
            // The connection is obtained outside the try, so an exception from
            // GenerateDatabaseConnection reaches the caller unwrapped; errors after that are
            // converted by the catches below.
            using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = db.CreateCommand(StoredProcedureNames.Jobs.CreateJob)
                                                    .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, job.IDSystem)
                                                    .AddParameter("@idJob", DatabaseParameterFieldType.Integer, job.ID)
                                                    .AddParameter("@idElement", DatabaseParameterFieldType.Integer, job.IDElement)
                                                    .AddParameter("@elementType", DatabaseParameterFieldType.Byte, job.ElementType)
                                                    .AddParameter("@idCKey", DatabaseParameterFieldType.Integer, job.IDCKey)
                                                    .AddParameter("@type", DatabaseParameterFieldType.Byte, job.Type)
                                                    .AddParameter("@status", DatabaseParameterFieldType.Byte, job.Status)
                                                    .AddParameter("@reason", DatabaseParameterFieldType.Byte, job.Reason)
                                                    .AddParameter("@creationDateTime", DatabaseParameterFieldType.DateTime, job.CreationDateTime)
                                                    .AddParameter("@idAuxDevice", DatabaseParameterFieldType.Integer, job.IDAuxElement)
                                                    .AddParameter("@cylinderSide", DatabaseParameterFieldType.Byte, job.CylinderSide);

                    // The extra data parameter is added only when there is data, so for a null
                    // ExtraData the procedure receives no @extraData argument at all.
                    if(job.ExtraData != null)
                    {
                        command.AddParameter("@extraData", DatabaseParameterFieldType.ByteArray, job.ExtraData);
                    }

                    // Likewise @jobKey is omitted entirely when JobKey is null.
                    if (job.JobKey != null)
                    {
                        command.AddParameter("@jobKey", DatabaseParameterFieldType.ByteArray, job.JobKey);
                    }

                    // LinkedJobs is always bound, even when it is null.
                    command.AddParameter("@linkedJobs", DatabaseParameterFieldType.String, job.LinkedJobs);

                    // Exactly one affected row counts as success; zero rows, or more than one,
                    // raises CANT_PERSIST.
                    if (command.Execute() != 1)
                        throw new DatabaseManagerBaseException(DatabaseManagerBaseException.CANT_PERSIST, null);
                }
                catch (DatabaseManagerBaseException dbex)
                {
                    // This catch must stay ahead of the general one: it passes the CANT_PERSIST
                    // exception on as it is, instead of letting it be wrapped again as
                    // CANT_CREATE.
                    throw dbex;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException(DatabaseManagerBaseException.CANT_CREATE, e);
                }
            }
        }

        /// <summary>
        /// Updates only the key, status and linked-job data of an existing job; element, type,
        /// reason, dates and other fields are not sent and therefore cannot change through this
        /// call.
        /// </summary>
        public void UpdateJob(Job job)
        {
            using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    // The job is located by its system and job ID; IDCKey and Status are written
                    // each time.
                    IDatabaseCommand command = db.CreateCommand(StoredProcedureNames.Jobs.UpdateJob)
                                                    .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, job.IDSystem)
                                                    .AddParameter("@idJob", DatabaseParameterFieldType.Integer, job.ID)
                                                    .AddParameter("@idCKey", DatabaseParameterFieldType.Integer, job.IDCKey)
                                                    .AddParameter("@status", DatabaseParameterFieldType.Byte, job.Status);

                    // When JobKey is null no @jobKey argument is passed, so the procedure decides
                    // what happens to the stored key.
                    if (job.JobKey != null)
                    {
                        command.AddParameter("@jobKey", DatabaseParameterFieldType.ByteArray, job.JobKey);
                    }

                    command.AddParameter("@linkedJobs", DatabaseParameterFieldType.String, job.LinkedJobs);

                    // As in CreateJob, any count other than one affected row is treated as a
                    // failure.
                    if (command.Execute() != 1)
                        throw new DatabaseManagerBaseException("Unable to persist the job update", null);
                }
                catch (DatabaseManagerBaseException dbex)
                {
                    // Keeps the persistence error from being rewrapped by the general catch that
                    // follows.
                    throw dbex;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Error updating job ", e);
                }
            }
        }

        /// <summary>
        /// Removes all jobs of a system; the connection is closed in the finally block instead of
        /// by a using statement.
        /// </summary>
        public void DeleteJobsBySystem(Int32 idSystem)
        {
            // Created before the try, so a failure while opening the connection is not converted
            // into a DatabaseManagerBaseException.
            IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand commandPCKey = dbConnection.CreateCommand(StoredProcedureNames.Jobs.DeleteJobsBySystem)
                                                        .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem)
                ; // End of seq
                // The affected row count is not checked, so deleting zero jobs is not reported as
                // an error.
                Int32 affectedRows = commandPCKey.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Unable to delete job by system", ex);
            }
            finally
            {
                // The null guard is only needed if GenerateDatabaseConnection can return null;
                // Dispose runs whether or not the command succeeded.
                if (dbConnection != null)
                    dbConnection.Dispose();
            }
        }

        /// <summary>
        /// Deletes a single job identified by system, job ID and cylinder side, so two jobs with
        /// the same ID on different sides are removed separately.
        /// </summary>
        public void DeleteJob(Job job)
        {
            IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand commandPCKey = dbConnection.CreateCommand(StoredProcedureNames.Jobs.DeleteJob)
                                                        .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, job.IDSystem)
                                                        .AddParameter("@idJob", DatabaseParameterFieldType.Integer, job.ID)
                                                        .AddParameter("@cylinderSide", DatabaseParameterFieldType.Byte, job.CylinderSide)
                ; // End of seq
                // As with the system-wide delete, a missing job produces no error because the
                // count is ignored.
                Int32 affectedRows = commandPCKey.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Unable to delete job", ex);
            }
            finally
            {
                if (dbConnection != null)
                    dbConnection.Dispose();
            }
        }

        /// <summary>
        /// Deletes every job attached to one dynamic key by passing the key's ID as the element ID
        /// together with the DynamicKey element type.
        /// </summary>
        public void DeleteJobsByDynamicKey(int idSystem, int idDynamicKey)
        {
            IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand commandPCKey = dbConnection.CreateCommand(StoredProcedureNames.Jobs.DeleteJobsByElement)
                                                        .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem)
                                                        .AddParameter("@idElement", DatabaseParameterFieldType.Integer, idDynamicKey)
                                                        .AddParameter("@elementType", DatabaseParameterFieldType.Byte, JobElement.DynamicKey)
                ; // End of seq
                // Any number of deleted rows, including none, is accepted.
                Int32 affectedRows = commandPCKey.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Unable to delete job by system", ex);
            }
            finally
            {
                // The connection is released here on both the success and the failure path.
                if (dbConnection != null)
                    dbConnection.Dispose();
            }
        }
    }
}
