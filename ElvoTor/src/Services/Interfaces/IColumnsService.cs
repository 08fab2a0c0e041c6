using ElvoTor.Services.Base;
using ElvoTor.UIModel.Columns;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for a list of columns settings
    /// </summary>
    public interface IColumnsService
    {
        /// <summary>
        /// Call before any other member so the default column sets exist.
        /// </summary>
        void Initialize();

        /// <summary>Gets the columns by user.</summary>
        /// <param name="section">The section of a list</param>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idUser">The id user.</param>
        /// <returns></returns>
        ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int idUser);

        /// <summary>Gets the available columns by user.</summary>
        /// <param name="section">The section of a list</param>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idUser">The id user.</param>
        /// <returns></returns>
        ColumnsDataModel GetAvailableColumnsByUser(ColumnsSection section, int idSystem, int idUser);

        /// <summary>Gets the field information.</summary>
        /// <param name="collection">The collection.</param>
        /// <param name="fieldID">The field identifier.</param>
        /// <returns></returns>
        ColumnsInformation GetFieldInformation(ColumnsSection collection, Columns fieldID);

        /// <summary>Gets the default columns of a list by collection</summary>
        /// <param name="collection">The collection's section in the list.</param>
        /// <returns></returns>
        ColumnsDataModel GetDefaultColumnsByCollection(ColumnsSection collection);

        /// <summary>Updates the columns of a user.</summary>
        /// <param name="columns">The columns to update.</param>
        /// <param name="idSystem">The id system.</param>
        /// <param name="idUser">The id user.</param>
        void UpdateColumns(ColumnsDataModel columns, int idSystem, int idUser);

        /// <summary>Clears the current list of systems and reloads it from the database if forced.</summary>
        void Reset();
    }
}
