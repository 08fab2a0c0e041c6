/*
 * Persists per-user column choices keyed by idSystem and userID, with a ColumnsSection selecting
 * which set GetColumnsByUser returns.
 */
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IColumnsTransceiver
	{
		ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int userID);

		void CreateColumns(ColumnsDataModel pickedFields, int idSystem, int userID);

		/// <summary>
		/// Raw overload that takes a list id and serialized columnsData bytes instead of a
		/// ColumnsDataModel.
		/// </summary>
		void CreateColumns(int idSystem, int userID, int idList, byte[] columnsData);

		void UpdateColumns(ColumnsDataModel pickedFields, int idSystem, int userID);

		void DeleteColumnsByUser(int idSystem, int userID);

		void DeleteColumnsBySystem(int idSystem);
	}
}
