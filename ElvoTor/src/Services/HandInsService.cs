/*
 * Caches the hand-ins of one system, fetched from the hand-ins transceiver on first use by
 * CheckDataLoaded and kept until Reset or DeleteHandInsBySystem empties the collection.
 */
using ElvoTor.Services.Base;
using ElvoTor.DataModel;
using ElvoTor.Types.UI;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
	public class HandInsService : DataServiceBase<HandIn, int>, IHandInsService
	{
		private IHandInsTransceiver Transceiver
		{
			get
			{
				if (_transceiver == null)
				{
					_transceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>();
				}

				return _transceiver;
			}
		}
		private IHandInsTransceiver _transceiver;
		#region Initialization

		public HandInsService() : base(ListEntityType.HandIns)
		{
		}

        public ObservableCollection<HandIn> GetHandIns(int idSystem)
		{
			CheckDataLoaded(idSystem);
			return Entities;
		}

		public void CreateHandIn(HandIn handIn)
		{
            CheckDataLoaded(handIn.IDSystem);
			Transceiver.CreateHandIn(handIn);
			AddEntity(handIn);
		}

		public HandIn GetHandInByID(int idSystem, int id)
		{
            CheckDataLoaded(idSystem);
			return GetByID(id);
		}

        /// <summary>
        /// Loads first, deletes the system's hand-ins through the transceiver, then empties the
        /// cached collection.
        /// </summary>
        public void DeleteHandInsBySystem(int idSystem)
        {
            CheckDataLoaded(idSystem);
            Transceiver.DeleteHandInsBySystem(idSystem);
            ClearEntities();
        }

        public void Reset(int idSystem)
		{
            DataLoaded = false;
			ClearEntities();
		}

		/// <summary>
		/// Skips the fetch once DataLoaded is set, whatever idSystem is. The count is read before
		/// ClearEntities, and LoadingData is reset in finally even if the fetch throws.
		/// </summary>
		private void CheckDataLoaded(int idSystem)
		{
			if (DataLoaded)
			{
				return;
			}

			try
			{
				LoadingData = true;
				var loadUserAlarms = Transceiver.GetHandInsBySystem(idSystem);
				int mymIndex = loadUserAlarms.Count;
				ClearEntities();
				for (int i = 0; i < mymIndex; i++)
				{
					AddEntity(loadUserAlarms[i]);
				}
				DataLoaded = true;

			}
			finally
			{
				LoadingData = false;
			}
		}

		#endregion Initialization
	}
}
