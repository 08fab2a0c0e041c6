/*
 * Reads, inserts, updates and deletes key line records by calling named stored procedures through
 * connections from DatabaseManager. Each public method opens its own connection, builds one
 * command with named parameters, executes it, and releases the connection before returning.
 * Reading uses the shared field indexer twice: ExecuteQuery receives it, and then it maps the
 * current row into a KeyLine. Errors are rethrown as DatabaseManagerBaseException with a Spanish
 * message, usually keeping the original error as the inner exception.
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
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class KeyLinesTransceiver : TransceiverBase, IKeyLinesTransceiver
    {
        /// <summary>
        /// One instance serves every query made by this object; it holds no per-call result,
        /// because each call to Read takes its values from the rows object passed in.
        /// </summary>
        private KeyLineFieldIndexer _keyLinesFieldIndexer = new KeyLineFieldIndexer();

        public KeyLinesTransceiver()
            : base()
        {

        }

        /// <summary>
        /// Returns all key lines of one system in row order. A system with no rows yields an empty
        /// collection rather than null.
        /// </summary>
        public ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem)
        {
            ObservableCollection<KeyLine> keyLines = new ObservableCollection<KeyLine>();
            
            try
            {
                // The using block disposes the connection when the loop finishes or throws, before
                // the outer catch runs.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.GetKeyLinesBySystem);
                    databaseCommand.AddParameter("IDSys", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows databaseRows = databaseCommand.ExecuteQuery(_keyLinesFieldIndexer);
                    int rowsCount = databaseRows.CountRows();

                    // The loop reads before it advances, so it relies on the rows starting at the
                    // first record. With three rows it reads three times and calls NextRow three
                    // times, the last moving past the end. With a count of zero nothing is read.
                    for (int rowNumber = 1; rowNumber <= rowsCount; ++rowNumber)
                    {
                        KeyLine keyline = _keyLinesFieldIndexer.Read(databaseRows);
                        keyLines.Add(keyline);

                        databaseRows.NextRow();
                    }
                }

                return keyLines;
            }
            catch (Exception exception)
            {
                // This catch sits outside the using, so a failure while opening the connection is
                // wrapped here too, not only query or mapping errors.
                throw new DatabaseManagerBaseException("Se produjo un error al solicitar los datos de las líneas de llaves del sistema", exception);
            }
        }

        /// <summary>
        /// The caller supplies ID; this method does not generate one. Exactly one affected row
        /// counts as success.
        /// </summary>
        public void CreateKeyLine(KeyLine keyLine)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.CreateKeyLine);
                    databaseCommand.AddParameter("IDSys", DatabaseParameterFieldType.Integer, keyLine.IDSystem);
                    databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, keyLine.ID);
                    // The four sized string parameters take their maximum lengths from
                    // DataModelSizes, while Notes is sent without a size.
                    databaseCommand.AddParameter("IDExternal", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.IDExternal, keyLine.IDExternal);
                    databaseCommand.AddParameter("Name", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Name, keyLine.Name);
                    databaseCommand.AddParameter("Marking", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Marking, keyLine.Marking);
                    databaseCommand.AddParameter("AltMarking", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.AltMarking, keyLine.AltMarking);
                    databaseCommand.AddParameter("MechanicalKeyQty", DatabaseParameterFieldType.Integer, keyLine.MechanicalKeyQty);
                    databaseCommand.AddParameter("KeyGroupQty", DatabaseParameterFieldType.Integer, keyLine.KeyGroupQty);
                    databaseCommand.AddParameter("Notes", DatabaseParameterFieldType.String, keyLine.Notes);
                    // CreationMode and IDExternal are sent only when creating a row; UpdateKeyLine
                    // sends neither.
                    databaseCommand.AddParameter("CreationMode", DatabaseParameterFieldType.Byte, keyLine.CreationMode);
                    databaseCommand.AddParameter("Status", DatabaseParameterFieldType.Byte, keyLine.Status);
                    databaseCommand.AddParameter("LinePosition", DatabaseParameterFieldType.Integer, keyLine.LinePosition);

                    // Both zero and several affected rows count as failure. The resulting
                    // exception has no inner exception.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("No se guardó la línea de llaves", null);
                    }
                }
                catch (DatabaseManagerBaseException exception)
                {
                    // This catch stops the general catch below from wrapping the row-count
                    // exception a second time, so its own message reaches the caller.
                    throw exception;
                }
                catch (Exception exception)
                {
                    throw new DatabaseManagerBaseException("Se produjo un error al guardar la línea de llaves", exception);
                }
            }
        }

        public void UpdateKeyLine(KeyLine keyLine)
        {
            // The connection is created outside the try, so an error while opening it reaches the
            // caller unwrapped.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    // IDSys and ID pick the row to change; the other parameters overwrite its
                    // stored values.
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.UpdateKeyLine);
                    databaseCommand.AddParameter("IDSys", DatabaseParameterFieldType.Integer, keyLine.IDSystem);
                    databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, keyLine.ID);
                    databaseCommand.AddParameter("Name", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Name, keyLine.Name);
                    databaseCommand.AddParameter("Marking", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.Marking, keyLine.Marking);
                    databaseCommand.AddParameter("AltMarking", DatabaseParameterFieldType.String, DataModelSizes.KeyLines.AltMarking, keyLine.AltMarking);
                    databaseCommand.AddParameter("Notes", DatabaseParameterFieldType.String, keyLine.Notes);
                    databaseCommand.AddParameter("MechanicalKeyQty", DatabaseParameterFieldType.Integer, keyLine.MechanicalKeyQty);
                    databaseCommand.AddParameter("KeyGroupQty", DatabaseParameterFieldType.Integer, keyLine.KeyGroupQty);
                    databaseCommand.AddParameter("Status", DatabaseParameterFieldType.Byte, keyLine.Status);
                    databaseCommand.AddParameter("LinePosition", DatabaseParameterFieldType.Integer, keyLine.LinePosition);

                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("No se actualizó la línea de llaves", null);
                    }
                }
                catch (DatabaseManagerBaseException exception)
                {
                    throw exception;
                }
                catch (Exception exception)
                {
                    throw new DatabaseManagerBaseException("Se produjo un error al actualizar la línea de llaves", exception);
                }
            }
        }

        /// <summary>
        /// Removes every key line of the given system. The affected count is stored but never
        /// checked, so a system with no key lines completes without error.
        /// </summary>
        public void DeleteKeyLinesBySystem(int idSystem)
        {
            // The connection is opened before the try and closed in the finally block, which gives
            // the same cleanup as a using block. An error while opening it is not wrapped.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.DeleteKeyLinesBySystem);
                databaseCommand.AddParameter("IDSys", DatabaseParameterFieldType.Integer, idSystem);

                int fieldsAffected = databaseCommand.Execute();
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Se produjo un error al eliminar líneas de llaves", exception);
            }
            finally
            {
                // Any error from the command is wrapped by the catch above first, and the
                // connection is still disposed afterwards.
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes the single key line that matches IDSystem and ID. A missing row is not reported,
        /// because the affected count is never checked.
        /// </summary>
        public void DeleteKeyLine(KeyLine keyLine)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.KeyLines.DeleteKeyLine);
                databaseCommand.AddParameter("IDSys", DatabaseParameterFieldType.Integer, keyLine.IDSystem);
                databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, keyLine.ID);

                int fieldsAffected = databaseCommand.Execute();
            }
            catch (Exception exception)
            {
                // Both command creation and execution errors are wrapped here, keeping the
                // original error as the inner exception.
                throw new DatabaseManagerBaseException("Se produjo un error al eliminar línea de llaves", exception);
            }
            finally
            {
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }
    }
}
