/*
 * Builds the remote list of a system from two other services. The list has an adapter for the
 * system's controller first, then one adapter for each remote PD. The list is built once and,
 * while DataLoaded stays true, is returned from memory. Both services are resolved lazily through
 * ServiceLocator.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.RemoteList;
using ElvoTor.Services.Base;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.UI;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoTor.Services
{
    public class RemoteListService : DataServiceBase<RemoteListItemAdapter, RemoteListItemID>, IRemoteListService
    {
        private IRemotePDsService _remotePDService;
        private IControllersService _controllerService;
        private ObservableCollection<RemoteListItemAdapter> filteredBaseList;
        /// <summary>
        /// Gets every adapter that LoadDataOnce adds to the entity list. It is appended to without
        /// being cleared first.
        /// </summary>
        private List<RemoteListItemAdapter> _fullEntities;
        public RemoteListService() : base(ListEntityType.Remote)
        {
            filteredBaseList = new ObservableCollection<RemoteListItemAdapter>();
            _fullEntities = new List<RemoteListItemAdapter>();
        }

        private IRemotePDsService RemotePDService 
        {
            get
            {
                if (_remotePDService == null)
                {
                    _remotePDService = ServiceLocator.Current.GetService<IRemotePDsService>();
                }
                return _remotePDService;
            }             
        }
        private IControllersService ControllerService
        {
            get
            {
                if (_controllerService == null)
                {
                    _controllerService = ServiceLocator.Current.GetService<IControllersService>();
                }
                return _controllerService;
            }
        }

        public ObservableCollection<RemoteListItemAdapter> GetRemoteListBySystem(int idSystem)
        {
            LoadDataOnce(idSystem);
            return Entities;
        }

        private void LoadDataOnce(int idSystem)
        {
            if (DataLoaded) { return; }
            try
            {
                LoadingData = true;

                // Both sources are fetched before the list is cleared, so if either call throws,
                // the current list stays as it was. The exception propagates, and LoadingData is
                // reset in finally.
                var entities = RemotePDService.GetRemotePDsBySystem(idSystem);
                var controller = ControllerService.GetControllerBySystem(idSystem);

                ClearEntities();

                // The controller adapter is added before the PDs, so it is always the first entry
                // of a loaded list. For example, three remote PDs give four entries.
                RemoteListItemControllerAdapter controllerAdapter = new RemoteListItemControllerAdapter(controller);
                _fullEntities.Add(controllerAdapter);
                AddEntity(controllerAdapter);

                int count = entities.Count;
                for (int i = 0; i < count; i++)
                {
                    RemoteListItemRemotePDAdapter item = new RemoteListItemRemotePDAdapter(entities[i]);
                    _fullEntities.Add(item);
                    AddEntity(item);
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
