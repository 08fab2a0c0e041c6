#region Using

using System;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

#endregion // Using

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
	/// <summary>
	/// Handles the transceiving of hand-in data to and from server
	/// </summary>
	public class HandInsTransceiver : TransceiverBase, IHandInsTransceiver
	{
        #region Members

        /// <summary>
        /// Member that is used to get fields indexes from a database's ROW for hand-in data
        /// </summary>
        HandInFieldIndexer _myHandInsFieldIndexer = new HandInFieldIndexer();

        #endregion // Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public HandInsTransceiver ()
		: base()
		{
		}

		#endregion // Constructor

        #region IHandInsTransceiver Implementation

        /// <summary>
        /// Returns every hand-in for the system, in the order the stored procedure gives them. On
        /// no rows it returns an empty collection. Unlike the notifications read, duplicates are
        /// kept here.
        /// </summary>
        public ObservableCollection<HandIn> GetHandInsBySystem(int idSystem)
        {
            ObservableCollection<HandIn> returnCollection = new ObservableCollection<HandIn>();

            try
            {
                using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    /* Get all the HandIn rows from DB */
                    IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.HandIns.GetHandInsBySystem);
                    l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows l_Rows = l_Command.ExecuteQuery(_myHandInsFieldIndexer);

                    /* Build the result observable collection off the rows */
                    int l_iNumRows = l_Rows.CountRows();
                    // The count is taken once, and the loop reads then advances once per row. The
                    // NextRow call must stay after the Read.
                    for (int l_iRecordIndex = 1; l_iRecordIndex <= l_iNumRows; ++l_iRecordIndex)
                    {
                        HandIn l_HandIn = _myHandInsFieldIndexer.Read(l_Rows);
                        returnCollection.Add(l_HandIn);

                        l_Rows.NextRow();
                    }
                }

                // The connection has already been disposed by the using block when this returns.
                return returnCollection;
            }

            catch (Exception exc)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("HandInsTransceiver::GetHandInsBySystem()-> Unexpected exception", exc);
            }
        }

        /// <summary>
        /// Expects exactly one matching row. Zero rows or several rows both throw, so a missing
        /// hand-in never comes back as null.
        /// </summary>
        public HandIn GetHandInByID(int idSystem, int id)
        {
            try
            {
                HandIn handIn = null;

                using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = l_Connection.CreateCommand(StoredProcedureNames.HandIns.GetHandInByID);
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    command.AddParameter("ID", DatabaseParameterFieldType.Integer, id);
                    IDatabaseRows rows = command.ExecuteQuery(_myHandInsFieldIndexer);

                    // This exception is raised inside the outer try, so the catch below wraps it
                    // again as the inner exception of another DatabaseManagerBaseException.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("HandInsTransceiver::GetHandInByID()->Expected number of data rows...although no error occured");
                    }

                    /* Read the data from the rows */
                    handIn = _myHandInsFieldIndexer.Read(rows);
                }

                // This is reached only after a successful Read, so handIn is never null here.
                return handIn;
            }

            catch (Exception exc)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("HandInsTransceiver::GetHandInByID()->Unexpected exception", exc);
            }
        }

        /// <summary>
        /// Inserts one hand-in with the caller's ID. Anything other than exactly one affected row
        /// is a failure.
        /// </summary>
        public void CreateHandIn(HandIn handIn)
        {
            // The connection is created outside the try, so a failure to open it is not wrapped.
            using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = l_Connection.CreateCommand(StoredProcedureNames.HandIns.CreateHandIn);
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, handIn.IDSystem);
                    command.AddParameter("ID", DatabaseParameterFieldType.Integer, handIn.ID);
                    command.AddParameter("IDHandOut", DatabaseParameterFieldType.Integer, handIn.IDHandOut);
                    command.AddParameter("HandInText", DatabaseParameterFieldType.String, handIn.HandInText);
                    command.AddParameter("CreationDateTime", DatabaseParameterFieldType.DateTime, handIn.CreationDateTime);

                    int rowsAffected = command.Execute();
                    if (rowsAffected != 1)
                    {
                        //We should have one row affected and ony one or something went really wrong (probablt in the stored procedure)
                        throw new DatabaseManagerBaseException("HandInsTransceiver::CreateHandIn()-> Database problem (probably in the stored procedure)");
                    }
                }
                catch (DatabaseManagerBaseException exc1)
                {
                    // Rethrown unwrapped so the affected-row failure above is not wrapped twice.
                    throw exc1;
                }
                catch (Exception exc2)
                {
                    //An unexpected exception was thrown (probably a database exception, but not necessarily)
                    //wrap it up into a DatabaseManagerBaseException and throw it 
                    throw new DatabaseManagerBaseException("HandInsTransceiver::CreateHandIn()->Unexpected exception", exc2);
                }
            }
        }

        /// <summary>
        /// Deletes all hand-ins for the system. Zero rows counts as success.
        /// </summary>
        public void DeleteHandInsBySystem(int idSystem)
        {
            IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.HandIns.DeleteHandInsBySystem);
                l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                
                int l_iRowsAffected = l_Command.Execute();
            }
            catch (Exception exc2)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("HandInsTransceiver::DeleteHandInsBySystem()-> Unexpected exception", exc2);
            }
            finally
            {
                if (l_Connection != null)
                    l_Connection.Dispose();
            }
        }

        #endregion // IHandInsTransceiver Implementation

    } // HandInsTransceiver
} // ElvoTor.Transceivers.DatabaseTransceivers
