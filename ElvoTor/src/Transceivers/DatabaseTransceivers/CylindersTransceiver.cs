/*
 * Reads, creates, updates, deletes and repositions cylinder records by calling named stored
 * procedures. Each public method opens its own connection with
 * DatabaseManager.GenerateDatabaseConnection(true), builds a command from a name in
 * StoredProcedureNames.Cylinders, binds named parameters, executes it and disposes the connection
 * before returning. Reading goes through the shared CylinderFieldIndexer, which is handed to the
 * query and then turns each current row into a Cylinder. Writing goes through the shared
 * ListSizesUtils, which turns list-size data into byte arrays. Create and both updates treat any
 * affected-row count other than one as a failure, while the delete and move methods ignore the
 * count; exceptions caught inside the try blocks come out as DatabaseManagerBaseException.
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
using ElvoTor.Utils.ListSizes;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Transceiver for cylinder rows that implements ICylindersTransceiver on top of
    /// TransceiverBase. It holds no per-call state: both fields are helpers reused by every call,
    /// and each method uses its own connection.
    /// </summary>
    public class CylindersTransceiver : TransceiverBase, ICylindersTransceiver
    {
        #region Variables

        /// <summary>
        /// Shared by every read. The same instance is passed to ExecuteQuery and then used to read
        /// each row, so the row layout it expects must match what the GetCylindersBySystem
        /// procedure returns.
        /// </summary>
        CylinderFieldIndexer cylinderFieldIndexer = new CylinderFieldIndexer();
        /// <summary>
        /// Turns a cylinder's ListSizesA and ListSizesB into byte arrays for the LISTSIZESA and
        /// LISTSIZESB parameters in CreateCylinder and UpdateCylinder.
        /// </summary>
        ListSizesUtils listSizesUtils = new ListSizesUtils();
        #endregion
        #region Construction

        /// <summary>
        /// Adds no setup of its own; the field initialisers above and the base constructor provide
        /// all of the state.
        /// </summary>
        public CylindersTransceiver()
            : base()
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// Returns every cylinder stored for idSystem, in the order the rows come back. If no rows
        /// come back, the result is an empty collection, not null. Any exception thrown inside the
        /// try block, including one raised while opening the connection, is wrapped once in a new
        /// DatabaseManagerBaseException, and the partly filled collection is discarded.
        /// </summary>
        public ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem)
        {
            ObservableCollection<Cylinder> cylinders = new ObservableCollection<Cylinder>();

            try
            {
                // The using block disposes the connection even when an exception escapes the loop,
                // before control reaches the catch handler below.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.GetCylindersBySystem);
                    // The parameter name must match the stored procedure's parameter; the same
                    // name is used for the system key in every method here.
                    IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows databaseRows = databaseCommand.ExecuteQuery(cylinderFieldIndexer);
                    // The row count is read once up front and drives the loop, so the loop does
                    // not test NextRow's result to stop.
                    int rowCount = databaseRows.CountRows();

                    // The 1-based counter only counts iterations and is never used as an index.
                    // For example, with rowCount 3 the body reads and advances three times; with
                    // rowCount 0 it never runs.
                    for (int rowIndex = 1; rowIndex <= rowCount; rowIndex++)
                    {
                        // Reads the row at the cursor. This assumes ExecuteQuery leaves the cursor
                        // on the first row.
                        Cylinder cylinder = cylinderFieldIndexer.Read(databaseRows);

                        cylinders.Add(cylinder);

                        // Advances after reading so the next iteration sees the next row. It is
                        // also called once after the last row has been read.
                        databaseRows.NextRow();
                    }
                }

                // Returning inside the using block still disposes the connection before the caller
                // receives the collection.
                return cylinders;
            }
            catch (Exception exception)
            {
                // Gives a single error message for every failure in this method, with the original
                // exception attached as the inner exception.
                throw new DatabaseManagerBaseException("Error obteniendo los cilindros de un sistema", exception);
            }
        }

        /// <summary>
        /// Inserts one cylinder row using values that all come from the given object, including ID,
        /// which is sent as input rather than produced here. The caller must therefore supply the
        /// ID and IDSystem pair. The connection is opened outside the try block, so a failure to
        /// open it is not wrapped by the handlers below.
        /// </summary>
        public void CreateCylinder(Cylinder cylinder)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    // Strings that have a size entry in DataModelSizes.Cylinders use the overload
                    // that takes a length. LONGITUD_A, LONGITUD_B, NOTAS and LOCKTYPE are bound
                    // without one.
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.CreateCylinder);
                    IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                    IDatabaseCommand idParameter = databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, cylinder.ID);
                    // ID_EXT is sent here and by UpdateCylinderExternalID, but not by
                    // UpdateCylinder, so an ordinary update leaves the stored external ID as it
                    // is.
                    IDatabaseCommand idExternalParameter = databaseCommand.AddParameter("ID_EXT", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.IDExternal, cylinder.IDExternal);
                    IDatabaseCommand nameParameter = databaseCommand.AddParameter("NOMBRE", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Name, cylinder.Name);
                    IDatabaseCommand secondNameParameter = databaseCommand.AddParameter("SEGUNDO_NOMBRE", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.SecondName, cylinder.SecondName);
                    IDatabaseCommand markingParameter = databaseCommand.AddParameter("MARCADO", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Marking, cylinder.Marking);
                    IDatabaseCommand altMarkingParameter = databaseCommand.AddParameter("MARCADO_ALT", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.AltMarking, cylinder.AltMarking);
                    // Status, Type and the other byte-typed fields are bound as
                    // DatabaseParameterFieldType.Byte, so their values have to fit that column
                    // type.
                    IDatabaseCommand statusParameter = databaseCommand.AddParameter("ESTADO", DatabaseParameterFieldType.Byte, cylinder.Status);
                    IDatabaseCommand typeParameter = databaseCommand.AddParameter("TIPO", DatabaseParameterFieldType.Byte, cylinder.Type);
                    IDatabaseCommand colorParameter = databaseCommand.AddParameter("COLOR", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Color, cylinder.Color);
                    IDatabaseCommand lengthAParameter = databaseCommand.AddParameter("LONGITUD_A", DatabaseParameterFieldType.String, cylinder.LengthA);
                    IDatabaseCommand lengthBParameter = databaseCommand.AddParameter("LONGITUD_B", DatabaseParameterFieldType.String, cylinder.LengthB);
                    IDatabaseCommand idCylinderGroupParameter = databaseCommand.AddParameter("ID_GRUPOCILINDROS", DatabaseParameterFieldType.Integer, cylinder.IDCylinderGroup);
                    IDatabaseCommand positionParameter = databaseCommand.AddParameter("POSICION", DatabaseParameterFieldType.Integer, cylinder.Position);
                    // INDICEACCESOS and MODOCREACION are sent only on creation; UpdateCylinder
                    // does not send either one.
                    IDatabaseCommand accessesIndexParameter = databaseCommand.AddParameter("INDICEACCESOS", DatabaseParameterFieldType.Integer, cylinder.AccessesIndex);
                    IDatabaseCommand notesParameter = databaseCommand.AddParameter("NOTAS", DatabaseParameterFieldType.String, cylinder.Notes);
                    IDatabaseCommand creationModeParameter = databaseCommand.AddParameter("MODOCREACION", DatabaseParameterFieldType.Byte, cylinder.CreationMode);
                    IDatabaseCommand asicVersionParameter = databaseCommand.AddParameter("VASIC", DatabaseParameterFieldType.Byte, cylinder.ASICVersion);
                    IDatabaseCommand cliqFCodeParameter = databaseCommand.AddParameter("CLIQFCODE", DatabaseParameterFieldType.Byte, cylinder.CLIQFCode);
                    IDatabaseCommand cliqGroupAParameter = databaseCommand.AddParameter("CLIQGRUPOA", DatabaseParameterFieldType.Integer, cylinder.CLIQGroupA);
                    IDatabaseCommand cliqGroupBParameter = databaseCommand.AddParameter("CLIQGRUPOB", DatabaseParameterFieldType.Integer, cylinder.CLIQGroupB);
                    IDatabaseCommand cliqUIDAParameter = databaseCommand.AddParameter("CLIQUIDA", DatabaseParameterFieldType.Integer, cylinder.CLIQUIDA);
                    IDatabaseCommand cliqUIDBParameter = databaseCommand.AddParameter("CLIQUIDB", DatabaseParameterFieldType.Integer, cylinder.CLIQUIDB);
                    IDatabaseCommand programmedModeAParameter = databaseCommand.AddParameter("MODOPROGA", DatabaseParameterFieldType.Byte, cylinder.ProgrammedModeA);
                    IDatabaseCommand programmedModeBParameter = databaseCommand.AddParameter("MODOPROGB", DatabaseParameterFieldType.Byte, cylinder.ProgrammedModeB);
                    // Each side's firmware version is split into three integer parameters (Major,
                    // Minor, Stamp), and side B follows the same pattern below.
                    IDatabaseCommand firmwareVersionAMajorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONA_MAJOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Major);
                    IDatabaseCommand firmwareVersionAMinorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONA_MINOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Minor);
                    IDatabaseCommand firmwareVersionAStampParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONA_STAMP", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Stamp);
                    IDatabaseCommand firmwareVersionBMajorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONB_MAJOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Major);
                    IDatabaseCommand firmwareVersionBMinorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONB_MINOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Minor);
                    IDatabaseCommand firmwareVersionBStampParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONB_STAMP", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Stamp);
                    IDatabaseCommand furtherStatusParameter = databaseCommand.AddParameter("JOB_ELEMENT_STATUS", DatabaseParameterFieldType.Byte, cylinder.JobElementStatus);
                    // GetBytes results are bound exactly as returned, with no fallback here.
                    // UpdateCylinder instead binds 16 zero bytes when GetBytes returns null.
                    IDatabaseCommand listSizesAParameter = databaseCommand.AddParameter("LISTSIZESA", DatabaseParameterFieldType.ByteArray, listSizesUtils.GetBytes(cylinder.ListSizesA));
                    IDatabaseCommand listSizesBParameter = databaseCommand.AddParameter("LISTSIZESB", DatabaseParameterFieldType.ByteArray, listSizesUtils.GetBytes(cylinder.ListSizesB));
                    IDatabaseCommand articleNumberParameter = databaseCommand.AddParameter("ARTICLE_NUMBER", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.ArticleNumber, cylinder.ArticleNumber);
                    IDatabaseCommand groupSidWrongParameter = databaseCommand.AddParameter("CYLINDERGROUPSIDWRONG", DatabaseParameterFieldType.Boolean, cylinder.GroupSIDWrong);
                    // If COptionsA is null, 8 zero bytes are sent. Otherwise the object's own
                    // COptions array is bound, and its length is not checked here.
                    byte[] GeneralCOptions = new byte[8];
                    if (cylinder.COptionsA != null)
                    {
                        GeneralCOptions = cylinder.COptionsA.COptions;
                    }
                    IDatabaseCommand COptionsAParameter = databaseCommand.AddParameter("COPTIONSA", DatabaseParameterFieldType.ByteArray, GeneralCOptions);
                    // Uses the same default for side B: 8 zero bytes when COptionsB is null, and
                    // otherwise its COptions array.
                    byte[] TravelCOptions = new byte[8];
                    if (cylinder.COptionsB != null)
                    {
                        TravelCOptions = cylinder.COptionsB.COptions;
                    }
                    IDatabaseCommand COptionsBParameter = databaseCommand.AddParameter("COPTIONSB", DatabaseParameterFieldType.ByteArray, TravelCOptions);

                    IDatabaseCommand IDCLIQCylinderGroupSideAParameter = databaseCommand.AddParameter("IDCLIQCYLINDERGROUPSIDEA", DatabaseParameterFieldType.Integer, cylinder.IDCLIQCylinderGroupSideA);
                    IDatabaseCommand IDCLIQCylinderGroupSideBParameter = databaseCommand.AddParameter("IDCLIQCYLINDERGROUPSIDEB", DatabaseParameterFieldType.Integer, cylinder.IDCLIQCylinderGroupSideB);

                    IDatabaseCommand cylQuantityParameter = databaseCommand.AddParameter("CYLQUANTITY", DatabaseParameterFieldType.Integer, cylinder.CylQuantity);
                    IDatabaseCommand lockTypeParameter = databaseCommand.AddParameter("LOCKTYPE", DatabaseParameterFieldType.String, cylinder.LockType);


                    // Execute returns the number of affected rows, which is the only success
                    // signal checked.
                    int affectedRows = databaseCommand.Execute();

                    // Exactly one row must be affected. Both 0 and any count above 1 raise an
                    // exception, and the null argument means no inner exception is attached.
                    if (affectedRows != 1)
                    {
                        throw new DatabaseManagerBaseException("No se ha podido crear el cilindro en la base de datos (No se han afectado fillas)", null);
                    }
                }
                catch (DatabaseManagerBaseException exception)
                {
                    // This handler must come before the general one. It passes the row-count
                    // exception, and any DatabaseManagerBaseException from the command layer,
                    // through unchanged so they are not wrapped a second time.
                    throw exception;
                }
                catch (Exception exception)
                {
                    // Wraps every other failure from binding or execution in a generic
                    // communication error, keeping the original as the inner exception.
                    throw new DatabaseManagerBaseException("Error en la comunicación con la base de datos", exception);
                }
            }
        }

        /// <summary>
        /// Rewrites an existing row, identified by ID_SISTEMA and ID, with the object's current
        /// values. The parameter set differs from CreateCylinder: it leaves out ID_EXT,
        /// INDICEACCESOS and MODOCREACION, and adds ESTADO_CAMBIO_NOTAS and LAST_AUDITTRAIL_SAVING.
        /// The parameter names are the same, but they are added in a different order. Error
        /// handling and the one-row rule match CreateCylinder.
        /// </summary>
        public void UpdateCylinder(Cylinder cylinder)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.UpdateCylinder);
                    IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                    IDatabaseCommand idParameter = databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, cylinder.ID);
                    IDatabaseCommand nameParameter = databaseCommand.AddParameter("NOMBRE", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Name, cylinder.Name);
                    IDatabaseCommand markingParameter = databaseCommand.AddParameter("MARCADO", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Marking, cylinder.Marking);
                    IDatabaseCommand altMarkingParameter = databaseCommand.AddParameter("MARCADO_ALT", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.AltMarking, cylinder.AltMarking);
                    IDatabaseCommand secondNameParameter = databaseCommand.AddParameter("SEGUNDO_NOMBRE", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.SecondName, cylinder.SecondName);
                    IDatabaseCommand statusParameter = databaseCommand.AddParameter("ESTADO", DatabaseParameterFieldType.Byte, cylinder.Status);

                    IDatabaseCommand colorParameter = databaseCommand.AddParameter("COLOR", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.Color, cylinder.Color);
                    IDatabaseCommand lengthAParameter = databaseCommand.AddParameter("LONGITUD_A", DatabaseParameterFieldType.String, cylinder.LengthA);
                    IDatabaseCommand lengthBParameter = databaseCommand.AddParameter("LONGITUD_B", DatabaseParameterFieldType.String, cylinder.LengthB);
                    IDatabaseCommand idCylinderGroupParameter = databaseCommand.AddParameter("ID_GRUPOCILINDROS", DatabaseParameterFieldType.Integer, cylinder.IDCylinderGroup);
                    IDatabaseCommand positionParameter = databaseCommand.AddParameter("POSICION", DatabaseParameterFieldType.Integer, cylinder.Position);
                    IDatabaseCommand notesParameter = databaseCommand.AddParameter("NOTAS", DatabaseParameterFieldType.String, cylinder.Notes);
                    IDatabaseCommand cliqGroupAParameter = databaseCommand.AddParameter("CLIQGRUPOA", DatabaseParameterFieldType.Integer, cylinder.CLIQGroupA);
                    IDatabaseCommand cliqGroupBParameter = databaseCommand.AddParameter("CLIQGRUPOB", DatabaseParameterFieldType.Integer, cylinder.CLIQGroupB);
                    IDatabaseCommand cliqUIDAParameter = databaseCommand.AddParameter("CLIQUIDA", DatabaseParameterFieldType.Integer, cylinder.CLIQUIDA);
                    IDatabaseCommand cliqUIDBParameter = databaseCommand.AddParameter("CLIQUIDB", DatabaseParameterFieldType.Integer, cylinder.CLIQUIDB);
                    IDatabaseCommand asicVersionParameter = databaseCommand.AddParameter("VASIC", DatabaseParameterFieldType.Byte, cylinder.ASICVersion);

                    IDatabaseCommand programmedModeAParameter = databaseCommand.AddParameter("MODOPROGA", DatabaseParameterFieldType.Byte, cylinder.ProgrammedModeA);
                    IDatabaseCommand programmedModeBParameter = databaseCommand.AddParameter("MODOPROGB", DatabaseParameterFieldType.Byte, cylinder.ProgrammedModeB);
                    IDatabaseCommand firmwareVersionAMajorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONA_MAJOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Major);
                    IDatabaseCommand firmwareVersionAMinorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONA_MINOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Minor);
                    IDatabaseCommand firmwareVersionAStampParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONA_STAMP", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionA.Stamp);
                    IDatabaseCommand firmwareVersionBMajorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONB_MAJOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Major);
                    IDatabaseCommand firmwareVersionBMinorParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONB_MINOR", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Minor);
                    IDatabaseCommand firmwareVersionBStampParameter = databaseCommand.AddParameter("FIRMWARE_VERSIONB_STAMP", DatabaseParameterFieldType.Integer, cylinder.FirmwareVersionB.Stamp);
                    IDatabaseCommand furtherStatusParameter = databaseCommand.AddParameter("JOB_ELEMENT_STATUS", DatabaseParameterFieldType.Byte, cylinder.JobElementStatus);
                    // Status-change notes are sent only on update, as an unsized string.
                    IDatabaseCommand statusChangedNotesParameter = databaseCommand.AddParameter("ESTADO_CAMBIO_NOTAS", DatabaseParameterFieldType.String, cylinder.StatusChangedNotes);

                    // DateTime.MinValue, the default for an unset DateTime, counts as "no value".
                    // For example, a cylinder whose audit date was never assigned sends null,
                    // while any real date is sent as it is.
                    if (cylinder.LastAuditTrailSavingDateTime != DateTime.MinValue)
                    {
                        IDatabaseCommand lastAuditTrailSavingDateTimeParameter = databaseCommand.AddParameter("LAST_AUDITTRAIL_SAVING", DatabaseParameterFieldType.DateTime, cylinder.LastAuditTrailSavingDateTime);
                    }
                    else
                    {
                        IDatabaseCommand lastAuditTrailSavingDateTimeParameter = databaseCommand.AddParameter("LAST_AUDITTRAIL_SAVING", DatabaseParameterFieldType.DateTime, null);
                    }

                    IDatabaseCommand articleNumberParameter = databaseCommand.AddParameter("ARTICLE_NUMBER", DatabaseParameterFieldType.String, DataModelSizes.Cylinders.ArticleNumber, cylinder.ArticleNumber);
                    IDatabaseCommand groupSidWrongParameter = databaseCommand.AddParameter("CYLINDERGROUPSIDWRONG", DatabaseParameterFieldType.Boolean, cylinder.GroupSIDWrong);
                    byte[] GeneralCOptions = new byte[8];
                    if (cylinder.COptionsA != null)
                    {
                        GeneralCOptions = cylinder.COptionsA.COptions;
                    }
                    IDatabaseCommand COptionsAParameter = databaseCommand.AddParameter("COPTIONSA", DatabaseParameterFieldType.ByteArray, GeneralCOptions);
                    byte[] TravelCOptions = new byte[8];
                    if (cylinder.COptionsB != null)
                    {
                        TravelCOptions = cylinder.COptionsB.COptions;
                    }
                    IDatabaseCommand COptionsBParameter = databaseCommand.AddParameter("COPTIONSB", DatabaseParameterFieldType.ByteArray, TravelCOptions);

                    // If GetBytes returns null, 16 zero bytes are sent instead. GetBytes is called
                    // twice for each side, once for the test and once for the value.
                    byte[] ListSizesA = new byte[16];
                    if (listSizesUtils.GetBytes(cylinder.ListSizesA) != null)
                    {
                        ListSizesA = listSizesUtils.GetBytes(cylinder.ListSizesA);
                    }
                    IDatabaseCommand listSizesAParameter = databaseCommand.AddParameter("LISTSIZESA", DatabaseParameterFieldType.ByteArray, ListSizesA);
                    // Uses the same 16-byte zero fallback for side B.
                    byte[] ListSizesB = new byte[16];
                    if (listSizesUtils.GetBytes(cylinder.ListSizesB) != null)
                    {
                        ListSizesB = listSizesUtils.GetBytes(cylinder.ListSizesB);
                    }
                    IDatabaseCommand listSizesBParameter = databaseCommand.AddParameter("LISTSIZESB", DatabaseParameterFieldType.ByteArray, ListSizesB);

                    // TIPO and CLIQFCODE are bound after the list sizes here, whereas
                    // CreateCylinder binds them near the start.
                    IDatabaseCommand typeParameter = databaseCommand.AddParameter("TIPO", DatabaseParameterFieldType.Byte, cylinder.Type);
                    IDatabaseCommand cliqFCodeParameter = databaseCommand.AddParameter("CLIQFCODE", DatabaseParameterFieldType.Byte, cylinder.CLIQFCode);

                    IDatabaseCommand IDCLIQCylinderGroupSideAParameter = databaseCommand.AddParameter("IDCLIQCYLINDERGROUPSIDEA", DatabaseParameterFieldType.Integer, cylinder.IDCLIQCylinderGroupSideA);
                    IDatabaseCommand IDCLIQCylinderGroupSideBParameter = databaseCommand.AddParameter("IDCLIQCYLINDERGROUPSIDEB", DatabaseParameterFieldType.Integer, cylinder.IDCLIQCylinderGroupSideB);

                    IDatabaseCommand cylQuantityParameter = databaseCommand.AddParameter("CYLQUANTITY", DatabaseParameterFieldType.Integer, cylinder.CylQuantity);
                    IDatabaseCommand lockTypeParameter = databaseCommand.AddParameter("LOCKTYPE", DatabaseParameterFieldType.String, cylinder.LockType);


                    // The affected-row count is checked below exactly as in CreateCylinder.
                    int affectedRows = databaseCommand.Execute();

                    // If no row matches ID_SISTEMA and ID, the count is 0 and the update is
                    // reported as a failure.
                    if (affectedRows != 1)
                    {
                        throw new DatabaseManagerBaseException("No se ha podido actualizar el cilindro en la base de datos (No se han afectado fillas)", null);
                    }
                }
                catch (DatabaseManagerBaseException exception)
                {
                    // Passes the row-count exception through unchanged, so the general handler
                    // below does not wrap it again.
                    throw exception;
                }
                catch (Exception exception)
                {
                    throw new DatabaseManagerBaseException("Error en la comunicación con la base de datos", exception);
                }
            }
        }

        /// <summary>
        /// Changes only the external ID of the row keyed by IDSystem and ID. Any count other than
        /// one affected row raises an exception, as in the other write methods.
        /// </summary>
        public void UpdateCylinderExternalID(Cylinder cylinder)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.UpdateCylinderExternalID);
                    IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                    IDatabaseCommand idParameter = databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, cylinder.ID);
                    // Unlike CreateCylinder, ID_EXT is bound here without the DataModelSizes
                    // length argument.
                    IDatabaseCommand idExternalParameter = databaseCommand.AddParameter("ID_EXT", DatabaseParameterFieldType.String, cylinder.IDExternal);

                    int affectedRows = databaseCommand.Execute();

                    if (affectedRows != 1)
                    {
                        throw new DatabaseManagerBaseException("No se ha podido actualizar el cilindro en la base de datos (No se han afectado fillas)", null);
                    }
                }
                catch (DatabaseManagerBaseException exception)
                {
                    throw exception;
                }
                catch (Exception exception)
                {
                    throw new DatabaseManagerBaseException("Error en la comunicación con la base de datos", exception);
                }
            }
        }

        /// <summary>
        /// Deletes every cylinder for idSystem. It uses an explicit try/finally instead of using,
        /// and the connection is opened before the try, so a failure to open it escapes unwrapped.
        /// The affected count is ignored, so a system with no cylinders deletes nothing and raises
        /// no error.
        /// </summary>
        public void DeleteCylindersBySystem(int idSystem)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.DeleteCylindersBySystem);
                IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, idSystem);

                // The affected-row count is stored but never checked.
                int nAffectedRows = databaseCommand.Execute();
            }
            catch (Exception exception)
            {
                // Every exception from creating the command, binding or executing is wrapped here.
                // There is no separate pass-through handler as in the write methods.
                throw new DatabaseManagerBaseException("Error eliminando los cilindros de un sistema", exception);
            }
            finally
            {
                // If the connection was opened, it is disposed here whether or not the delete
                // succeeded.
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the single row keyed by the cylinder's IDSystem and ID. Because the affected
        /// count is ignored, deleting a row that does not exist is not reported.
        /// </summary>
        public void DeleteCylinder(Cylinder cylinder)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.DeleteCylinder);
                IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, cylinder.IDSystem);
                IDatabaseCommand idParameter = databaseCommand.AddParameter("ID", DatabaseParameterFieldType.Integer, cylinder.ID);

                int nAffectedRows = databaseCommand.Execute();
            }
            catch (Exception exception)
            {
                // Wraps any failure, with the original exception as the inner exception.
                throw new DatabaseManagerBaseException("Error eliminando el cilindro de una system", exception);
            }
            finally
            {
                // Disposes the connection in the finally block whether or not the delete
                // succeeded.
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Passes the system, the starting position and the offset to the MoveCylinders procedure,
        /// which does all the position shifting. How rows are picked and shifted depends on that
        /// procedure alone, and the affected count is ignored.
        /// </summary>
        public void MoveCylinderPositions(int idSystem, int fromPosition, int offset)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.MoveCylinders);
                IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, idSystem);
                // The starting position is passed to the procedure unchanged; no range check is
                // done here.
                IDatabaseCommand fromPositionParameter = databaseCommand.AddParameter("POSICIONINICIAL", DatabaseParameterFieldType.Integer, fromPosition);
                // The offset is passed as a plain integer, and its sign is not checked here.
                IDatabaseCommand offsetParameter = databaseCommand.AddParameter("OFFSET", DatabaseParameterFieldType.Integer, offset);

                int nAffectedRows = databaseCommand.Execute();
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Error moviendo las posiciones de los cilindros de una system", exception);
            }
            finally
            {
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Takes the same three parameters as MoveCylinderPositions but calls the
        /// MoveCylindersInversed procedure. Connection handling, error wrapping and the ignored
        /// affected count are the same.
        /// </summary>
        public void MoveCylinderPositionsInversed(int idSystem, int fromPosition, int offset)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Cylinders.MoveCylindersInversed);
                IDatabaseCommand idSystemParameter = databaseCommand.AddParameter("ID_SISTEMA", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand fromPositionParameter = databaseCommand.AddParameter("POSICIONINICIAL", DatabaseParameterFieldType.Integer, fromPosition);
                IDatabaseCommand offsetParameter = databaseCommand.AddParameter("OFFSET", DatabaseParameterFieldType.Integer, offset);

                int nAffectedRows = databaseCommand.Execute();
            }
            catch (Exception exception)
            {
                // Uses the same message as MoveCylinderPositions, so the inner exception is the
                // only way to tell the two failures apart.
                throw new DatabaseManagerBaseException("Error moviendo las posiciones de los cilindros de una system", exception);
            }
            finally
            {
                if (databaseConnection != null)
                {
                    databaseConnection.Dispose();
                }
            }
        }


        #endregion
    }
}
