/*
 * Reads and writes hand-out records through stored procedures, addressing them by a system
 * identifier, alone or together with a hand-out identifier. Each method opens its own connection
 * from DatabaseManager and disposes it before returning. The shared field indexer is passed to
 * ExecuteQuery and then reads each current row into a HandOut, for both the per-system list and
 * the single lookup. Create, update and the single lookup require exactly one row. Failures reach
 * the caller as DatabaseManagerBaseException, but the two read methods and DeleteHandOutsBySystem
 * also wrap that type inside a further failure exception.
 */
namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    using System;
    using System.Collections.ObjectModel;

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

    /// <summary>
    /// The database transceiver for all hand-out functions.
    /// </summary>
    public class HandOutsTransceiver : TransceiverBase, IHandOutsTransceiver
    {
        /// <summary>
        /// The field indexer for hand-outs.
        /// </summary>
        private HandOutFieldIndexer fieldIndexer = new HandOutFieldIndexer();

        /// <summary>
        /// Initializes a new instance of the <see cref="HandOutsTransceiver"/> class.
        /// </summary>
        public HandOutsTransceiver()
        {
        }

        /// <summary>
        /// Gets the list of hand-outs for the system with the specified identifier.
        /// </summary>
        /// <param name="idSystem">The identifier of the system.</param>
        /// <returns>The list of hand-outs for the system with the specified identifier.</returns>
        public ObservableCollection<HandOut> GetHandOutsBySystem(int idSystem)
        {
            // When the system has no hand-outs, the loop never runs and this empty collection is
            // returned.
            ObservableCollection<HandOut> handOuts = new ObservableCollection<HandOut>();

            // The try encloses the using, so connection failures and any
            // DatabaseManagerBaseException from inside are all wrapped as a failure.
            try
            {
                using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    int readCounter;
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOuts.GetHandOutsBySystem);

                    // The system identifier is the only filter, so every hand-out the procedure
                    // returns for that system is read.
                    command = command.AddParameter(manDatabaseResources.HandOuts.idSystem, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows rows = command.ExecuteQuery(this.fieldIndexer);

                    // CountRows is evaluated on each pass. For two rows the counter takes the
                    // values 1 and 2, producing two hand-outs.
                    for (readCounter = 1; readCounter <= rows.CountRows(); readCounter++)
                    {
                        // The current row is read before NextRow advances, so the first pass reads
                        // the starting row.
                        HandOut handOut = this.fieldIndexer.Read(rows);
                        handOuts.Add(handOut);

                        rows.NextRow();
                    }
                }

                return handOuts;
            }
            catch (Exception generalException)
            {
                throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
            }
        }

        /// <summary>
        /// Gets the hand-out with the specified identifier for the system with the specified identifier.
        /// </summary>
        /// <param name="idSystem">The identifier of the system.</param>
        /// <param name="id">The identifier of the hand-out.</param>
        /// <returns>The hand-out with the specified identifier for the system with the specified identifier.</returns>
        public HandOut GetHandOutByID(int idSystem, int id)
        {
            try
            {
                // This stays null only on paths that throw, so a normal return gives what Read
                // built.
                HandOut handOut = null;

                using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOuts.GetHandOutByID);

                    command = command.AddParameter(manDatabaseResources.HandOuts.idSystem, DatabaseParameterFieldType.Integer, idSystem);
                    command = command.AddParameter(manDatabaseResources.HandOuts.id, DatabaseParameterFieldType.Integer, id);

                    IDatabaseRows rows = command.ExecuteQuery(this.fieldIndexer);

                    // Both no match and several matches throw here. Because the catch below
                    // handles every Exception, this reaches the caller as the inner exception of a
                    // failure exception.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.wrongNumberOfRows);
                    }

                    // Read is called once with no NextRow, because only the single row is needed.
                    handOut = this.fieldIndexer.Read(rows);
                }

                return handOut;
            }
            catch (Exception generalException)
            {
                throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
            }
        }

        /// <summary>
        /// Creates a hand-out.
        /// </summary>
        /// <param name="handOut">The hand-out to be created.</param>
        public void CreateHandOut(HandOut handOut)
        {
            // The using sits outside the try, so a failure opening the connection is not wrapped.
            using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOuts.CreateHandOut);

                    // The hand-out ID comes from the caller, not from the database, and is sent
                    // together with IDSystem.
                    command = command.AddParameter(manDatabaseResources.HandOuts.idSystem, DatabaseParameterFieldType.Integer, handOut.IDSystem);
                    command = command.AddParameter(manDatabaseResources.HandOuts.id, DatabaseParameterFieldType.Integer, handOut.ID);
                    // KeyType and, further down, PersonType are passed as Byte parameters.
                    command = command.AddParameter(manDatabaseResources.HandOuts.keyType, DatabaseParameterFieldType.Byte, handOut.KeyType);
                    command = command.AddParameter(manDatabaseResources.HandOuts.idKey, DatabaseParameterFieldType.Integer, handOut.IDKey);
                    command = command.AddParameter(manDatabaseResources.HandOuts.idUser, DatabaseParameterFieldType.Integer, handOut.IDUser);
                    command = command.AddParameter(manDatabaseResources.HandOuts.idPerson, DatabaseParameterFieldType.Integer, handOut.IDPerson);
                    command = command.AddParameter(manDatabaseResources.HandOuts.personType, DatabaseParameterFieldType.Byte, handOut.PersonType);
                    // Hand-out, hand-in and creation times are passed as DateTime values.
                    // HandOutText is sent with no size argument.
                    command = command.AddParameter(manDatabaseResources.HandOuts.handOutDateTime, DatabaseParameterFieldType.DateTime, handOut.HandOutDateTime);
                    command = command.AddParameter(manDatabaseResources.HandOuts.handInDateTime, DatabaseParameterFieldType.DateTime, handOut.HandInDateTime);
                    command = command.AddParameter(manDatabaseResources.HandOuts.handOutText, DatabaseParameterFieldType.String, handOut.HandOutText);
                    command = command.AddParameter(manDatabaseResources.HandOuts.creationDateTime, DatabaseParameterFieldType.DateTime, handOut.CreationDateTime);
                    command = command.AddParameter(manDatabaseResources.HandOuts.idHandIn, DatabaseParameterFieldType.Integer, handOut.IDHandIn);

                    // Execute reports the affected row count, which must be exactly 1.
                    int inserted = command.Execute();

                    if (inserted != 1)
                    {
                        throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.wrongNumberOfRows);
                    }
                }
                catch (DatabaseManagerBaseException)
                {
                    // Keeps the wrong-row-count exception from being wrapped again by the general
                    // catch.
                    throw;
                }
                catch (Exception generalException)
                {
                    throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
                }
            }
        }

        /// <summary>
        /// Updates a hand-out.
        /// </summary>
        /// <param name="handOut">The hand-out to be updated.</param>
        public void UpdateHandOut(
            HandOut handOut)
        {
            using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOuts.UpdateHandOut);

                    // IDSystem and ID select the record. Only the two dates, the text and IDHandIn
                    // follow as new values, so key, user, person, types and creation time are not
                    // passed here.
                    command = command.AddParameter(manDatabaseResources.HandOuts.idSystem, DatabaseParameterFieldType.Integer, handOut.IDSystem);
                    command = command.AddParameter(manDatabaseResources.HandOuts.id, DatabaseParameterFieldType.Integer, handOut.ID);
                    command = command.AddParameter(manDatabaseResources.HandOuts.handOutDateTime, DatabaseParameterFieldType.DateTime, handOut.HandOutDateTime);
                    command = command.AddParameter(manDatabaseResources.HandOuts.handInDateTime, DatabaseParameterFieldType.DateTime, handOut.HandInDateTime);
                    command = command.AddParameter(manDatabaseResources.HandOuts.handOutText, DatabaseParameterFieldType.String, handOut.HandOutText);
                    command = command.AddParameter(manDatabaseResources.HandOuts.idHandIn, DatabaseParameterFieldType.Integer, handOut.IDHandIn);

                    // The count of updated rows must be exactly 1, and 0 or more raise
                    // wrongNumberOfRows.
                    int inserted = command.Execute();

                    if (inserted != 1)
                    {
                        throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.wrongNumberOfRows);
                    }
                }
                catch (DatabaseManagerBaseException)
                {
                    throw;
                }
                catch (Exception generalException)
                {
                    throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
                }
            }
        }

        /// <summary>
        /// Deletes all hand-outs for the system with the specified identifier.
        /// </summary>
        /// <param name="idSystem">The identifier of the system.</param>
        public void DeleteHandOutsBySystem(int idSystem)
        {
            // The connection is opened before the try and disposed in finally. An exception from
            // GenerateDatabaseConnection is therefore not wrapped.
            IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOuts.DeleteHandOutsBySystem);

                command = command.AddParameter(manDatabaseResources.HandOuts.idSystem, DatabaseParameterFieldType.Integer, idSystem);

                // Any count is accepted, including zero for a system with no hand-outs.
                int deleted = command.Execute();
            }
            catch (Exception generalException)
            {
                throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
            }
            finally
            {
                // The finally block disposes the connection on both the success and the failure
                // path.
                if (database != null)
                {
                    database.Dispose();
                }
            }
        }
    }
}
