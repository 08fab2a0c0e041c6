/*
 * Hands out sequential employee and visitor numbers from a counter record that is fetched once
 * through the counters transceiver and then incremented in memory. Each GetNext call loads the
 * record on first use, and the new values reach the transceiver only when UpdateCounters is called
 * after a load.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides the counters.
    /// </summary>
    public class CountersService : ServiceBase, ICountersService
    {
        private ICountersTransceiver _Transceiver = null;
        /// <summary>
        /// Resolved from the service locator on first access and reused after that.
        /// </summary>
        private ICountersTransceiver Transceiver
        {
            get
            {
                if (this._Transceiver == null)
                {
                    this._Transceiver = ServiceLocator.Current.GetService<ICountersTransceiver>();
                }
                return this._Transceiver;
            }
        }

        private bool _dataLoaded = false;
        public bool DataLoaded
        {
            get { return this._dataLoaded; }
            set { this._dataLoaded = value; }
        }

        private Counters _Counters = null;
        private bool _loadingData;

        public CountersService()
        {
            DataLoaded = false;
            LoadingData = false;
        }

        public bool LoadingData
        {
            get { return this._loadingData; }
            set { this._loadingData = value; }
        }

        public int GetNextEmployeeNumber()
        {
            this.EnsureLoaded();
            // Increment first, then return the old value: with NextEmployeeNumber at 7 the stored
            // value becomes 8 and 7 is returned, so each call yields a distinct number until the
            // record is reloaded.
            this._Counters.NextEmployeeNumber++;
            return this._Counters.NextEmployeeNumber - 1;
        }

        public int GetNextVisitorNumber()
        {
            this.EnsureLoaded();
            this._Counters.NextVisitorNumber++;
            return this._Counters.NextVisitorNumber - 1;
        }

        public void UpdateCounters()
        {
            // Nothing has been read yet, so there is no record to write back.
            if (!this.DataLoaded)
            {
                return;
            }

            this.Transceiver.UpdateCounters(this._Counters);
        }

        private void EnsureLoaded()
        {
            if (this.DataLoaded)
            {
                return;
            }

            try
            {
                LoadingData = true;
                this._Counters = this.Transceiver.GetCounters();
                DataLoaded = true;
            }
            finally
            {
                LoadingData = false;
            }
        }
    }
}
