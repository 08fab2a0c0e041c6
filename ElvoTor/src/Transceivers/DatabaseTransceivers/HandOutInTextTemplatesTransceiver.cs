/*
 * Reads and writes hand-out in-text template records through stored procedures. Each method opens
 * its own connection from DatabaseManager and disposes it before returning. The list read passes
 * the shared field indexer to ExecuteQuery and then uses it to turn each current row into a
 * HandOutInTextTemplate. Create, extended create, update and single delete need exactly one row
 * back or one affected row, and anything else raises a wrongNumberOfRows exception. Other failures
 * are wrapped in a DatabaseManagerBaseException that carries the procedures failure message and
 * the original exception.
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
    /// The database transceiver for all functions concerning hand-out in-text templates.
    /// </summary>
    public class HandOutInTextTemplatesTransceiver : TransceiverBase, IHandOutInTextTemplatesTransceiver
    {
        /// <summary>
        /// The field indexer for the field set of hand-out in-text templates.
        /// </summary>
        private HandOutInTextTemplateFieldIndexer fieldIndexer = new HandOutInTextTemplateFieldIndexer();

        /// <summary>
        /// Initializes a new instance of the <see cref="HandOutInTextTemplatesTransceiver"/> class.
        /// </summary>
        public HandOutInTextTemplatesTransceiver()
        {
        }

        /// <summary>
        /// Gets the list of hand-out in-text templates.
        /// </summary>
        /// <returns>The list of hand-out in-text templates.</returns>
        public ObservableCollection<HandOutInTextTemplate> GetHandOutInTextTemplates()
        {
            // With zero rows the loop never runs, and this empty collection is returned instead of
            // null.
            ObservableCollection<HandOutInTextTemplate> handOutInTextTemplates = new ObservableCollection<HandOutInTextTemplate>();

            // The try encloses the using block, so a failure while opening the connection is
            // wrapped too. With no separate rethrow, any DatabaseManagerBaseException raised
            // inside is wrapped again as a failure.
            try
            {
                using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    int readCounter;
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.GetHandOutInTextTemplates);

                    // Passing the indexer tells the rows object the template field set before the
                    // first Read.
                    IDatabaseRows rows = command.ExecuteQuery(this.fieldIndexer);

                    // CountRows is evaluated on every pass and the counter only counts iterations.
                    // For three rows the body runs with readCounter 1, 2 and 3, adding three
                    // templates and advancing three times.
                    for (readCounter = 1; readCounter <= rows.CountRows(); readCounter++)
                    {
                        // Read takes the current row before NextRow moves on, so the first pass
                        // reads the row the cursor starts on.
                        HandOutInTextTemplate handOutInTextTemplate = this.fieldIndexer.Read(rows);
                        handOutInTextTemplates.Add(handOutInTextTemplate);

                        rows.NextRow();
                    }
                }

                // The using block has ended by this point, so the connection is already disposed
                // when the caller gets the list.
                return handOutInTextTemplates;
            }
            catch (Exception generalException)
            {
                throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
            }
        }

        /// <summary>
        /// Creates a hand-out in-text template.
        /// </summary>
        /// <param name="handOutInTextTemplate">The hand-out in-text template.</param>
        /// <returns>The newly created hand-out in-text template with ID.</returns>
        public HandOutInTextTemplate CreateHandOutInTextTemplate(HandOutInTextTemplate handOutInTextTemplate)
        {
            // Here the using sits outside the try, so an exception from GenerateDatabaseConnection
            // itself reaches the caller unwrapped.
            using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.CreateHandOutInTextTemplate);

                    // Each AddParameter result replaces command, so later parameters go on the
                    // returned command. Name is sent with the size limit from DataModelSizes,
                    // while the template text has no size argument.
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.name, DatabaseParameterFieldType.String, DataModelSizes.HandOutInTextTemplates.Name, handOutInTextTemplate.Name);
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.templateText, DatabaseParameterFieldType.String, handOutInTextTemplate.TemplateText);
                    // TemplateType is passed as a Byte parameter.
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.templateType, DatabaseParameterFieldType.Byte, handOutInTextTemplate.TemplateType);

                    // This query runs without the indexer because only the generated identifier is
                    // read back, not a full template.
                    IDatabaseRows rows = command.ExecuteQuery();

                    // Exactly one result row is required, and zero or several rows raise
                    // wrongNumberOfRows.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.wrongNumberOfRows);
                    }

                    // Column 0 of the single row holds the new identifier. It is written into the
                    // caller's object, which is also the return value, so the caller's instance
                    // gains its ID.
                    int id = rows.GetInteger(0);
                    handOutInTextTemplate.ID = id;
                }
                catch (DatabaseManagerBaseException)
                {
                    // Rethrown as is, so the wrong-row-count exception above is not wrapped by the
                    // general catch below.
                    throw;
                }
                catch (Exception generalException)
                {
                    throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
                }

                // Reached only when no exception occurred. Returning from inside the using still
                // disposes the connection.
                return handOutInTextTemplate;
            }
        }

        /// <summary>
        /// Creates a hand-out in-text template.
        /// </summary>
        /// <param name="handOutInTextTemplate">The hand-out in-text template to be created.</param>
        public void CreateHandOutInTextTemplateExtended(HandOutInTextTemplate handOutInTextTemplate)
        {
            using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.CreateHandOutInTextTemplateExtended);

                    // Unlike CreateHandOutInTextTemplate, the identifier is supplied by the caller
                    // and nothing is read back, so the passed object is left unchanged.
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.id, DatabaseParameterFieldType.Integer, handOutInTextTemplate.ID);
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.name, DatabaseParameterFieldType.String, DataModelSizes.HandOutInTextTemplates.Name, handOutInTextTemplate.Name);
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.templateText, DatabaseParameterFieldType.String, handOutInTextTemplate.TemplateText);
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.templateType, DatabaseParameterFieldType.Byte, handOutInTextTemplate.TemplateType);

                    // Execute returns a count that must be exactly 1.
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
        /// Updates a hand-out in-text template.
        /// </summary>
        /// <param name="handOutInTextTemplate">The hand-out in-text template to be updated.</param>
        public void UpdateHandOutInTextTemplate(
            HandOutInTextTemplate handOutInTextTemplate)
        {
            using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.UpdateHandOutInTextTemplate);

                    // Only ID, name and text are sent; TemplateType is not a parameter of this
                    // procedure call.
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.id, DatabaseParameterFieldType.Integer, handOutInTextTemplate.ID);
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.name, DatabaseParameterFieldType.String, DataModelSizes.HandOutInTextTemplates.Name, handOutInTextTemplate.Name);
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.templateText, DatabaseParameterFieldType.String, handOutInTextTemplate.TemplateText);

                    int inserted = command.Execute();

                    // A count of 0 or more than 1 raises wrongNumberOfRows.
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
        /// Deletes the hand-out in-text template with the specified identifier.
        /// </summary>
        /// <param name="id">The identifier of the hand-out in-text template to be deleted.</param>
        public void DeleteHandOutInTextTemplate(int id)
        {
            using (IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.DeleteHandOutInTextTemplate);

                    // The identifier is the only parameter, so the procedure selects the record by
                    // it alone.
                    command = command.AddParameter(manDatabaseResources.HandOutInTextTemplates.id, DatabaseParameterFieldType.Integer, id);

                    int deleted = command.Execute();

                    // Zero deleted rows is treated as an error here, unlike in
                    // DeleteHandOutInTextTemplates below.
                    if (deleted != 1)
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
        /// Deletes all Hand-Out in-text templates.
        /// </summary>
        public void DeleteHandOutInTextTemplates()
        {
            // The connection is opened before the try and disposed in finally instead of a using
            // block. A failure while opening it is therefore not wrapped.
            IDatabaseConnection database = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = database.CreateCommand(StoredProcedureNames.HandOutInTextTemplates.DeleteHandOutInTextTemplates);

                // The count is not checked, so zero affected rows is not an error here.
                int deleted = command.Execute();
            }
            catch (DatabaseManagerBaseException)
            {
                // Lets an already typed database exception through without a second wrapper.
                throw;
            }
            catch (Exception generalException)
            {
                throw new DatabaseManagerBaseException(manDatabaseResources.Procedures.failure, generalException);
            }
            finally
            {
                // The finally block disposes the connection whether Execute succeeds or throws.
                if (database != null)
                {
                    database.Dispose();
                }
            }
        }
    }
}
