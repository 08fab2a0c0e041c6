/*
 * Stores and loads per-user column layouts in the database, keyed by system id, user id and a
 * collection number, with layouts turned into bytes and back by ColumnsParser. Each public method
 * opens its own connection from DatabaseManager, runs one stored procedure and reports errors as
 * DatabaseManagerBaseException. GetColumnsByUser reads a stored layout. When no row comes back or
 * the read fails, it builds a default from the lazily located IColumnsService, widens two fields
 * for the lock-chart keys section, saves that default through CreateColumns and returns it. An
 * exception anywhere else in that method returns a fresh default without storing it.
 */
#region Using directives 
using System;
using System.Linq;
using ElvoTor.Utils;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.Columns;
using DatabaseManager = ElvoTor.Managers.Database.DatabaseManager;
using Types = ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.DataModel;
using ElvoTor.Context;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
#endregion
namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class ColumnsTransceiver : TransceiverBase, IColumnsTransceiver
    {
        #region Constructor section
        public ColumnsTransceiver()
        {
        }
        #endregion
        #region Properties
        private IColumnsService _columnsServiceInstance;

        /// <summary>
        /// Resolved from the ServiceLocator on first access and cached in the backing field; only
        /// GetDefaultColumnsByCollection reads it.
        /// </summary>
        private IColumnsService _columnsService
        {
            get
            {
                if (_columnsServiceInstance == null)
                {
                    _columnsServiceInstance = ServiceLocator.Current.GetService<IColumnsService>();
                }
                return _columnsServiceInstance;
            }
        }
        #endregion


        public void CreateColumns(ColumnsDataModel pickedFields, int idSystem, int userID)
        {
            try
            {
                // The layout is serialized before any connection is opened, so a parser failure
                // reaches the generic catch below and is wrapped there.
                byte[] byteArray = ColumnsParser.DataToRaw(pickedFields);

                using (var dc = DatabaseManager.GenerateDatabaseConnection(true))
                {

                    var dbc = dc.CreateCommand(StoredProcedureNames.Columns.CreateUserColumns);

                    dbc.AddParameter("@ID_System", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    dbc.AddParameter("@ID_User", Managers.Database.Types.DatabaseParameterFieldType.Integer, userID);
                    dbc.AddParameter("@Collection", Managers.Database.Types.DatabaseParameterFieldType.Integer, (int)pickedFields.Collection);
                    dbc.AddParameter("@ColumnsData", Managers.Database.Types.DatabaseParameterFieldType.ByteArray, byteArray);

                    // Exactly one affected row counts as success. Any other count throws inside
                    // the try, so the first catch rethrows it rather than wrapping it a second
                    // time.
                    if (dbc.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Unexpected result", null);
                    };
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                
                throw ex;
            }
            catch (Exception ex)
            {               
                // Every non-database exception is wrapped, keeping the original as the inner
                // exception.
                throw new DatabaseManagerBaseException("BUG! ColumnsTransceiver.cs has caused an unexpected exception." + Environment.NewLine, ex);
            }

        }

        /// <summary>
        /// Takes already serialized bytes and a plain collection number instead of a model. It
        /// calls the same procedure with the same single-row check, so callers can store data that
        /// ColumnsParser never produced.
        /// </summary>
        public void CreateColumns(int idSystem, int userID, int idList, byte[] columnsData)
        {
            try
            {
  
                using (var dc = DatabaseManager.GenerateDatabaseConnection(true))
                {

                    var dbc = dc.CreateCommand(StoredProcedureNames.Columns.CreateUserColumns);

                    dbc.AddParameter("@ID_System", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    dbc.AddParameter("@ID_User", Managers.Database.Types.DatabaseParameterFieldType.Integer, userID);
                    dbc.AddParameter("@Collection", Managers.Database.Types.DatabaseParameterFieldType.Integer, idList);
                    dbc.AddParameter("@ColumnsData", Managers.Database.Types.DatabaseParameterFieldType.ByteArray, columnsData);

                    if (dbc.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Unexpected result", null);
                    };
                }
            }
            catch (DatabaseManagerBaseException ex)
            {

                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("BUG! ColumnsTransceiver.cs has caused an unexpected exception." + Environment.NewLine, ex);
            }

        }


        /// <summary>
        /// Removes the stored layouts of one user in one system. The affected-row count is ignored,
        /// so deleting nothing is not treated as an error.
        /// </summary>
        public void DeleteColumnsByUser(int idSystem, int userID)
        {
            try
            {
                using (var dc = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    var dbc = dc.CreateCommand(StoredProcedureNames.Columns.DeleteColumnsByUser);

                    dbc.AddParameter("@ID_System", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    dbc.AddParameter("@ID_User", Managers.Database.Types.DatabaseParameterFieldType.Integer, userID);

                    var affectedRows = dbc.Execute();

                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("BUG! ColumnsTransceiver.cs has caused an unexpected exception when Deleting all Key Personel from Database" + '\r', ex);
            }
        }

       
        public ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int userID)
        {
            // While this flag is true, the stored bytes are used. It is set to false when no row
            // is found or the query throws, and that selects the default-building branch.
            bool defaultcolumns = true;
            byte[] columnsData = new byte[0];

            try
            {
                using (var dc = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    try
                    {
                        var dbc = dc.CreateCommand(StoredProcedureNames.Columns.GetColumnsByUser);

                        dbc.AddParameter("@ID_System", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                        dbc.AddParameter("@ID_User", Managers.Database.Types.DatabaseParameterFieldType.Integer, userID);
                        dbc.AddParameter("@Collection", Managers.Database.Types.DatabaseParameterFieldType.Integer, (int)section);
                        var rows = dbc.ExecuteQuery();
                        // When a row is reported, the first column is read as the serialized
                        // layout. Otherwise columnsData stays an empty array and is never parsed.
                        if (rows.HasRows(1))
                        {
                            columnsData = rows.GetBytes(0);
                        }
                        if (!rows.HasRows(1))
                        {
                            defaultcolumns = false;
                        }
                    }
                    catch
                    {
                        // Query failures are swallowed here rather than propagated, so a broken
                        // read falls through to creating and saving a default.
                        defaultcolumns = false;
                    }

                    if (!defaultcolumns)
                    {
                        ColumnsDataModel model = GetDefaultColumnsByCollection(section);

                        // For lock-chart keys, column widths come from the longest key texts at 6
                        // units per character, with a floor of 150. For example, a longest name of
                        // 30 characters gives 180, while 20 characters gives 120 and is raised to
                        // 150. The key list is fetched three times. If it is empty, First throws,
                        // and the outer catch returns an unsaved default. Fields[1] and Fields[2]
                        // must also exist in the default model.
                        if(section == ColumnsSection.LockchartKeys)
                        {
                            //Set width for Name description
                            int ekeyNameLength = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(idSystem).OrderByDescending(x => x.Name.Length).First().Name.Length;
                            //Set width for Marking
                            int ekeyMarkingLength = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(idSystem).OrderByDescending(x => x.Marking.Length).First().Marking.Length;
                            //Set width for AltMarking
                            int ekeyAltMarkingLength = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(idSystem).OrderByDescending(x => x.AltMarking.Length).First().AltMarking.Length;

                            //Minimum wait is 150 all ohters are calulated onto their lenght Max
                            model.Fields[1].Width = ekeyNameLength * 6 > 150 ? ekeyNameLength * 6 : 150;

                            //LockChart Systems AltMarking is numeric
                            if(int.TryParse(ProgramContext.Current.System.CurrentSystem.SystemNumber, out int systemNumber))
                            {
                                // When the current system number parses as an integer, field 2 is
                                // sized from the longest AltMarking.
                                model.Fields[2].Width = ekeyAltMarkingLength * 6 > 150 ? ekeyAltMarkingLength * 6 : 150;
                            }
                            else
                            {
                                // When the system number is not numeric, field 2 is sized from the
                                // longest Marking instead.
                                model.Fields[2].Width = ekeyMarkingLength * 6 > 150 ? ekeyMarkingLength * 6 : 150;
                            }



                        }

                        // Saving the default means the next call finds a stored row. If this
                        // insert fails, for example because the affected-row count is not 1, the
                        // outer catch returns a plain default without the widths computed above.
                        CreateColumns(model, idSystem, userID);
                        return model;
                    }
                    else
                    {
                        ColumnsDataModel tempModel = new ColumnsDataModel(section);


                        // The model is created with the requested section first, then filled in
                        // place from the stored bytes.
                        ColumnsParser.RawToData(columnsData, ref tempModel);

                        return tempModel;
                    }
                }
            }
            catch (Exception)
            {
                // A last-resort fallback. It also runs when parsing stored bytes throws, and
                // nothing is written to the database on this path.
                return GetDefaultColumnsByCollection(section);
            }
        }

        /// <summary>
        /// Rewrites an existing layout through UpdateUserColumns and expects exactly one affected
        /// row. Unlike CreateColumns, the single catch here also catches its own "unexpected
        /// result" exception, so that one arrives as the inner exception of a second wrapper.
        /// </summary>
        public void UpdateColumns(ColumnsDataModel pickedFields, int idSystem, int userID)
        {
            try
            {
                byte[] byteArray = ColumnsParser.DataToRaw(pickedFields);

                using (var dc = DatabaseManager.GenerateDatabaseConnection(true))
                {

                    var dbc = dc.CreateCommand(StoredProcedureNames.Columns.UpdateUserColumns);

                    dbc.AddParameter("@ID_System", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);
                    dbc.AddParameter("@ID_User", Managers.Database.Types.DatabaseParameterFieldType.Integer, userID);
                    dbc.AddParameter("@Collection", Managers.Database.Types.DatabaseParameterFieldType.Integer, (int)pickedFields.Collection);
                    dbc.AddParameter("@ColumnsData", Managers.Database.Types.DatabaseParameterFieldType.ByteArray, byteArray);

                    if (dbc.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Unexpected result when update exchange rate", null);
                    };
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("BUG! ColumnsTransceiver.cs has caused an unexpected exception when updating Exchange rate in Database," + Environment.NewLine, ex);
            }
        }

        /// <summary>
        /// Removes the stored layouts of every user for one system. The affected-row count is
        /// ignored.
        /// </summary>
        public void DeleteColumnsBySystem(int idSystem)
        {
            try
            {
                using (var dc = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    var dbc = dc.CreateCommand(StoredProcedureNames.Columns.DeleteColumnsBySystem);

                    dbc.AddParameter("@ID_System", Managers.Database.Types.DatabaseParameterFieldType.Integer, idSystem);

                    var affectedRows = dbc.Execute();

                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("BUG! UserPreferencesTransceiver.cs has caused an unexpected exception when Update Services rate grid Database" + '\r', ex);
            }
        }


        #region Private methods
        /// <summary>
        /// Supplies both the fallback model and the starting point for newly saved defaults, so the
        /// stored layout for a new user begins as this service's default.
        /// </summary>
        private ColumnsDataModel GetDefaultColumnsByCollection(ColumnsSection section)
        {

            return _columnsService.GetDefaultColumnsByCollection(section);
        }
        #endregion
    }
}
