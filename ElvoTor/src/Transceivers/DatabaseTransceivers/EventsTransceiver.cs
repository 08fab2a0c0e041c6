/*
 * Reads, inserts and deletes four kinds of event records (import/creation, status change, access
 * change and file management) by calling stored procedures named in StoredProcedureNames.Events.
 * Each public method opens its own connection through DatabaseManager.GenerateDatabaseConnection,
 * builds a command from one procedure name, adds named, typed parameters, and then runs either a
 * query or a plain execute. Read methods hand a per-kind field indexer to the query and use that
 * same indexer to turn each row into an object. Create methods read back a single row whose first
 * integer becomes the new event's IDEvent. Apart from the four indexers, no state is shared
 * between calls, so callers can use the methods in any order.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Events;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// This class is the transceiver class for the event objects.
    /// </summary>
    public class EventsTransceiver : TransceiverBase,IEventsTransceiver
    {
        #region Fields

        /// <summary>
        /// Each indexer is built once with the transceiver and reused by every read of its kind.
        /// The same instance is passed to ExecuteQuery and then asked to Read each row, so the
        /// query and the mapping into objects share one field layout.
        /// </summary>
        private EventImportCreationFieldIndexer eventImportCreationFieldIndexer = new EventImportCreationFieldIndexer();
        /// <summary>
        /// Shared by GetStatusChangeEventsByElement and GetStatusChangeEventsBySystem, so both
        /// return objects built the same way.
        /// </summary>
        private EventStatusChangeFieldIndexer eventStatusChangeFieldIndexer = new EventStatusChangeFieldIndexer();
        /// <summary>
        /// Shared by GetAccessChangeEventsByElement and GetAccessChangeEventsBySystem for their
        /// query and row mapping.
        /// </summary>
        private EventAccessChangeFieldIndexer eventAccessChangeFieldIndexer = new EventAccessChangeFieldIndexer();
        /// <summary>
        /// Used only by GetFileManagementEventBySystem to describe the query fields and map each
        /// returned row.
        /// </summary>
        private EventFileManagementFieldIndexer eventFileManagementFieldIndexer = new EventFileManagementFieldIndexer();
        #endregion

        #region Constructors


        /// <summary>
        /// Holds no setup of its own. Connections are created and disposed inside each method, so
        /// an instance keeps no open connection between calls.
        /// </summary>
        public EventsTransceiver() : base()
        {
        }

        #endregion


        #region Import Creation Events

        /// <summary>
        /// Returns the import/creation events the stored procedure lists for one system, in the
        /// order the rows arrive. The collection is created before the query and returned as
        /// filled, so a system with no events yields an empty collection rather than null.
        /// </summary>
        public ObservableCollection<EventImportCreationInformation> GetImportCreationEventsBySystem(int idSystem)
        {
            ObservableCollection<EventImportCreationInformation> importCreationEventList = new ObservableCollection<EventImportCreationInformation>();
            try
            {
                // The connection is created inside the try. A failure while creating it is wrapped
                // by the catch below like any other, and the using block disposes the connection
                // before the catch runs.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.GetImportCreationEventsBySystem);
                    IDatabaseCommand paramCommand = databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                    // The indexer passed here is the one that reads the rows below. If a different
                    // indexer were used for the query than for Read, the object fields would not
                    // match the returned columns.
                    IDatabaseRows rows = databaseCommand.ExecuteQuery(eventImportCreationFieldIndexer);
                    int rowCount = rows.CountRows();
                    // The count is taken once before the loop, and each pass maps the current row
                    // and then advances. With rowCount 3, i runs 1, 2, 3, giving three Read calls,
                    // each followed by NextRow. Swapping Read and NextRow would move past a row
                    // before it is mapped.
                    for (int i = 1; i <= rowCount; i++)
                    {
                        EventImportCreationInformation importCreationEvent = this.eventImportCreationFieldIndexer.Read(rows);
                        importCreationEventList.Add(importCreationEvent);
                        rows.NextRow();
                    }
                }

                return importCreationEventList;
            }
            catch (Exception e)
            {
                // Any failure, including one from opening the connection, leaves as a
                // DatabaseManagerBaseException with the original as its inner exception, so
                // callers deal with a single exception type.
                throw new DatabaseManagerBaseException("", e);
            }
        }
        /// <summary>
        /// Deletes every import/creation event of one system. The affected-row count is stored but
        /// never compared, so a system with no such events completes without error.
        /// </summary>
        public void DeleteImportCreationEventsBySystem(int idSystem)
        {
            // The connection is created outside the try. If GenerateDatabaseConnection throws,
            // that exception leaves unwrapped and the finally block is not reached. Once the
            // connection exists, the finally block disposes it whether the delete succeeds or
            // fails.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteImportCreationEventsBySystem);
                IDatabaseCommand paramCommand = databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }

        /// <summary>
        /// Inserts one import/creation event built from eventInfo and returns that same instance
        /// with IDEvent filled in from the database. The caller's object is changed in place, not
        /// copied.
        /// </summary>
        public EventImportCreationInformation CreateImportCreationEvent(EventImportCreationInformation eventInfo)
        {
            // The using statement encloses the try. A failure while creating the connection
            // therefore escapes unwrapped, while any failure after that is handled by the catches
            // below, and the connection is disposed on every exit path.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateImportCreationEvent);
                    // The six parameters carry the system id, the element's type and id from
                    // eventInfo.ID, the event time, the key id and the element status. The ids go
                    // as Integer and the type and status as Byte.
                    IDatabaseCommand paramCommand1 = databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
                    IDatabaseCommand paramCommand2 = databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Byte, eventInfo.ID.ElementType);
                    IDatabaseCommand paramCommand3 = databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
                    IDatabaseCommand paramCommand4 = databaseCommand.AddParameter("@d_datetime", DatabaseParameterFieldType.DateTime, eventInfo.ImportCreationDateTime);
                    IDatabaseCommand paramCommand5 = databaseCommand.AddParameter("@s_id_ckey", DatabaseParameterFieldType.Integer, eventInfo.IDCKey);
                    IDatabaseCommand paramCommand6 = databaseCommand.AddParameter("@o_status", DatabaseParameterFieldType.Byte, eventInfo.ElementStatus);
                    // The query is run without an indexer because only one value is read back: the
                    // first column of the single returned row.
                    IDatabaseRows rows = databaseCommand.ExecuteQuery();


                    // Exactly one returned row is accepted. Zero rows or several rows both raise a
                    // DatabaseManagerBaseException that has no inner exception.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("Database Error",null);
                    }

                    // The value read from column 0 of that row, for example 57, is stored as
                    // eventInfo.IDEvent before the same object is returned.
                    int id = rows.GetInteger(0);
                    eventInfo.IDEvent = id;
                    return eventInfo;
                }
                catch (DatabaseManagerBaseException ce)
                {
                    // The exception raised by the row check is rethrown here so that the general
                    // catch below does not wrap it a second time. Catch clauses are tried in
                    // order, so this one must stay above catch (Exception).
                    throw ce;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Database/Software Error", e);
                }
            }
        }

        /// <summary>
        /// Deletes one import/creation event identified by system id, element type and element id
        /// taken from eventInfo. IDEvent is not sent, so the match is made on those three values
        /// only.
        /// </summary>
        public void DeleteImportCreationEvent(EventImportCreationInformation eventInfo)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteImportCreationEventByID);
                    IDatabaseCommand paramCommand1 = databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
                    IDatabaseCommand paramCommand2 = databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Integer, eventInfo.ID.ElementType);
                    IDatabaseCommand paramCommand3 = databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
                    int rows = databaseCommand.Execute();

                    // Execute returns the affected-row count, and any count other than 1 throws.
                    // Because this throw sits inside the try, the catch below wraps it as the
                    // inner exception of a new DatabaseManagerBaseException.
                    if (rows != 1)
                    {
                        throw new DatabaseManagerBaseException("Database Error",null);
                    }

                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Database/Software Error", e);
                }
            }
        }
        #endregion


        #region Status Change Events

        /// <summary>
        /// Returns the status change events of one element within a system, filtered by system id,
        /// element type and element id. An element with no events yields an empty collection.
        /// </summary>
        public ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsByElement(int idSystem,
            EventElementType elementType, int idElement)
        {
            ObservableCollection<EventStatusChangeInformation> statusChangeEventList =
                new ObservableCollection<EventStatusChangeInformation>();
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.GetStatusChangeEventsByElement);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand paramCommand2 =
                        databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Byte, elementType);
                    IDatabaseCommand paramCommand3 =
                        databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, idElement);
                    // This uses the same cursor walk as the import/creation read: the row count is
                    // taken once, then there is one Read and one NextRow for each counted row.
                    IDatabaseRows rows = databaseCommand.ExecuteQuery(eventStatusChangeFieldIndexer);
                    int rowCount = rows.CountRows();
                    for (int i = 1; i <= rowCount; i++)
                    {
                        EventStatusChangeInformation importCreationEvent = this.eventStatusChangeFieldIndexer.Read(rows);
                        statusChangeEventList.Add(importCreationEvent);
                        rows.NextRow();
                    }
                }

                return statusChangeEventList;
            }
            catch (Exception e)
            {
                // Opening the connection happens inside the try here as well, so every failure
                // reaches the caller wrapped with the original as its inner exception.
                throw new DatabaseManagerBaseException("", e);
            }
        }

        /// <summary>
        /// Removes every status change event of one system. The affected-row count is not checked,
        /// so an empty system is not an error, and a failure to create the connection escapes
        /// unwrapped because it happens before the try.
        /// </summary>
        public void DeleteStatusChangeEventsBySystem(int idSystem)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteStatusChangeEventsBySystem);
                IDatabaseCommand paramCommand =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        /// <summary>
        /// Inserts a status change event using eight parameters, adding the key holder id and the
        /// comments to the fields sent for an import/creation event. It then sets IDEvent from the
        /// single returned row and returns the same object.
        /// </summary>
        public EventStatusChangeInformation CreateStatusChangeEvent(EventStatusChangeInformation eventInfo)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateStatusChangeEvent);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
                    IDatabaseCommand paramCommand2 =
                        databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Byte, eventInfo.ID.ElementType);
                    IDatabaseCommand paramCommand3 =
                        databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
                    IDatabaseCommand paramCommand4 =
                        databaseCommand.AddParameter("@d_datetime", DatabaseParameterFieldType.DateTime, eventInfo.StatusChangeDateTime);
                    IDatabaseCommand paramCommand5 = 
                        databaseCommand.AddParameter("@s_id_ckey", DatabaseParameterFieldType.Integer, eventInfo.IDCKey);
                    IDatabaseCommand paramCommand6 =
                        databaseCommand.AddParameter("@o_status", DatabaseParameterFieldType.Byte, eventInfo.ElementStatus);
                    IDatabaseCommand paramCommand7 =
                        databaseCommand.AddParameter("@n_id_holder", DatabaseParameterFieldType.Integer, eventInfo.IDKeyHolder);
                    IDatabaseCommand paramCommand8 =
                        databaseCommand.AddParameter("@s_comments", DatabaseParameterFieldType.String, eventInfo.Comments);
                    IDatabaseRows rows = databaseCommand.ExecuteQuery();


                    // The same single-row rule applies: any other row count throws an error with
                    // no inner exception, and the specific catch below rethrows it unchanged.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("Database Error",null);
                    }

                    // Column 0 of the returned row becomes IDEvent. For example, a returned value
                    // of 812 means eventInfo.IDEvent is 812 when the method returns.
                    int id = rows.GetInteger(0);
                    eventInfo.IDEvent = id;
                    return eventInfo;
                }
                catch (DatabaseManagerBaseException ce)
                {
                    throw ce;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Database/Software Error", e);
                }
            }
        }

        /// <summary>
        /// Deletes the status change events matching system id, element type and element id. The
        /// count is discarded, so a combination with no events completes silently.
        /// </summary>
        public void DeleteStatusChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteStatusChangeEventsByElement);
                IDatabaseCommand paramCommand1 =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand paramCommand2 =
                    databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Integer, elementType);
                IDatabaseCommand paramCommand3 =
                    databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, idElement);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        /// <summary>
        /// Reads the status change events of a whole system, filtering only by system id. It uses
        /// the same indexer and row loop as the read by element.
        /// </summary>
        public ObservableCollection<EventStatusChangeInformation> GetStatusChangeEventsBySystem(int idSystem)
        {
            ObservableCollection<EventStatusChangeInformation> statusChangeEventList =
                new ObservableCollection<EventStatusChangeInformation>();
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.GetStatusChangeEventsBySystem);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows rows = databaseCommand.ExecuteQuery(eventStatusChangeFieldIndexer);
                    int rowCount = rows.CountRows();
                    for (int i = 1; i <= rowCount; i++)
                    {
                        EventStatusChangeInformation importCreationEvent = this.eventStatusChangeFieldIndexer.Read(rows);
                        statusChangeEventList.Add(importCreationEvent);
                        rows.NextRow();
                    }
                }

                return statusChangeEventList;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
        }
        /// <summary>
        /// Deletes status change events by event id alone, without a system id. The count is
        /// discarded, so an unknown id finishes without error.
        /// </summary>
        public void DeleteStatusChangeEventsByID(int idEvent)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteStatusChangeEventsByID);
                IDatabaseCommand paramCommand =
                    databaseCommand.AddParameter("@n_id_event", DatabaseParameterFieldType.Integer, idEvent);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        #endregion


        #region AccessChange Events

        /// <summary>
        /// Returns the access change events of one element, filtered by system id, element type and
        /// element id. Rows are mapped by eventAccessChangeFieldIndexer.
        /// </summary>
        public ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsByElement(int idSystem,
            EventElementType elementType, int idElement)
        {
            ObservableCollection<EventAccessChangeInformation> accessChangeEventList =
                new ObservableCollection<EventAccessChangeInformation>();
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.GetAccessChangeEventsByElement);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand paramCommand2 =
                        databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Byte, elementType);
                    IDatabaseCommand paramCommand3 =
                        databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, idElement);
                    // The access change indexer both describes the query fields and maps each row
                    // in the loop that follows. The loop runs once per counted row, with Read
                    // before NextRow.
                    IDatabaseRows rows = databaseCommand.ExecuteQuery(eventAccessChangeFieldIndexer);
                    int rowCount = rows.CountRows();
                    for (int i = 1; i <= rowCount; i++)
                    {
                        EventAccessChangeInformation importCreationEvent = this.eventAccessChangeFieldIndexer.Read(rows);
                        accessChangeEventList.Add(importCreationEvent);
                        rows.NextRow();
                    }
                }

                return accessChangeEventList;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
        }

        /// <summary>
        /// Reads the access change events of a whole system, filtering only by system id. It walks
        /// the rows the same way as the read by element.
        /// </summary>
        public ObservableCollection<EventAccessChangeInformation> GetAccessChangeEventsBySystem(int idSystem)
        {
            ObservableCollection<EventAccessChangeInformation> accessChangeEventList =
                new ObservableCollection<EventAccessChangeInformation>();
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.GetAccessChangeEventsBySystem);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows rows = databaseCommand.ExecuteQuery(eventAccessChangeFieldIndexer);
                    int rowCount = rows.CountRows();
                    for (int i = 1; i <= rowCount; i++)
                    {
                        EventAccessChangeInformation importCreationEvent = this.eventAccessChangeFieldIndexer.Read(rows);
                        accessChangeEventList.Add(importCreationEvent);
                        rows.NextRow();
                    }
                }

                return accessChangeEventList;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
        }
        /// <summary>
        /// Deletes every access change event of one system. The affected-row count is ignored.
        /// </summary>
        public void DeleteAccessChangeEventsBySystem(int idSystem)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteAccessChangeEventsBySystem);
                IDatabaseCommand paramCommand =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        /// <summary>
        /// Inserts an access change event using nine parameters, then fills IDEvent from the single
        /// returned row and returns the passed object. Besides the element that owns the event, it
        /// records a second element that was changed, together with that element's type, the
        /// changed side and the change type.
        /// </summary>
        public EventAccessChangeInformation CreateAccessChangeEvent(EventAccessChangeInformation eventInfo)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateAccessChangeEvent);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, eventInfo.IDSystem);
                    IDatabaseCommand paramCommand2 =
                        databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Byte, eventInfo.ID.ElementType);
                    // @n_id_element carries the owning element's id from eventInfo.ID, while
                    // @s_id_element below carries IDElementChanged. The two must not be swapped,
                    // because they name different elements.
                    IDatabaseCommand paramCommand3 =
                        databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, eventInfo.ID.IDElement);
                    IDatabaseCommand paramCommand4 =
                        databaseCommand.AddParameter("@d_datetime", DatabaseParameterFieldType.DateTime, eventInfo.AccessChangeDateTime);
                    IDatabaseCommand paramCommand5 = 
                        databaseCommand.AddParameter("@s_id_ckey", DatabaseParameterFieldType.Integer, eventInfo.IDCKey);
                    IDatabaseCommand paramCommand6 =
                        databaseCommand.AddParameter("@s_id_element", DatabaseParameterFieldType.Integer, eventInfo.IDElementChanged);
                    IDatabaseCommand paramCommand7 =
                        databaseCommand.AddParameter("@o_element_changed_type", DatabaseParameterFieldType.Byte, eventInfo.ElementChangedType);
                    IDatabaseCommand paramCommand8 =
                        databaseCommand.AddParameter("@o_changed_side", DatabaseParameterFieldType.Byte, eventInfo.ChangedSide);
                    IDatabaseCommand paramCommand9 =
                        databaseCommand.AddParameter("@o_change_type", DatabaseParameterFieldType.Byte, eventInfo.ChangeType);

                    // The query is run without an indexer because only the new id is read back
                    // from the returned row.
                    IDatabaseRows rows = databaseCommand.ExecuteQuery();


                    // Exactly one row is required. Any other count throws before column 0 is read,
                    // so GetInteger is never called on an empty result.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("Database Error",null);
                    }

                    int id = rows.GetInteger(0);
                    eventInfo.IDEvent = id;
                    return eventInfo;
                }
                catch (DatabaseManagerBaseException ce)
                {
                    throw ce;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Database/Software Error", e);
                }
            }
        }

        /// <summary>
        /// Deletes the access change events matching system id, element type and element id. The
        /// count is not checked.
        /// </summary>
        public void DeleteAccessChangeEventsByElement(int idSystem, EventElementType elementType, int idElement)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteAccessChangeEventsByElement);
                IDatabaseCommand paramCommand1 =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand paramCommand2 =
                    databaseCommand.AddParameter("@o_element_type", DatabaseParameterFieldType.Integer, elementType);
                IDatabaseCommand paramCommand3 =
                    databaseCommand.AddParameter("@n_id_element", DatabaseParameterFieldType.Integer, idElement);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        /// <summary>
        /// Deletes access change events by event id only. As with the other deletes, an id that
        /// matches nothing raises no error.
        /// </summary>
        public void DeleteAccessChangeEventsByID(int idEvent)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteAccessChangeEventsByID);
                IDatabaseCommand paramCommand =
                    databaseCommand.AddParameter("@n_id_event", DatabaseParameterFieldType.Integer, idEvent);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }

        /// <summary>
        /// Runs the DeleteChangesInCylindersByKeyLines procedure with a system id and a key line
        /// id. No rows are read and the affected count is discarded.
        /// </summary>
        public void DeleteChangesInCylindersByKeyLines(int idSystem, int idKeyLine)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteChangesInCylindersByKeyLines);
                IDatabaseCommand paramCommand =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand paramCommand2 =
                    databaseCommand.AddParameter("@n_id_keyline", DatabaseParameterFieldType.Integer, idKeyLine);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        #endregion


        #region FileManagement

        /// <summary>
        /// Returns the file management events of one system as a new collection, which is empty
        /// when no rows come back. Rows are mapped by eventFileManagementFieldIndexer.
        /// </summary>
        public ObservableCollection<EventFileManagement> GetFileManagementEventBySystem(int idSystem)
        {
            ObservableCollection<EventFileManagement> returnValue = new ObservableCollection<EventFileManagement>();
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.GetFileManagementEventsBySystem);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows rows = databaseCommand.ExecuteQuery(eventFileManagementFieldIndexer);
                    int rowCount = rows.CountRows();
                    // The loop runs exactly rowCount times, mapping the current row before NextRow
                    // advances. With zero rows the body never runs.
                    for (int i = 1; i <= rowCount; i++)
                    {
                        EventFileManagement fileOp = this.eventFileManagementFieldIndexer.Read(rows);
                        returnValue.Add(fileOp);
                        rows.NextRow();
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
        }
        /// <summary>
        /// Inserts a file management event using five parameters, then stores the id from the
        /// single returned row in IDEvent and returns the same object.
        /// </summary>
        public EventFileManagement CreateFileManagementEvent(
            EventFileManagement eventFileManagement)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.Events.CreateFileManagementEvent);
                    IDatabaseCommand paramCommand1 =
                        databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.String, eventFileManagement.IDSystem);
                    IDatabaseCommand paramCommand2 =
                        databaseCommand.AddParameter("s_mks", DatabaseParameterFieldType.String, eventFileManagement.MKS);
                    IDatabaseCommand paramCommand3 =
                        databaseCommand.AddParameter("s_event_type", DatabaseParameterFieldType.String, eventFileManagement.EventType);
                    IDatabaseCommand paramCommand4 =
                        databaseCommand.AddParameter("s_file_name", DatabaseParameterFieldType.String, eventFileManagement.FileName);
                    IDatabaseCommand paramCommand7 =
                        databaseCommand.AddParameter("@d_datetime", DatabaseParameterFieldType.DateTime, eventFileManagement.DateTime);

                    IDatabaseRows rows = databaseCommand.ExecuteQuery();


                    // Any row count other than one throws. The catch for
                    // DatabaseManagerBaseException passes that exception through unchanged, while
                    // other failures are wrapped.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("Database Error",null);
                    }

                    int id = rows.GetInteger(0);
                    eventFileManagement.IDEvent = id;
                    return eventFileManagement;
                }
                catch (DatabaseManagerBaseException ce)
                {
                    throw ce;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Database/Software Error", e);
                }
            }
        }

        /// <summary>
        /// Deletes the file management event matching both the system id and the event id. The
        /// affected count is discarded, so a pair that matches nothing completes without error.
        /// </summary>
        public void DeleteFileManagementEventByElement(int idSystem,int idEvent)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteFileManagementEventByElement);
                IDatabaseCommand paramCommand1 =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand paramCommand2 =
                    databaseCommand.AddParameter("@n_id_event", DatabaseParameterFieldType.Integer, idEvent);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }

        /// <summary>
        /// Deletes every file management event of one system. As in the other deletes, the
        /// connection is created before the try and disposed in the finally block.
        /// </summary>
        public void DeleteFileManagementEventsBySystem(int idSystem)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.Events.DeleteFileManagementEventsBySystem);
                IDatabaseCommand paramCommand1 =
                    databaseCommand.AddParameter("@s_id_system", DatabaseParameterFieldType.Integer, idSystem);
                int rows = databaseCommand.Execute();
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
        #endregion
    }
}
