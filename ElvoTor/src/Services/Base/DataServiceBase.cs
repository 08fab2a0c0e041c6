namespace ElvoTor.Services.Base
{
    using ElvoTor.DataModel.Interfaces;
    using ElvoTor.Managers.Messages.Interfaces;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using ElvoTor.Messages.List;
    using ElvoTor.Types.UI;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Represents the base service for all data.
    /// </summary>
    public class DataServiceBase<TIndexedEntity, TIDType> : ServiceBase, IDataServiceBase<TIndexedEntity, TIDType> 
        where TIndexedEntity : IIndexedEntity<TIDType> where TIDType : System.IComparable
    {
        #region Attributes

        private bool _LoadingData;

        private bool _DataLoaded;

        private ObservableCollection<TIndexedEntity> _Entities = new ObservableCollection<TIndexedEntity>();

        /// <summary>
        /// The dictionary mirrors the list for O(1) lookup by ID. Entities whose ID is the default
        /// value (0 for int) appear only in the list.
        /// </summary>
        private Dictionary<TIDType, TIndexedEntity> _DictEntities = new Dictionary<TIDType, TIndexedEntity>();

        private ListEntityType _ListEntityType;


        #endregion // Attributes

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataServiceBase{TIndexedEntity, TIDType}"/> class.
        /// </summary>
        public DataServiceBase(ListEntityType listEntityType)
        {
            _ListEntityType = listEntityType;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            _Entities.Clear();
            _DictEntities.Clear();
        }

        #endregion // Dispose

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this service is loading data.
        /// </summary>
        /// <value><c>true</c> if this service is loading data; otherwise, <c>false</c>.</value>
        public bool LoadingData
        {
            get
            {
                return _LoadingData;
            }

            set
            {
                if (_LoadingData == value)
                {
                    return;
                }

                _LoadingData = value;
                // Change notifications are raised only on an actual change, so setting the same
                // value twice notifies once.
                Changed(nameof(LoadingData));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the data is loaded.
        /// </summary>
        /// <value><c>true</c> if data loaded; otherwise, <c>false</c>.</value>
        public bool DataLoaded
        {
            get
            {
                return _DataLoaded;
            }

            set
            {
                if (_DataLoaded == value)
                {
                    return;
                }

                _DataLoaded = value;
                Changed(nameof(DataLoaded));

                // The message goes out only on the switch to true. Setting DataLoaded to true when
                // it is already true, or to false, sends nothing.
                if (value == true)
                {
                    ServiceLocator.Current.GetService<IMessageManager>().Send(new ListDataLoadedMessage(_ListEntityType, false));
                }
            }
        }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        /// <value>The entities.</value>
        protected ObservableCollection<TIndexedEntity> Entities
        {
            // Callers receive the live collection, so UI bindings follow every later Add, Remove
            // and Clear.
            get { return _Entities; }
        }
 
        #endregion

        #region Public Methods

        /// <summary>
        /// Clears the entities.
        /// </summary>
        public void ClearEntities()
        {
            _Entities.Clear();
            _DictEntities.Clear();
        }

        /// <summary>
        /// Gets the by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Entity or default</returns>
        public TIndexedEntity GetByID(TIDType id)
        {
            TIndexedEntity entity = default(TIndexedEntity);
            if (!_DictEntities.TryGetValue(id, out entity))
            {
                return default(TIndexedEntity);
            }

            return entity;
        }

        /// <summary>
        /// Adds the specified entity in the service.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void AddEntity(TIndexedEntity entity)
        {
            _Entities.Add(entity);
            
            // Default IDs are skipped here. A non-default ID that is already present throws
            // ArgumentException after the entity has already been added to the list, which leaves
            // the two collections out of step.
            if (!entity.ID.Equals(default(TIDType)))
            {
                _DictEntities.Add(entity.ID, entity);
            }
        }

        /// <summary>
        /// Adds the specified entity in the service.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="entity">The entity.</param>
        public void InsertEntity(int index, TIndexedEntity entity)
        {
            _Entities.Insert(index, entity);

            if (!entity.ID.Equals(default(TIDType)))
            {
                _DictEntities.Add(entity.ID, entity);
            }
        }

        /// <summary>
        /// Removes the specified entity in the service.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void RemoveEntity(TIndexedEntity entity)
        {
            // The return values are not used. Removing an entity that is not present does nothing
            // to either collection.
            bool isOK = _Entities.Remove(entity);

            if (!entity.ID.Equals(default(TIDType)))
            {
                isOK = _DictEntities.Remove(entity.ID);
            }
        }

        /// <summary>
        /// Removes the entities at.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="numToRemove">The number to remove.</param>
        public void RemoveEntitiesAt(int index, int numToRemove)
        {
            // Each call to RemoveAt shifts the later items down, so removing at the same index n
            // times removes n items in a row. An index that is out of range throws. Each removed
            // entity is also removed from the dictionary.
            for (int n = 0; n < numToRemove; n++)
            {
                TIndexedEntity entity = Entities[index];
                Entities.RemoveAt(index);

                if (!entity.ID.Equals(default(TIDType)))
                {
                    _DictEntities.Remove(entity.ID);
                }
            }
        }

        #endregion
    }
}
