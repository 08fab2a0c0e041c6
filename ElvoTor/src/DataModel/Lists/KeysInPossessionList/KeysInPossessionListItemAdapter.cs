/*
 * Keeps one key-list row's name, marking and status, indexed by a system ID, and reaches the key
 * list service on demand. Name and marking start as empty strings, and the hand-in time is never
 * assigned after construction.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    public class KeysInPossessionListItemAdapter : SystemIndexedEntity<KeysInPossessionListItemID>
    {
        public KeysInPossessionListItemAdapter()
        {
        }

        /// <summary>
        /// Looked up from the service locator on first access and cached. If the lookup yields
        /// null, the next access tries again.
        /// </summary>
        protected IKeyListService KeyListService
        {
            get
            {
                if (this._keyListService == null)
                {
                    this._keyListService = ServiceLocator.Current.GetService<IKeyListService>();
                }
                return this._keyListService;
            }
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public virtual string Marking
        {
            get
            {
                return _marking;
            }
            set
            {
                _marking = value;
            }
        }
        public virtual KeyStatus Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
            }
        }
        public virtual DateTime HandInDateTime
        {
            get
            {
                return this._handInDateTime;
            }
        }

        private IKeyListService _keyListService;
        private KeyStatus _Status;

        /// <summary>
        /// Starts empty so Name reads non-null until the setter is called, though the setter
        /// accepts null.
        /// </summary>
        private string _name = "";

        private string _marking = "";

        /// <summary>
        /// Readonly with no other assignment, so HandInDateTime returns DateTime.MinValue unless a
        /// subclass overrides it.
        /// </summary>
        private readonly DateTime _handInDateTime = DateTime.MinValue;
    }
}
