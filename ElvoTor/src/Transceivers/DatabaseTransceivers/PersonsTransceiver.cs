/*
 * Moves Person records between the application and the database through stored procedures, opening
 * one connection per call. Each method gets a connection from DatabaseManager and builds a command
 * named by StoredProcedureNames.Persons. It adds parameters keyed by FieldNames.Persons and
 * executes the command. Reads go through a shared PersonFieldIndexer, which is handed to the query
 * and then turns each current row into a Person. Writes other than the bulk delete require exactly
 * one affected row. Failures inside each method's try block reach the caller as
 * DatabaseManagerBaseException.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Sizes;

using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Exceptions.Base;

using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.FieldIndexers;

using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// The methods are independent of one another: none needs another to have run first. Each one
    /// disposes the connection it opened, whether it returns or throws.
    /// </summary>
    public class PersonsTransceiver : TransceiverBase, IPersonsTransceiver
    {
        /// <summary>
        /// A single indexer instance serves every read. The same object is passed to ExecuteQuery
        /// and then used to Read the rows it produced, so its column mapping must match the
        /// GetPersonsBySystem result set.
        /// </summary>
        private PersonFieldIndexer m_PersonFieldIndexer = new PersonFieldIndexer();

        public PersonsTransceiver()
        {
        }

        /// <summary>
        /// Returns the persons the query yields for idSystem, in the order the rows arrive. An
        /// empty result gives an empty collection rather than null.
        /// </summary>
        public ObservableCollection<Person> GetPersonsBySystem(int idSystem)
        {
            ObservableCollection<Person> personsList = new ObservableCollection<Person>();
            try
            {
                // The connection is created inside the try block, so a failure to connect is
                // wrapped like any other error here, unlike in the write methods below.
                using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Persons.GetPersonsBySystem);
                    IDatabaseCommand param = cmd.AddParameter(FieldNames.Persons.IDSystem, DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows rows = cmd.ExecuteQuery(m_PersonFieldIndexer);

                    // The row count is read up front, and each pass reads the current row before
                    // advancing, so the cursor must start on the first row. With 3 rows, Read runs
                    // on rows 1, 2 and 3, and the third NextRow moves past the end without a
                    // further read.
                    int nrRows = rows.CountRows();
                    for (int rowNumber = 1; rowNumber <= nrRows; rowNumber++)
                    {
                        Person person = m_PersonFieldIndexer.Read(rows);
                        personsList.Add(person);
                        rows.NextRow();
                    }
                }
                // The return happens after the using block, so the connection is already disposed
                // and the collection holds fully read Person objects.
                return personsList;
            }
            catch (Exception e)
            {
                // Any failure in connecting, querying or mapping a row surfaces as one exception
                // type, with the original kept as the inner exception. A partly filled list is
                // never returned.
                throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.GetPersonsBySystem, e);
            }
        }

        /// <summary>
        /// Sends every Person field, including the caller-supplied IDSystem and ID, to the create
        /// procedure. Nothing is read back into the person object.
        /// </summary>
        public void CreatePerson(Person person)
        {
            // Because the connection is created outside the try block, an exception from
            // GenerateDatabaseConnection reaches the caller unwrapped, although the using block
            // still governs disposal once a connection exists.
            using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Persons.CreatePerson);
                    IDatabaseCommand param = cmd.AddParameter(FieldNames.Persons.IDSystem, DatabaseParameterFieldType.Integer, person.IDSystem);
                    param = cmd.AddParameter(FieldNames.Persons.ID, DatabaseParameterFieldType.Integer, person.ID);

                    // String parameters take an extra size argument from DataModelSizes.Persons,
                    // one constant per field, so a column length change needs the matching
                    // constant changed too.
                    param = cmd.AddParameter(FieldNames.Persons.Title, DatabaseParameterFieldType.String, DataModelSizes.Persons.Title, person.Title);
                    param = cmd.AddParameter(FieldNames.Persons.FirstName, DatabaseParameterFieldType.String, DataModelSizes.Persons.FirstName, person.FirstName);
                    param = cmd.AddParameter(FieldNames.Persons.MiddleName, DatabaseParameterFieldType.String, DataModelSizes.Persons.MiddleName, person.MiddleName);
                    param = cmd.AddParameter(FieldNames.Persons.LastName, DatabaseParameterFieldType.String, DataModelSizes.Persons.LastName, person.LastName);
                    param = cmd.AddParameter(FieldNames.Persons.Suffix, DatabaseParameterFieldType.String, DataModelSizes.Persons.Suffix, person.Suffix);
                    // Type is sent only here. UpdatePerson adds no Type parameter, so this class
                    // sets a person's Type only at creation.
                    param = cmd.AddParameter(FieldNames.Persons.Type, DatabaseParameterFieldType.Byte, person.Type);
                    param = cmd.AddParameter(FieldNames.Persons.Number, DatabaseParameterFieldType.String, DataModelSizes.Persons.Number, person.Number);
                    param = cmd.AddParameter(FieldNames.Persons.Status, DatabaseParameterFieldType.Byte, person.Status);

                    param = cmd.AddParameter(FieldNames.Persons.Phone, DatabaseParameterFieldType.String, DataModelSizes.Persons.Phone, person.Phone);
                    param = cmd.AddParameter(FieldNames.Persons.WorkFax, DatabaseParameterFieldType.String, DataModelSizes.Persons.WorkFax, person.WorkFax);
                    param = cmd.AddParameter(FieldNames.Persons.Email, DatabaseParameterFieldType.String, DataModelSizes.Persons.Email, person.Email);
                    param = cmd.AddParameter(FieldNames.Persons.Organization, DatabaseParameterFieldType.String, DataModelSizes.Persons.Organization, person.Organization);
                    param = cmd.AddParameter(FieldNames.Persons.WorkPlace, DatabaseParameterFieldType.String, DataModelSizes.Persons.WorkPlace, person.WorkPlace);
                    param = cmd.AddParameter(FieldNames.Persons.Profession, DatabaseParameterFieldType.String, DataModelSizes.Persons.Profession, person.Profession);
                    param = cmd.AddParameter(FieldNames.Persons.Department, DatabaseParameterFieldType.String, DataModelSizes.Persons.Department, person.Department);
                    param = cmd.AddParameter(FieldNames.Persons.Office, DatabaseParameterFieldType.String, DataModelSizes.Persons.Office, person.Office);
                    // Notes is the only string parameter added without a size from DataModelSizes.
                    param = cmd.AddParameter(FieldNames.Persons.Notes, DatabaseParameterFieldType.String, person.Notes);

                    // A null nullable date is sent as DateTime.MinValue instead of null, so the
                    // procedure always receives a concrete value for CreationDateTime,
                    // EmployeeValidDateTime, VisitorInDateTime and VisitorOutDateTime. The else
                    // branch passes the nullable itself, which is known to hold a value there.
                    if (!person.CreationDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.CreationDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.CreationDateTime, DatabaseParameterFieldType.DateTime, person.CreationDateTime);

                    if (!person.EmployeeValidDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.EmployeeValidDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.EmployeeValidDateTime, DatabaseParameterFieldType.DateTime, person.EmployeeValidDateTime);

                    param = cmd.AddParameter(FieldNames.Persons.IDUser, DatabaseParameterFieldType.Integer, person.IDUser);

                    if (!person.VisitorInDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.VisitorInDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.VisitorInDateTime, DatabaseParameterFieldType.DateTime, person.VisitorInDateTime);

                    if (!person.VisitorOutDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.VisitorOutDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.VisitorOutDateTime, DatabaseParameterFieldType.DateTime, person.VisitorOutDateTime);

                    param = cmd.AddParameter(FieldNames.Persons.AddressStreet, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressStreet, person.AddressStreet);
                    param = cmd.AddParameter(FieldNames.Persons.AddressCity, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressCity, person.AddressCity);
                    param = cmd.AddParameter(FieldNames.Persons.AddressZipCode, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressZipCode, person.AddressZipCode);
                    param = cmd.AddParameter(FieldNames.Persons.AddressState, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressState, person.AddressState);
                    param = cmd.AddParameter(FieldNames.Persons.AddressCountry, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressCountry, person.AddressCountry);

                    // The photo bytes are passed with the ByteArray type and no size argument.
                    param = cmd.AddParameter(FieldNames.Persons.Photo, DatabaseParameterFieldType.ByteArray, person.Photo);

                    // Execute's integer result must equal exactly 1. A result of 0, or of 2 or
                    // more, throws the CreatePerson exception with no inner exception.
                    int result = cmd.Execute();
                    if (result != 1)
                    {
                        throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.CreatePerson, null);
                    }
                }
                catch (DatabaseManagerBaseException dbex)
                {
                    // This catch comes before the general one, so the row-count exception above
                    // passes through as is instead of being wrapped a second time by the next
                    // catch.
                    throw dbex;
                }
                catch (Exception e)
                {
                    // Every other failure, such as a parameter or execution error, is wrapped with
                    // the CreatePerson message and kept as the inner exception.
                    throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.CreatePerson, e);
                }
            }
        }

        /// <summary>
        /// Sends ID and IDSystem first, then the same fields as CreatePerson except Type. The date
        /// fields get the same DateTime.MinValue substitution, and the call fails unless exactly
        /// one row is reported.
        /// </summary>
        public void UpdatePerson(Person person)
        {
            // As in CreatePerson, the connection is created before the try, so connection errors
            // are not wrapped.
            using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Persons.UpdatePerson);
                    IDatabaseCommand param = cmd.AddParameter(FieldNames.Persons.ID, DatabaseParameterFieldType.Integer, person.ID);
                    param = cmd.AddParameter(FieldNames.Persons.IDSystem, DatabaseParameterFieldType.Integer, person.IDSystem);

                    param = cmd.AddParameter(FieldNames.Persons.Title, DatabaseParameterFieldType.String, DataModelSizes.Persons.Title, person.Title);
                    param = cmd.AddParameter(FieldNames.Persons.FirstName, DatabaseParameterFieldType.String, DataModelSizes.Persons.FirstName, person.FirstName);
                    param = cmd.AddParameter(FieldNames.Persons.MiddleName, DatabaseParameterFieldType.String, DataModelSizes.Persons.MiddleName, person.MiddleName);
                    param = cmd.AddParameter(FieldNames.Persons.LastName, DatabaseParameterFieldType.String, DataModelSizes.Persons.LastName, person.LastName);
                    param = cmd.AddParameter(FieldNames.Persons.Suffix, DatabaseParameterFieldType.String, DataModelSizes.Persons.Suffix, person.Suffix);
                    param = cmd.AddParameter(FieldNames.Persons.Number, DatabaseParameterFieldType.String, DataModelSizes.Persons.Number, person.Number);
                    param = cmd.AddParameter(FieldNames.Persons.Status, DatabaseParameterFieldType.Byte, person.Status);

                    param = cmd.AddParameter(FieldNames.Persons.Phone, DatabaseParameterFieldType.String, DataModelSizes.Persons.Phone, person.Phone);
                    param = cmd.AddParameter(FieldNames.Persons.WorkFax, DatabaseParameterFieldType.String, DataModelSizes.Persons.WorkFax, person.WorkFax);
                    param = cmd.AddParameter(FieldNames.Persons.Email, DatabaseParameterFieldType.String, DataModelSizes.Persons.Email, person.Email);
                    param = cmd.AddParameter(FieldNames.Persons.Organization, DatabaseParameterFieldType.String, DataModelSizes.Persons.Organization, person.Organization);
                    param = cmd.AddParameter(FieldNames.Persons.WorkPlace, DatabaseParameterFieldType.String, DataModelSizes.Persons.WorkPlace, person.WorkPlace);
                    param = cmd.AddParameter(FieldNames.Persons.Profession, DatabaseParameterFieldType.String, DataModelSizes.Persons.Profession, person.Profession);
                    param = cmd.AddParameter(FieldNames.Persons.Department, DatabaseParameterFieldType.String, DataModelSizes.Persons.Department, person.Department);
                    param = cmd.AddParameter(FieldNames.Persons.Office, DatabaseParameterFieldType.String, DataModelSizes.Persons.Office, person.Office);
                    param = cmd.AddParameter(FieldNames.Persons.Notes, DatabaseParameterFieldType.String, person.Notes);

                    if (!person.CreationDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.CreationDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.CreationDateTime, DatabaseParameterFieldType.DateTime, person.CreationDateTime);

                    if (!person.EmployeeValidDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.EmployeeValidDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.EmployeeValidDateTime, DatabaseParameterFieldType.DateTime, person.EmployeeValidDateTime);

                    param = cmd.AddParameter(FieldNames.Persons.IDUser, DatabaseParameterFieldType.Integer, person.IDUser);

                    if (!person.VisitorInDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.VisitorInDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.VisitorInDateTime, DatabaseParameterFieldType.DateTime, person.VisitorInDateTime);

                    if (!person.VisitorOutDateTime.HasValue)
                        param = cmd.AddParameter(FieldNames.Persons.VisitorOutDateTime, DatabaseParameterFieldType.DateTime, DateTime.MinValue);
                    else
                        param = cmd.AddParameter(FieldNames.Persons.VisitorOutDateTime, DatabaseParameterFieldType.DateTime, person.VisitorOutDateTime);

                    param = cmd.AddParameter(FieldNames.Persons.AddressStreet, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressStreet, person.AddressStreet);
                    param = cmd.AddParameter(FieldNames.Persons.AddressCity, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressCity, person.AddressCity);
                    param = cmd.AddParameter(FieldNames.Persons.AddressZipCode, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressZipCode, person.AddressZipCode);
                    param = cmd.AddParameter(FieldNames.Persons.AddressState, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressState, person.AddressState);
                    param = cmd.AddParameter(FieldNames.Persons.AddressCountry, DatabaseParameterFieldType.String, DataModelSizes.Persons.AddressCountry, person.AddressCountry);

                    param = cmd.AddParameter(FieldNames.Persons.Photo, DatabaseParameterFieldType.ByteArray, person.Photo);

                    // Any count other than 1 throws the UpdatePerson exception with no inner
                    // exception. For example, a returned 0 is rejected just as a returned 2 is.
                    int result = cmd.Execute();
                    if (result != 1)
                    {
                        throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.UpdatePerson, null);
                    }
                }
                catch (DatabaseManagerBaseException dbex)
                {
                    // Passes the row-count exception through unchanged so the general catch below
                    // does not wrap it again.
                    throw dbex;
                }
                catch (Exception e)
                {
                    // Remaining failures are wrapped with the UpdatePerson message.
                    throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.UpdatePerson, e);
                }
            }
        }

        /// <summary>
        /// Deletes one person identified by both idSystem and id. The call counts as successful
        /// only when the procedure reports exactly one affected row.
        /// </summary>
        public void DeletePersonByID(int idSystem, int id)
        {
            using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Persons.DeletePersonByID);
                    IDatabaseCommand param = cmd.AddParameter(FieldNames.Persons.IDSystem, DatabaseParameterFieldType.Integer, idSystem);
                    param = cmd.AddParameter(FieldNames.Persons.ID, DatabaseParameterFieldType.Integer, id);
                    // A count other than 1 throws the DeletePersonByID exception. That includes 0,
                    // so deleting an id that yields no affected row is reported as an error rather
                    // than ignored.
                    int result = cmd.Execute();
                    if (result != 1)
                    {
                        throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.DeletePersonByID, null);
                    }
                }
                catch (DatabaseManagerBaseException dbex)
                {
                    // Keeps the row-count exception from being wrapped again by the general catch.
                    throw dbex;
                }
                catch (Exception e)
                {
                    // Other failures carry the DeletePersonByID message with the original
                    // exception inside.
                    throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.DeletePersonByID, e);
                }
            }
        }

        /// <summary>
        /// Removes the persons of one system in a single procedure call. It uses try/finally for
        /// disposal instead of a using block. The count from Execute is stored but never compared,
        /// so any number of affected rows, including zero, is accepted.
        /// </summary>
        public void DeletePersonsBySystem(int idSystem)
        {
            // The connection is obtained before the try, so an exception here reaches the caller
            // unwrapped, and the finally block is not entered.
            IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.Persons.DeletePersonsBySystem);
                IDatabaseCommand param = cmd.AddParameter(FieldNames.Persons.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                int result = cmd.Execute();
            }
            catch (Exception e)
            {
                // There is no separate catch for DatabaseManagerBaseException here. An exception
                // of that type raised by the command is therefore wrapped inside a new one
                // carrying the DeletePersonsBySystem message.
                throw new DatabaseManagerBaseException(ExceptionMessages.Database.Transceivers.PersonsTransceiver.DeletePersonsBySystem, e);
            }
            finally
            {
                // The null check means that if GenerateDatabaseConnection returned null, the
                // CreateCommand call fails and is wrapped above, while Dispose is skipped instead
                // of throwing a second exception.
                if(conn != null)
                    conn.Dispose();
            }

        }
    }
}
