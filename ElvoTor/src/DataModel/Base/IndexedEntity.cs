using ElvoTor.DataModel.Interfaces;
using System;

namespace ElvoTor.DataModel.Base
{
    /// <summary>
    /// Entity with an ID (the primary key in the database).
    /// </summary>
    public abstract class IndexedEntity<TIDType> : Entity, IIndexedEntity<TIDType> where TIDType : IComparable
    {
        private TIDType _id;

        public TIDType ID
        {
            get { return _id; }
            set
            {
                if (Equals(_id, value))
                {
                    return;
                }

                _id = value;
                Changed(nameof(ID));
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
