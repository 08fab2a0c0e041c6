/*
 * Hands out sequential identifiers for many kinds of records in a system, using a counters object
 * fetched once through the transceiver. Each GetNext method loads the counters if needed, advances
 * one counter in memory and returns the value it had before. Increments stay in memory until
 * UpdateSystemCounters sends the whole object back. Reset drops the object, so the next request
 * fetches the counters again.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
   public class SystemCountersService: ServiceBase, ISystemCountersService
   {
      private ISystemCountersTransceiver m_Transceiver;
      /// <summary>
      /// Holds every counter; null until the first LoadData and replaced by an empty SystemCounters
      /// on Reset.
      /// </summary>
      private SystemCounters m_SystemCounters;

      /// <summary>
      /// Set by LoadData after a successful fetch and cleared by Reset; it guards both reloading
      /// and saving.
      /// </summary>
      private bool m_DataLoaded;
      private bool m_LoadingData;

      // ============================================================
      // Constructor
      // ============================================================
      /// <summary>
      /// Constructor
      /// </summary>
      public SystemCountersService()
      {
         this.DataLoaded = false;
         this.LoadingData = false;
      }

      // ============================================================
      // Properties and Fields
      // ============================================================
      private ISystemCountersTransceiver Transceiver
      {
         get
         {
            if (m_Transceiver == null)
            {
               m_Transceiver = ServiceLocator.Current.GetService<ISystemCountersTransceiver>();
            }
            return m_Transceiver;
         }
      }

      public bool DataLoaded
      {
         get
         {
            return m_DataLoaded;
         }

         set
         {
            m_DataLoaded = value;
         }
      }

      public bool LoadingData
      {
         get
         {
            return m_LoadingData;
         }

         set
         {
            m_LoadingData = value;
         }
      }

      // ============================================================
      // Public Methods
      // ============================================================

      /// <summary>
      /// Gets the next key line identifier.
      /// </summary>
      /// <param name="idSystem">The system. identifier.</param>
      public int GetNextIDKeyLine( int idSystem )
      {
         // With NextIDKeyLine at 5, the counter becomes 6 and 5 is returned, so two calls in a row
         // give 5 and then 6.
         this.LoadData(idSystem);
         m_SystemCounters.NextIDKeyLine = m_SystemCounters.NextIDKeyLine + 1;
         return m_SystemCounters.NextIDKeyLine - 1;
      }

      /// <summary>
      /// Same steps as GetNextIDKeyLine applied to the mechanical-key counter; each GetNext method
      /// advances only its own counter.
      /// </summary>
      public int GetNextIDMechanicalKey(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDMechanicalKey = m_SystemCounters.NextIDMechanicalKey + 1;
         return m_SystemCounters.NextIDMechanicalKey - 1;
      }

      public int GetNextIDCylinderGroup(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDCylinderGroup = m_SystemCounters.NextIDCylinderGroup + 1;
         return m_SystemCounters.NextIDCylinderGroup - 1;
      }

      public int GetNextIDCylinder(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDCylinder = m_SystemCounters.NextIDCylinder + 1;
         return m_SystemCounters.NextIDCylinder - 1;
      }

      public int GetNextIDElectronicKey(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDElectronicKey = m_SystemCounters.NextIDElectronicKey + 1;
         return m_SystemCounters.NextIDElectronicKey - 1;
      }

      public int GetNextIDCKey(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDCKey = m_SystemCounters.NextIDCKey + 1;
         return m_SystemCounters.NextIDCKey - 1;
      }

      public int GetNextIDRemotePD(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDRemotePD = m_SystemCounters.NextIDRemotePD + 1;
         return m_SystemCounters.NextIDRemotePD - 1;
      }

      public int GetNextIDHandOut(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDHandOut = m_SystemCounters.NextIDHandOut + 1;
         return m_SystemCounters.NextIDHandOut - 1;
      }

      public int GetNextIDHandIn(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDHandIn = m_SystemCounters.NextIDHandIn + 1;
         return m_SystemCounters.NextIDHandIn - 1;
      }

      /// <summary>
      /// Follows the same pattern: the stored value is returned and the counter is left one higher.
      /// </summary>
      public int GetNextCylinderAccessesIndex(int idSystem)
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextCylinderAccessesIndex = m_SystemCounters.NextCylinderAccessesIndex + 1;
         return m_SystemCounters.NextCylinderAccessesIndex - 1;
      }

      public int GetNextIDJob( int idSystem )
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDJob = m_SystemCounters.NextIDJob + 1;
         return m_SystemCounters.NextIDJob - 1;
      }

      public int GetNextIDPerson( int idSystem )
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDPerson = m_SystemCounters.NextIDPerson + 1;
         return m_SystemCounters.NextIDPerson - 1;
      }

      public int GetNextIDUser( int idSystem )
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDUser = m_SystemCounters.NextIDUser + 1;
         return m_SystemCounters.NextIDUser - 1;
      }

      public int GetNextIDScheduleTemplate( int idSystem )
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDScheduleTemplate = m_SystemCounters.NextIDScheduleTemplate + 1;
         return m_SystemCounters.NextIDScheduleTemplate - 1;
      }

      public int GetNextIDCylinderFirmwareUpgradeSession( int idSystem )
      {
         this.LoadData(idSystem);
         m_SystemCounters.NextIDCylinderFirmwareUpgradeSession = m_SystemCounters.NextIDCylinderFirmwareUpgradeSession + 1;
         return m_SystemCounters.NextIDCylinderFirmwareUpgradeSession - 1;
      }

      public void UpdateSystemCounters()
      {
         // When nothing was loaded there is nothing to write, so the call returns without reaching
         // the transceiver.
         if (!this.DataLoaded)
         {
            return;
         }
         // Sends the whole counters object with every increment made since the load. Increments
         // made after the last save are lost on Reset, and the next load starts again from the
         // stored values.
         this.Transceiver.UpdateSystemCounters( m_SystemCounters );
      }
      #region Private methods

      private void LoadData( int idSystem)
      {
         // idSystem is used only on the first fetch; later calls keep the loaded counters until
         // Reset.
         if( this.DataLoaded )
         {
            return;
         }

         // LoadingData is cleared in the finally block even if the fetch throws; DataLoaded then
         // stays false, so the next call tries again.
         try
         {
            this.LoadingData = true;

            // Replaces whatever object was held, including the empty one Reset put there.
            m_SystemCounters = this.Transceiver.GetSystemCountersBySystem( idSystem );

            this.DataLoaded = true;
         }
         finally
         {  
            this.LoadingData = false;
         }
      }

      #endregion Private methods

      #region ISystemCounterService Members

      /// <summary>
      /// Clears both flags and installs a new empty SystemCounters. The next GetNext call then
      /// fetches fresh counters, and UpdateSystemCounters does nothing until that happens.
      /// </summary>
      public void Reset()
      {
         this.DataLoaded = false;
         this.LoadingData = false;
         m_SystemCounters = new SystemCounters(); 
      }

      #endregion
   }
}
