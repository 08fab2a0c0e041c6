using System;
using System.ComponentModel;

namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// Base interface for an Entity with an ID. Entities will have an identifier (a primary key in the database)
    /// that will be used in comparisons
    /// </summary>
    /// <typeparam name="TIDType">The type of the primary key of the entity (usually int or long but could be Guid, for example)></typeparam>
    public interface IIndexedEntity<TIDType> : IEntity, IDisposable, INotifyPropertyChanged where TIDType : IComparable
    {
        /// <summary>
        /// TIDType must implement IComparable because entities are compared by ID. Implementers
        /// must also raise property change notifications.
        /// </summary>
        TIDType ID { get; set; }

    }
}
