/*
 * Retrieves a RemotePD by system ID and RemotePD ID via IRemotePDsService, which is obtained from
 * ServiceLocator.Current on first use and cached statically.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class RemotePDLazyFinder
    {
        private static IRemotePDsService _remotePDsService;
        private static IRemotePDsService RemotePDsService
        {
            get
            {
                if (_remotePDsService == null)
                {
                    _remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
                }
                return _remotePDsService;
            }
        }

        public RemotePDLazyFinder() { }

        public RemotePD Get(int idSystem, int idRemotePD)
        {
            // Each call is forwarded to the service; the finder keeps only the service reference.
            return RemotePDsService.GetRemotePDByID(idSystem, idRemotePD);
        }
    }
}
