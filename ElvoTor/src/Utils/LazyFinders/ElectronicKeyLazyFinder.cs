/*
 * Retrieves an ElectronicKey by system ID and key ID through IElectronicKeysService, which is
 * looked up from ServiceLocator.Current on first access and then reused by every instance.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class ElectronicKeyLazyFinder
    {
        private static IElectronicKeysService _electronicKeysService;
        private static IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null)
                {
                    _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return _electronicKeysService;
            }
        }

        public ElectronicKeyLazyFinder() { }

        public ElectronicKey Get(int idSystem, int idElectronicKey)
        {
            // No result is cached here; each call passes both IDs to the service unchanged.
            return ElectronicKeysService.GetElectronicKeyByID(idSystem, idElectronicKey);
        }
    }
}
