/*
 * Serves electronic keys from an in-memory cache that is filled from the transceiver on the first
 * call for a system and reused afterwards. Every public read first calls LoadData, which fetches
 * all keys of the system, adds them to the base class entity list and also files each one under
 * its key group in a child index. Queries then scan the cached list or read that index. Create,
 * update and delete calls go to the transceiver. Reset clears DataLoaded so the next read fetches
 * again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.EntityStructures;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
   public class ElectronicKeysService : DataServiceBase<ElectronicKey, int>, IElectronicKeysService
   {
      /// <summary>
      /// Resolved on first use by the Transceiver property and reused after that.
      /// </summary>
      private IElectronicKeysTransceiver m_Transceiver;

      /// <summary>
      /// Keys grouped by IDKeyGroup and keyed by their own ID; LoadData clears and rebuilds it
      /// together with the entity list.
      /// </summary>
      ChildItemIndex<int, int, ElectronicKey> m_ChildItemsIndexedByParent = new ChildItemIndex<int, int, ElectronicKey>();

      /// <summary>
      /// Constructor
      /// </summary>
      public ElectronicKeysService()
         :
         base(ListEntityType.ElectronicKeys)
      {
      }

      // ============================================================
      // Properties and Fields
      // ============================================================
      private IElectronicKeysTransceiver Transceiver
      {
         get
         {
            // The service locator is asked only while no instance is stored; later calls return
            // the stored one.
            if (m_Transceiver == null)
            {
               m_Transceiver = ServiceLocator.Current.GetService<IElectronicKeysTransceiver>();
            }
            return m_Transceiver;
         }
      }

      public ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem)
      {
         this.LoadData(idSystem);
         return this.Entities;
      }

      public void UpdateElectronicKey(ElectronicKey electronicKey)
      {
         this.LoadData(electronicKey.IDSystem);
         // The cache is loaded first but not changed here; replacing the cached item is done
         // separately by UpdateEntity.
         this.Transceiver.UpdateElectronicKey(electronicKey);
      }

      public void CreateElectronicKey(ElectronicKey electronicKey)
      {
         this.LoadData(electronicKey.IDSystem);
         this.Transceiver.CreateElectronicKey(electronicKey);

         // The new key goes into the flat entity list only; the key-group index receives it on the
         // next full LoadData.
         this.AddEntity( electronicKey );
      }

      public ObservableCollection<ElectronicKey> GetElectronicKeysByKeyGroup(KeyGroup keyGroup)
      {
         this.LoadData(keyGroup.IDSystem);

         // Reads the index built during LoadData, using keyGroup.ID as the parent key.
         return m_ChildItemsIndexedByParent.GetChildren( keyGroup.ID );
      }

      public ObservableCollection<ElectronicKey> GetElectronicKeysInPossessionBySystem(int idSystem, int idPerson)
      {
         this.LoadData(idSystem);

         ObservableCollection<ElectronicKey> electronicKeys = new ObservableCollection<ElectronicKey>();

         foreach( ElectronicKey ek in this.Entities )
         {
            // Matching on IDKeyHolder builds a new collection on each call; a person holding no
            // keys gets an empty collection.
            if( ek.IDKeyHolder == idPerson )
            {
               electronicKeys.Add( ek );
            }
         }

         return electronicKeys;
      }

      public ObservableCollection<ElectronicKey> GetLostBrokenElectronicKeysBySystem(int idSystem)
      {
         this.LoadData(idSystem);

         ObservableCollection<ElectronicKey> electronicKeys = new ObservableCollection<ElectronicKey>();

         foreach( ElectronicKey ek in this.Entities )
         {
            // A key is included when its status is Broken or Lost; every other status is left out.
            if( ek.Status == KeyStatus.Broken || ek.Status == KeyStatus.Lost )
            {
               electronicKeys.Add( ek );
            }
         }

         return electronicKeys;
      }

      public ElectronicKey GetElectronicKeyByID(int idSystem, int id)
      {
         this.LoadData(idSystem);
         // Delegates to the base class lookup once the cache is filled.
         return this.GetByID(id);
      }

      public ElectronicKey GetElectronicKeyByCLIQOIdentity(int idSystem, int group, int uid)
      {
         this.LoadData(idSystem);

         int numberOfKeys = this.Entities.Count;
         ElectronicKey currentElectronicKey;
         // Linear scan that returns the first key whose CLIQGroup and CLIQUID both match, or null
         // when none does, including on an empty system.
         for( var i = 0; i < numberOfKeys; i++ )
         {
            currentElectronicKey = this.Entities[i];
            if( (currentElectronicKey.CLIQGroup == group) && (currentElectronicKey.CLIQUID == uid))
            {
               return currentElectronicKey;
            }
         }

         return null;
      }

      public ElectronicKey GetElectronicKeyByExternalID(int idSystem, string externalID)
      {
         this.LoadData(idSystem);

         int numberOfKeyGroups = this.Entities.Count;
         ElectronicKey currentElectronicKey;
         for(int i = 0; i < numberOfKeyGroups; i++)
         {
            currentElectronicKey = this.Entities[i];
            // Strings are compared with ==, so the match is exact and case sensitive; the first
            // hit wins and null is returned otherwise.
            if( currentElectronicKey.IDExternal == externalID )
            {
               return currentElectronicKey;
            }
         }

         return null;
      }

      public void Reset( int idSystem, bool forceReload )
      {
         // Clearing the flag first is what makes LoadData actually refetch when forceReload is
         // true.
         this.DataLoaded = false;

         if( forceReload )
         {
            this.LoadData(idSystem);
         }
         else
         {
            // Without a reload only the entity list is emptied; the key-group index keeps its
            // items until the next LoadData clears and rebuilds it.
            this.ClearEntities();
         }
      }

      public void UpdateEntity(ElectronicKey electronicKey)
      {
         // First search in all electronic keys.
         for( int i = 0; i < this.Entities.Count; ++i )
         {
            // Keys are matched on both ID and DeviceType, so an entry with the same ID but another
            // device type is not replaced.
            if( this.Entities[i].ID == electronicKey.ID && this.Entities[i].DeviceType == electronicKey.DeviceType)
            {
               this.Entities[i] = electronicKey;

               // Re-position on list.
               int position = this.Entities.IndexOf(electronicKey);
               // After the swap, the item is removed and inserted again at the index IndexOf
               // reported for it.
               this.RemoveEntity(electronicKey);
               this.InsertEntity(position, electronicKey);

               // Only the first matching entry is replaced.
               break;
            }
         }

         // Process Grid
         ObservableCollection<ElectronicKey> gridEntities = m_ChildItemsIndexedByParent.GetChildren(electronicKey.IDKeyGroup);
         // The same ID and DeviceType test runs over the children of electronicKey.IDKeyGroup; a
         // match is removed from the index by key ID and the new object is added in its place. If
         // no match is found under that group, the index is left unchanged.
         for( int i = 0; i < gridEntities.Count; ++i )
         {
            if( gridEntities[i].ID == electronicKey.ID && gridEntities[i].DeviceType == electronicKey.DeviceType )
            {
               m_ChildItemsIndexedByParent.RemoveChildren( electronicKey.IDKeyGroup, electronicKey.ID );
               m_ChildItemsIndexedByParent.AddChildItem( electronicKey.IDKeyGroup, electronicKey.ID, electronicKey );
               break;
            }
         }
      }

      public void DeleteElectronicKey(ElectronicKey electronicKey)
      {
         // Only the transceiver is called; the cached list and index still hold the key until a
         // Reset and reload.
         this.Transceiver.DeleteElectronicKey( electronicKey );
      }

      /// <summary>
      /// Gets the revalidable Electronic Keys based on system ID: revalidable flag is true, programmed in functional mode, end of revalidation has been set,
      /// key state is in stock or handed out and key type is Q (quartz) or D (dynamic)
      /// </summary>
      /// <returns>Collection of revalidable electronic keys</returns>
      public ObservableCollection<ElectronicKey> GetRevalidableElectronicKeysBySystem(int idSystem)
      {
         this.LoadData(idSystem);

         ObservableCollection<ElectronicKey> electronicKeys = new ObservableCollection<ElectronicKey>();

         foreach( ElectronicKey ek in this.Entities )
         {
            // DateTime.MinValue counts as "no end of revalidation set", so such keys are excluded
            // even when Revalidable is true.
            if( ( ek.ProgrammedMode == CLIQAPIProgrammingMode.Functional ) &&
                ( ek.DeviceType == KeyDeviceType.DynamicKey || ek.DeviceType == KeyDeviceType.QuartzKey ) &&
                ( ek.Status == KeyStatus.HandedOut || ek.Status == KeyStatus.InStock) &&
                ( ek.Revalidable ) && ( ek.EndRevalidation != System.DateTime.MinValue) )
            {
               electronicKeys.Add( ek );
            }
         }

         return electronicKeys;
      }

      /// <summary>
      /// Updates the default value of the revalidation enabled flag for all electronic keys in the system
      /// </summary>
      public void UpdateRevalidationEnabledDefaultValue(bool revalidable, int idSystem, System.DateTime endRevalidation)
      {
         // Update in DB
         this.Transceiver.UpdateRevalidationEnabledDefaultValue(revalidable, endRevalidation);

         // Reset local data in Electronic Keys List and Key List
         this.Reset( idSystem, false );
         // The key list service is reset the same way without a reload, so both caches refetch on
         // their next read.
         ServiceLocator.Current.GetService<IKeyListService>().Reset( idSystem, false );
      }

      private void LoadData(int idSystem)
      {
         // Once loaded, the cached data is returned whatever idSystem is passed; switching systems
         // needs a Reset first.
         if( this.DataLoaded )
         {
            return;
         }

         // LoadingData is raised for the fetch and cleared in the finally block even if the
         // transceiver throws; DataLoaded then stays false, so the next call retries.
         try
         {
            this.LoadingData = true;

            ObservableCollection<ElectronicKey> electronicKeys = this.Transceiver.GetElectronicKeysBySystem(idSystem);

            int numberOfElectronicKeys = electronicKeys.Count;
            ElectronicKey currentElectronicKey;

            // Both collections are emptied before filling, so a reload after Reset does not
            // duplicate entries.
            this.ClearEntities();
            m_ChildItemsIndexedByParent.Clear();

            for( int i = 0; i < numberOfElectronicKeys; i++ )
            {
               currentElectronicKey = electronicKeys[i];

               // Add to list of entities.
               this.AddEntity( electronicKeys[i] );

               // Add to children list.
               m_ChildItemsIndexedByParent.AddChildItem( currentElectronicKey.IDKeyGroup, currentElectronicKey.ID, currentElectronicKey );
            }

            // Set only after every key has been added to both collections.
            this.DataLoaded = true;
         }
         finally
         {
            this.LoadingData = false;
         }
      }
   }
}
