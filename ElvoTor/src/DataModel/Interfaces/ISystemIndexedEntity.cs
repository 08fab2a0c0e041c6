using System;

namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// Base interface for an Entity with an ID and an ID System. Entities will have an identifider (a primary key in the database)
    /// and will always belong to a System. This interface is used when such entities are identified by a quartet: IDType + IDSystem + IDTable + IDExternalTable (2021.06.03)
    /// </summary>
    /// <typeparam name="TIDType">The type of the ID identifier of the entity</typeparam>
    public interface ISystemIndexedEntity<TIDType> : IIndexedEntity<TIDType> where TIDType : IComparable
    {
        /// <summary>
        /// The ID alone is not the full identity. IDSystem is part of it, so two entities with the
        /// same ID can still differ.
        /// </summary>
        int IDSystem { get; set; }

    }
}
