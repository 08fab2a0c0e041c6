/*
 * Reads, inserts and deletes CKeyTask rows through named stored procedures, opening and disposing
 * a separate database connection in every method. Each method builds a command from a procedure
 * name and binds integer identifiers. It then either runs a query, whose rows the shared field
 * indexer turns into CKeyTask objects, or runs a non-query. Failures reach the caller as
 * DatabaseManagerBaseException. The exception is when the connection is opened outside a try
 * block: an error from opening it then passes through unwrapped.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBProcedures.ProcedureArguments;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class CKeyTasksTransceiver : TransceiverBase, ICKeyTasksTransceiver
    {
        #region Private fields

        /// <summary>
        /// One indexer instance serves every query in this class. It is passed to ExecuteQuery and
        /// then used to read each row into a CKeyTask.
        /// </summary>
        private CKeyTaskFieldIndexer CKeyTaskFieldIndexer = new CKeyTaskFieldIndexer();

        #endregion

        #region Public methods

        /// <summary>
        /// Retrieve ckeytasks by system
        /// </summary>
        public ObservableCollection<CKeyTask> GetCKeyTasksBySystem(int idSystem)
        {
            ObservableCollection<CKeyTask> cKeyTasks = new ObservableCollection<CKeyTask>();

            try
            {
                // The using block disposes the connection before the collection is returned, so
                // all rows are read into objects inside it. The surrounding try also wraps errors
                // from opening the connection.
                using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CKeyTasks.GetCKeyTasksBySystem);
                    dbc.AddParameter(GetCKeyTasksBySystemArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows dr = dbc.ExecuteQuery(CKeyTaskFieldIndexer);

                    // Runs CountRows times: read the current row, then advance. For three rows the
                    // indexer reads rows one, two and three, with NextRow called after each. Zero
                    // rows skip the loop and give an empty collection.
                    for (int i = 1; i <= dr.CountRows(); i++)
                    {
                        CKeyTask cKeyTask = CKeyTaskFieldIndexer.Read(dr);
                        cKeyTasks.Add(cKeyTask);
                        dr.NextRow();
                    }
                }

                return cKeyTasks;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to retrieve CKeyTasks by system", ex);
            }
        }

        /// <summary>
        /// Same query-and-read pattern as the by-system lookup, but filtered by both system and
        /// job, and returned as a List.
        /// </summary>
        public List<CKeyTask> GetCKeyTasksByJob(int idSystem, int idJob)
        {
            List<CKeyTask> cKeyTasks = new List<CKeyTask>();

            try
            {
                using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CKeyTasks.GetCKeyTasksByJob);
                    dbc.AddParameter(GetCKeyTasksByJobArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem)
                       .AddParameter(GetCKeyTasksByJobArguments.IDJobArgument, DatabaseParameterFieldType.Integer, idJob);

                    IDatabaseRows dr = dbc.ExecuteQuery(CKeyTaskFieldIndexer);

                    for (int i = 1; i <= dr.CountRows(); i++)
                    {
                        CKeyTask cKeyTask = CKeyTaskFieldIndexer.Read(dr);
                        cKeyTasks.Add(cKeyTask);
                        dr.NextRow();
                    }
                }

                return cKeyTasks;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to retrieve ckeytasks by job", ex);
            }
        }

        /// <summary>
        /// Create ckeytask
        /// </summary>
        public void CreateCKeyTask(CKeyTask cKeyTask)
        {
            // The connection is opened outside the try, so an exception from
            // GenerateDatabaseConnection reaches the caller unwrapped. Once the connection exists,
            // the using block disposes it on every path.
            using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CKeyTasks.CreateCKeyTask);
                    // The job identifier comes from the nested ID object. A null task or a null ID
                    // fails here with a NullReferenceException, which the general catch wraps as a
                    // create failure.
                    dbc.AddParameter(CreateCKeyTaskArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, cKeyTask.IDSystem)
                       .AddParameter(CreateCKeyTaskArguments.IDJobArgument, DatabaseParameterFieldType.Integer, cKeyTask.ID.IDJob)
                       .AddParameter(CreateCKeyTaskArguments.TaskMarkArgument, DatabaseParameterFieldType.Integer, cKeyTask.TaskMark);

                    // Exactly one changed row counts as success; zero or several raise an error.
                    if (dbc.Execute() != 1)
                        throw new DatabaseManagerBaseException("Invalid number of rows changed", null);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Placed before the general catch so that the row-count error above reaches
                    // the caller as is instead of being wrapped a second time as a create failure.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Failed to create CKeyTask", ex);
                }
            }
        }

        /// <summary>
        /// Delete CKeyTask by job
        /// </summary>
        public void DeleteCKeyTasksByJob(int idSystem, int idJob)
        {
            // Opened before the try, so a failure to open is not wrapped. The finally block below
            // disposes the connection on both success and failure.
            IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CKeyTasks.DeleteCKeyTasksByJob);
                dbc.AddParameter(DeleteCKeyTasksByJobArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem)
                   .AddParameter(DeleteCKeyTasksByJobArguments.IDJobArgument, DatabaseParameterFieldType.Integer, idJob);

                // Any changed-row count, including zero when the job has no tasks, is accepted as
                // success.
                int changeCount = dbc.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to delete CKeyTask", ex);
            }
            finally
            {
                if(db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// Removes every CKeyTask of the system in one procedure call, with the same connection
        /// handling and row-count tolerance as the by-job delete.
        /// </summary>
        public void DeleteCKeyTasksBySystem(int idSystem)
        {
            IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CKeyTasks.DeleteCKeyTasksBySystem);
                dbc.AddParameter(DeleteCKeyTasksBySystemArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem);

                int changeCount = dbc.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to delete CKeyTask", ex);
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        #endregion
    }
}
