using ElvoTor.DataModel.Interfaces;
using System;

namespace ElvoTor.DataModel.Base
{
    /// <summary>
    /// Entity with an ID that always belongs to a System (IDSystem).
    /// </summary>
    public abstract class SystemIndexedEntity<TIDType> : IndexedEntity<TIDType>, ISystemIndexedEntity<TIDType> where TIDType : IComparable
    {
        private int _idSystem;

        public int IDSystem
        {
            get { return _idSystem; }
            set
            {
                if (_idSystem == value)
                {
                    return;
                }

                _idSystem = value;
                Changed(nameof(IDSystem));
            }
        }
    }
}
