/*
 * Reads and writes cylinder group records of a system through named stored procedures. Each public
 * method opens its own connection from DatabaseManager and disposes it before returning. Rows are
 * turned into CylinderGroup objects by the shared m_fieldIndexer, which ExecuteQuery and Read both
 * receive. Create and update require exactly one affected row, while both deletes and the position
 * shift accept any result count. Errors reach callers as DatabaseManagerBaseException with a
 * resource message, with the underlying exception kept as the inner one where there is one.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Keeps no data besides m_fieldIndexer; each call is independent and synchronous.
    /// </summary>
    public class CylinderGroupsTransceiver : TransceiverBase, ICylinderGroupsTransceiver
    {
        #region constructors

        public CylinderGroupsTransceiver()
            : base()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns all groups whose rows the by-system procedure yields for idSystem, in read
        /// order; no rows gives an empty collection, not null.
        /// </summary>
        public ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem)
        {
            ObservableCollection<CylinderGroup> result = new ObservableCollection<CylinderGroup>();

            // The try also covers opening the connection, so any failure there is reported with
            // the by-system read message.
            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem);
                    command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows rows = command.ExecuteQuery(this.m_fieldIndexer);
                    int count = rows.CountRows();
                    // The loop runs CountRows times and reads before advancing. For 2 rows that is
                    // read, advance, read, advance, so the second NextRow steps past the last row
                    // without another Read.
                    for (int curRow = 1; curRow <= count; curRow++)
                    {
                        CylinderGroup cylinderGroup = this.m_fieldIndexer.Read(rows);
                        result.Add(cylinderGroup);

                        bool hasNext = rows.NextRow();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorGettingCylinderGroupsBySystem, ex);
            }
        }

        /// <summary>
        /// The caller supplies ID as well as IDSystem and nothing is read back, so the object is
        /// not changed. Execute must return 1, and any other count is reported as a creation error.
        /// </summary>
        public void CreateCylinderGroup(CylinderGroup cylinderGroup)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.CreateCylinderGroup);
                    command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, cylinderGroup.IDSystem);
                    command.AddParameter(ElvoTor.Properties.Resources.ID, DatabaseParameterFieldType.Integer, cylinderGroup.ID);
                    // IDExternal and Name are bound with lengths from
                    // DataModelSizes.CylinderGroups, while Notes below is bound without a length.
                    command.AddParameter(ElvoTor.Properties.Resources.IDExternal, DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.IDExternal, cylinderGroup.IDExternal);
                    command.AddParameter(ElvoTor.Properties.Resources.Name, DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.Name, cylinderGroup.Name);
                    command.AddParameter(ElvoTor.Properties.Resources.CylinderQty, DatabaseParameterFieldType.Integer, cylinderGroup.CylinderQty);
                    command.AddParameter(ElvoTor.Properties.Resources.Position, DatabaseParameterFieldType.Integer, cylinderGroup.Position);
                    command.AddParameter(ElvoTor.Properties.Resources.Notes, DatabaseParameterFieldType.String, cylinderGroup.Notes);
                    // AccessesIndex and IDExternal are sent only here; UpdateCylinderGroup does
                    // not pass them, so those values can only be written at creation.
                    command.AddParameter(ElvoTor.Properties.Resources.AccessesIndex, DatabaseParameterFieldType.Integer, cylinderGroup.AccessesIndex);

                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorCreatingCylinderGroup, null);
                    }

                    return;
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Passes the row-count error above through unchanged, so the general handler
                    // does not wrap it again.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorCreatingCylinderGroup, ex);
                }
            }
        }

        /// <summary>
        /// Writes Name, Notes, CylinderQty and Position to the row keyed by IDSystem and ID. A
        /// result count other than 1 becomes an update error.
        /// </summary>
        public void UpdateCylinderGroup(CylinderGroup cylinderGroup)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.UpdateCylinderGroup);
                    command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, cylinderGroup.IDSystem);
                    command.AddParameter(ElvoTor.Properties.Resources.ID, DatabaseParameterFieldType.Integer, cylinderGroup.ID);
                    command.AddParameter(ElvoTor.Properties.Resources.Name, DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.Name, cylinderGroup.Name);
                    command.AddParameter(ElvoTor.Properties.Resources.Notes, DatabaseParameterFieldType.String, cylinderGroup.Notes);
                    command.AddParameter(ElvoTor.Properties.Resources.CylinderQty, DatabaseParameterFieldType.Integer, cylinderGroup.CylinderQty);
                    command.AddParameter(ElvoTor.Properties.Resources.Position, DatabaseParameterFieldType.Integer, cylinderGroup.Position);

                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorUpdatingCylinderGroup, null);
                    }

                    return;
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Lets the count failure above propagate as is instead of being wrapped by the
                    // next handler.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorUpdatingCylinderGroup, ex);
                }
            }
        }

        /// <summary>
        /// Removes a system's groups by its id alone, without checking the result count, so a
        /// system with no groups is not an error. A DatabaseManagerBaseException from Execute is
        /// wrapped again by the single handler.
        /// </summary>
        public void DeleteCylinderGroupsBySystem(int idSystem)
        {
            // This is opened before the try, so a failure here escapes unwrapped; the finally
            // disposes the connection on every path once the try has begun.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.DeleteCylinderGroupsBySystem);
                command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                int operationResult = command.Execute();

                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorDeletingCylinderGroupsBySystem, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes by IDSystem and ID and accepts any result count, so deleting a group that is
        /// already gone completes without error.
        /// </summary>
        public void DeleteCylinderGroup(CylinderGroup cylinderGroup)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.DeleteCylinderGroup);
                command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, cylinderGroup.IDSystem);
                command.AddParameter(ElvoTor.Properties.Resources.ID, DatabaseParameterFieldType.Integer, cylinderGroup.ID);

                int operationResult = command.Execute();

                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorDeletingCylinderGroup, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        /// <summary>
        /// Hands idSystem, fromPosition and offset to a single procedure call with no range checks
        /// here. Zero or negative offsets and positions past the last group reach the procedure
        /// unchanged.
        /// </summary>
        public void MoveCylinderGroupPositions(int idSystem, int fromPosition, int offset)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CylinderGroups.MoveCylinderGroups);
                command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, idSystem);
                command.AddParameter(ElvoTor.Properties.Resources.FromPosition, DatabaseParameterFieldType.Integer, fromPosition);
                command.AddParameter(ElvoTor.Properties.Resources.Offset, DatabaseParameterFieldType.Integer, offset);

                // The count is not compared, so a shift that touches no groups still counts as
                // success.
                int operationResult = command.Execute();

                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorMovingCylinderGroupPositions, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        #endregion
        #region private member fields
        /// <summary>
        /// This is created once per instance and reused by GetCylinderGroupsBySystem on every call,
        /// both for ExecuteQuery and for Read.
        /// </summary>
        private CylinderGroupFieldIndexer m_fieldIndexer = new CylinderGroupFieldIndexer();
        #endregion
    }
}
