/*
 * Stores and retrieves the controller record of a system through stored procedures, and every
 * method opens and disposes its own DatabaseManager connection. GetControllerBySystem runs a
 * query, insists on exactly one result row and maps it with the ControllerFieldIndexer.
 * CreateController and UpdateController bind the same thirteen controller fields and require
 * exactly one affected row. DeleteControllersBySystem removes rows by system without checking the
 * count. In the get, create and update methods, a DatabaseManagerBaseException is rethrown as it
 * is and any other exception is wrapped with the method name; the delete wraps everything.
 */
using System;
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

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// The only instance state is the readonly field indexer, which is created once and reused by
    /// every query made through this object.
    /// </summary>
    public class ControllersTransceiver : TransceiverBase, IControllersTransceiver
    {
        //field indexer
        private readonly ControllerFieldIndexer _fieldIndexer = new ControllerFieldIndexer();

        /// <summary>
        /// constructor
        /// </summary>
        public ControllersTransceiver()
        {

        }

        /// <summary>
        /// Method to return the a controller by System
        /// </summary>
        /// <returns></returns>
        public Controller GetControllerBySystem(int idSystem)
        {
            // This default Controller never reaches the caller, because the method either replaces
            // it with the row read below or throws.
            var result = new Controller();
            try
            {
                using (var connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    var command = connection.CreateCommand(StoredProcedureNames.Controllers.GetControllersBySystem);

                    //parameters
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    //execute the command
                    var rows = command.ExecuteQuery(_fieldIndexer);

                    // Exactly one row is required. Both 0 rows and 2 or more rows throw this
                    // exception, which the DatabaseManagerBaseException catch below rethrows
                    // without wrapping. Only after this check does Read map the single row into
                    // the result.
                    if(rows.CountRows() != 1)
                        throw new DatabaseManagerBaseException("GetControllersBySystem - Found more than one Controller for the selected system");

                    //read the rows
                    result = _fieldIndexer.Read(rows);
                }
                return result;
            }
            catch (DatabaseManagerBaseException error)
            {
                throw error;
            }
            catch (Exception error)
            {
                // Anything else, such as a connection or query failure, is wrapped with the method
                // name and keeps the original as the inner exception.
                throw new DatabaseManagerBaseException("GetControllersBySystem - Unexpected Error occurred", error);
            }
        }


        /// <summary>
        /// Method to create a new Controller
        /// </summary>
        /// <param name="controller">Controller to create</param>
        public void CreateController(Controller controller)
        {
            using (var connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // The try sits inside the using, so the connection is disposed on success and on
                // every exception path, including the row-count failure.
                try
                {
                    // Name, Marking, IPAddress and Port are bound with a size taken from
                    // DataModelSizes.Controllers, while the two thumbprint strings use the
                    // overload without a size. CertificateCA is passed as a byte array, and the
                    // three dates as DateTime.
                    var command = connection.CreateCommand(StoredProcedureNames.Controllers.CreateController);

                    //parameters
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, controller.IDSystem)
                                     .AddParameter("IDController", DatabaseParameterFieldType.Integer, controller.ID)
                                     .AddParameter("Name", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Name, controller.Name)
                                     .AddParameter("Marking", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Marking, controller.Marking)
                                     .AddParameter("IPAddress", DatabaseParameterFieldType.String, DataModelSizes.Controllers.IPAddress, controller.IPAddress)
                                     .AddParameter("Port", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Port, controller.Port)
                                     .AddParameter("LastHeartbeat", DatabaseParameterFieldType.DateTime, controller.LastHeartbeat)
                                     .AddParameter("UseCustomIP", DatabaseParameterFieldType.Boolean, controller.UseCustomIP)
                                     .AddParameter("ServerCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerCertificateThumbprint)
                                     .AddParameter("ServerGenericCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerGenericCertificateThumbprint)
                                     .AddParameter("LastControllerCheck", DatabaseParameterFieldType.DateTime, controller.LastControllerCheck)
                                     .AddParameter("CertificateCA", DatabaseParameterFieldType.ByteArray, controller.CertificateCA)
                                     .AddParameter("ServerCertificateExpirationDate", DatabaseParameterFieldType.DateTime, controller.ServerCertificateExpirationDate);
                    

                    // Success means exactly one inserted row. A count of 0 or of more than one
                    // raises an exception that the first catch passes on unchanged.
                    if (command.Execute() != 1)
                        throw new DatabaseManagerBaseException("CreateController - Command was not completed successfully");

                    return;
                }
                catch (DatabaseManagerBaseException error)
                {
                    throw error;
                }
                catch (Exception error)
                {
                    // A null controller fails on its first property access and ends here, wrapped
                    // like any other unexpected exception.
                    throw new DatabaseManagerBaseException("CreateController - Unexpected Error occurred", error);
                }
            }
        }


        /// <summary>
        /// Method to update an existing Controller
        /// </summary>
        /// <param name="controller">Controller to update</param>
        public void UpdateController(Controller controller)
        {
            using (var connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // The update binds the same thirteen parameters as CreateController, with the same
                // sizes and order. The two methods differ only in the procedure they call and in
                // their error messages.
                try
                {
                    var command = connection.CreateCommand(StoredProcedureNames.Controllers.UpdateController);

                    //parameters
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, controller.IDSystem)
                                     .AddParameter("IDController", DatabaseParameterFieldType.Integer, controller.ID)
                                     .AddParameter("Name", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Name, controller.Name)
                                     .AddParameter("Marking", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Marking, controller.Marking)
                                     .AddParameter("IPAddress", DatabaseParameterFieldType.String, DataModelSizes.Controllers.IPAddress, controller.IPAddress)
                                     .AddParameter("Port", DatabaseParameterFieldType.String, DataModelSizes.Controllers.Port, controller.Port)
                                     .AddParameter("LastHeartbeat", DatabaseParameterFieldType.DateTime, controller.LastHeartbeat)
                                     .AddParameter("UseCustomIP", DatabaseParameterFieldType.Boolean, controller.UseCustomIP)
                                     .AddParameter("ServerCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerCertificateThumbprint)
                                     .AddParameter("ServerGenericCertificateThumbprint", DatabaseParameterFieldType.String, controller.ServerGenericCertificateThumbprint)
                                     .AddParameter("LastControllerCheck", DatabaseParameterFieldType.DateTime, controller.LastControllerCheck)
                                     .AddParameter("CertificateCA", DatabaseParameterFieldType.ByteArray, controller.CertificateCA)
                                     .AddParameter("ServerCertificateExpirationDate", DatabaseParameterFieldType.DateTime, controller.ServerCertificateExpirationDate);

                    // Exactly one updated row is required. A report of 0 rows fails here just as
                    // more than one does, so an update that matches nothing does not pass
                    // silently.
                    if (command.Execute() != 1)
                        throw new DatabaseManagerBaseException("UpdateController - Command was not completed successfully");

                    return;
                }
                catch (DatabaseManagerBaseException error)
                {
                    throw error;
                }
                catch (Exception error)
                {
                    // Every other exception, including the one raised by a null controller, is
                    // wrapped with the method name as its message prefix.
                    throw new DatabaseManagerBaseException("UpdateController - UnForseen Error occurred", error);
                }
            }
        }

        /// <summary>
        /// Method to delete the controllers of a System Id
        /// </summary>
        /// <param name="idSystem"></param>
        public void DeleteControllersBySystem(int idSystem)
        {
            //generate connection
            var connection = DatabaseManager.GenerateDatabaseConnection(true);

            // The connection is created before the try, so a failure to open it is not wrapped.
            // The finally disposes it on success and on failure once it exists.
            try
            {
                //create command
                var command = connection.CreateCommand(StoredProcedureNames.Controllers.DeleteControllersBySystem);

                //parameters
                command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                //execute
                var affectedRows = command.Execute();
            }
            catch (Exception error)
            {
                // Every exception in the try is wrapped, DatabaseManagerBaseException included.
                // The affected count is not compared, so deleting zero controllers is a normal
                // return.
                throw new DatabaseManagerBaseException("DeleteControllersBySystem - Error occurred", error);
            }
            finally
            {
                connection?.Dispose();
            }
        }

    }
}
