/*
 * Caches the hand-outs of one system in the base entity list, loading them through the hand-outs
 * transceiver the first time any method needs them. Later reads filter or look up in that cache;
 * creates and deletes go to the transceiver and are mirrored in the cache, while updates go only
 * to the transceiver. Reset drops the cache so the next call loads again.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Types.UI;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides the service for loading, displaying and handling the key hand outs and hand ins.
    /// </summary>
    public class HandOutsService : DataServiceBase<HandOut, int>, IHandOutsService
    {
        private IHandOutsTransceiver _Transceiver = null;
        private IHandOutsTransceiver Transceiver
        {
            get
            {
                if (this._Transceiver == null)
                {
                    this._Transceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
                }
                return this._Transceiver;
            }
        }

        public HandOutsService()
            : base(ListEntityType.HandOuts)
        {
        }

        public ObservableCollection<HandOut> GetHandOuts(int idSystem)
        {
            // Returns the cached entity list itself, not a copy.
            this.EnsureLoaded(idSystem);
            return this.Entities;
        }

        /// <summary>
        /// Only hand-outs whose key type and key ID both match are copied into a new collection; no
        /// match gives an empty collection.
        /// </summary>
        public ObservableCollection<HandOut> GetHandOutsByElement(int idSystem, HandOutKeyType keyType, int idKey)
        {
            this.EnsureLoaded(idSystem);
            ObservableCollection<HandOut> handOutsByElement = new ObservableCollection<HandOut>();
            int handOutCount = this.Entities.Count;
            for (int i = 0; i < handOutCount; i++)
            {
                HandOut handOut = this.Entities[i];
                if (handOut.KeyType == keyType)
                {
                    if (handOut.IDKey == idKey)
                    {
                        handOutsByElement.Add(handOut);
                    }
                }
            }
            return handOutsByElement;
        }

        public void CreateHandOut(HandOut handOut)
        {
            this.EnsureLoaded(handOut.IDSystem);
            // The transceiver is called first, so a create that throws leaves the cache without
            // the new hand-out.
            this.Transceiver.CreateHandOut(handOut);
            this.AddEntity(handOut);
        }

        public void UpdateHandOut(HandOut handOut)
        {
            this.EnsureLoaded(handOut.IDSystem);
            this.Transceiver.UpdateHandOut(handOut);
        }

        public HandOut GetHandOutByID(int idSystem, int id)
        {
            this.EnsureLoaded(idSystem);
            return this.GetByID(id);
        }

        public void DeleteHandOutsBySystem(int idSystem)
        {
            this.EnsureLoaded(idSystem);
            this.Transceiver.DeleteHandOutsBySystem(idSystem);
            // Clears the cache but leaves DataLoaded set, so later calls see an empty list without
            // fetching again until Reset.
            this.ClearEntities();
        }

        public void Reset(int idSystem)
        {
            // Clearing DataLoaded makes the next call fetch again, for whatever system ID that
            // call passes.
            this.DataLoaded = false;
            this.ClearEntities();
        }

        private void EnsureLoaded(int idSystem)
        {
            // Once loaded, the cache is returned whatever idSystem is passed, so switching to
            // another system needs Reset first.
            if (this.DataLoaded)
            {
                return;
            }
            try
            {
                LoadingData = true;
                ObservableCollection<HandOut> handOuts = this.Transceiver.GetHandOutsBySystem(idSystem);
                int handOutCount = handOuts.Count;
                // Cleared only after the fetch succeeds, so a fetch that throws leaves the
                // previous entities in place and DataLoaded false.
                this.ClearEntities();
                for (int i = 0; i < handOutCount; i++)
                {
                    this.AddEntity(handOuts[i]);
                }
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
