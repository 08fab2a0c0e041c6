using ElvoTor.DataModel.Interfaces;
using System;

namespace ElvoTor.Services.Base
{
    /// <summary>
    /// Describes a data service.
    /// </summary>
    /// <remarks>
    /// <para>
    /// It provides the required methods to persist the underlying info
    /// </para>
    /// </remarks>
    /// <typeparam name="TIndexedEntity">Entity's class</typeparam>
    /// <typeparam name="TIDType">Entity's index type</typeparam>
    public interface IDataServiceBase<TIndexedEntity, TIDType>: IServiceBase where TIndexedEntity: IIndexedEntity<TIDType> where TIDType: IComparable
    {
        /// <summary>Gets an entity by its indexer</summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        TIndexedEntity GetByID(TIDType id);

        /// <summary>Adds an entity</summary>
        /// <param name="entity">The entity.</param>
        void AddEntity(TIndexedEntity entity);

        /// <summary>Removes an entity</summary>
        /// <param name="entity">The entity.</param>
        void RemoveEntity(TIndexedEntity entity);
    }

}
