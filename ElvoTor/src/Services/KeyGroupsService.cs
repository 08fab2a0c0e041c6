using System.Collections.ObjectModel;
using System.Linq;

using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
   /// <summary>
   /// Caches the key groups of one system, sorted by GroupPosition. It also indexes them by key
   /// line for GetKeyGroupsByKeyLine.
   /// </summary>
   public class KeyGroupsService: DataServiceBase<KeyGroup, int>, IKeyGroupsService
   {
      private IKeyGroupsTransceiver m_Transceiver;

      ChildItemIndex<int, int, KeyGroup> m_ChildItemsIndexedByParent = new ChildItemIndex<int, int, KeyGroup>();

      /// <summary>
      /// Constructor
      /// </summary>
      public KeyGroupsService()
         :
         base(ListEntityType.KeyGroups)
      {

      }

      // ============================================================
      // Properties and Fields
      // ============================================================
      private IKeyGroupsTransceiver Transceiver
      {
         get
         {
            if (m_Transceiver == null)
            {
               m_Transceiver = ServiceLocator.Current.GetService<IKeyGroupsTransceiver>();
            }
            return m_Transceiver;
         }
      }

      public ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem)
      {
         this.LoadData(idSystem);
         // Returns the cached collection itself, not a copy, so changes by the caller show in the
         // cache.
         return this.Entities;
      }

      public void CreateKeyGroup(KeyGroup keyGroup)
      {
         // The group is written through the transceiver first and only then added to the cache. It
         // is not added to the by-key-line index until the next reload.
         this.LoadData(keyGroup.IDSystem);
         this.Transceiver.CreateKeyGroup(keyGroup);
         this.AddEntity(keyGroup);
      }

      public void UpdateKeyGroup(KeyGroup keyGroup)
      {
         this.LoadData(keyGroup.IDSystem);
         this.Transceiver.UpdateKeyGroup(keyGroup);
      }

      /// <summary>
      /// Gets the key groups by key line.
      /// </summary>
      /// <param name="keyLine">The key line.</param>
      /// <returns>Returns the key groups of the key line.</returns>
      public ObservableCollection<KeyGroup> GetKeyGroupsByKeyLine( KeyLine keyLine )
      {
         this.LoadData(keyLine.IDSystem);

         // Answers from the index built in LoadData. It reflects the data as of the last load.
         return m_ChildItemsIndexedByParent.GetChildren( keyLine.ID );
      }

      /// <summary>
      /// Gets the key group by id.
      /// </summary>
      /// <param name="idSystem">The system. identifier.</param>
      /// <param name="id">The key group. identifier.</param>
      /// <returns>Returns KeyGroup from DB.</returns>
      public KeyGroup GetKeyGroupByID( int idSystem, int id)
      {
         this.LoadData(idSystem);
         return this.GetByID(id);
      }

      /// <summary>
      /// Get the key group with the given external ID.
      /// Returns null if key group was not found.
      /// </summary>
      /// <param name="idSystem"> System ID.</param>
      /// <param name="externalID"> External ID of the key group.</param>
      /// <returns> KeyGroup with the given external ID. Returns null if key group was not found.</returns>
      public KeyGroup GetKeyGroupByExternalID( int idSystem, string externalID )
      {
         this.LoadData(idSystem);

         int numberOfKeyGroups = this.Entities.Count;
         KeyGroup currentKeyGroup;
         for( var i = 0; i < numberOfKeyGroups; i++ )
         {
            currentKeyGroup = this.Entities[i];
            // Ordinal string comparison. The first match in GroupPosition order wins. A null
            // externalID matches a group whose IDExternal is null.
            if( currentKeyGroup.IDExternal == externalID )
            {
               return currentKeyGroup;
            }
         }

         return null;
      }

      /// <summary>
      /// Gets the key group with the given CLIQGroup ID.
      /// Returns null if key group was not found.
      /// </summary>
      public KeyGroup GetKeyGroupByCLIQGroup( int idSystem, int cliqGroup )
      {
         this.LoadData(idSystem);

         int numberOfKeyGroups = this.Entities.Count;
         KeyGroup currentKeyGroup;
         for( var i = 0; i < numberOfKeyGroups; i++ )
         {
            currentKeyGroup = this.Entities[i];
            if( currentKeyGroup.CLIQGroup == cliqGroup )
            {
               return currentKeyGroup;
            }
         }

         return null;
      }

      /// <summary>
      /// With forceReload the cache is rebuilt at once for idSystem. Otherwise it is emptied and
      /// rebuilt on the next call that loads data.
      /// </summary>
      public void Reset( int idSystem, bool forceReload )
      {
         this.DataLoaded = false;

         if( forceReload )
         {
            this.LoadData(idSystem);
         }
         else
         {
            this.ClearEntities();
         }
      }

      /// <summary>
      /// Rebuilds the entity list and the index together so both always describe the same load.
      /// </summary>
      private void LoadData(int idSystem)
      {
         if( this.DataLoaded )
         {
            return;
         }

         try
         {
            this.LoadingData = true;

            ObservableCollection<KeyGroup> keyGroups = this.Transceiver.GetKeyGroupsBySystem( idSystem );

            // Sort data
            keyGroups = new ObservableCollection<KeyGroup>( keyGroups.OrderBy( c => c.GroupPosition ) );

            int numberOfKeyGroups = keyGroups.Count;
            KeyGroup currentKeyGroup;

            this.ClearEntities();
            m_ChildItemsIndexedByParent.Clear();

            // Load key groups list
            for( var i = 0; i < numberOfKeyGroups; i++ )
            {
               currentKeyGroup = keyGroups[i];

               // Add to list of entities.
               this.AddEntity( keyGroups[i] );

               // Key groups that are belonging to the key line are stored in positions starting with 0.
               if( keyGroups.Count(c => c.GroupPosition ==0 ) > 0)
               {
                  m_ChildItemsIndexedByParent.AddChildItem( currentKeyGroup.IDKeyLine, currentKeyGroup.ID, currentKeyGroup );
               }

               // Key groups that are stored in positions higher than 0 are Key Groups that 
               // are total groups and owns Electronic Keys that own cylinders programmed to the system.
               // In those cases, the Key Group's IDKeyLine prop returns 0. 
               else
               {
                  m_ChildItemsIndexedByParent.AddChildItem( currentKeyGroup.IDKeyLine, currentKeyGroup.GroupPosition, currentKeyGroup );
               }
            }

            // Set only after the whole list was indexed, so an exception mid-way leaves the
            // service unloaded and the next call reloads.
            this.DataLoaded = true;
         }
         finally
         {
            this.LoadingData = false;
         }
      }
   }
}
