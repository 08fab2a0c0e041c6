/*
 * Looks up a CKey by system ID and CKey ID via ICKeysService, which is fetched from
 * ServiceLocator.Current on first use.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;


namespace ElvoTor.Utils.LazyFinders
{
    public class CKeyLazyFinder
    {
        private static ICKeysService _cKeysService;
        private static ICKeysService CKeysService
        {
            get
            {
                // The cache is static and shared by all instances; if the locator returns null the
                // field stays null, so resolution is retried on the next access.
                if (_cKeysService == null)
                {
                    _cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                }
                return _cKeysService;
            }
        }

        public CKeyLazyFinder() { }

        public CKey Get(int idSystem, int idCKey)
        {
            return CKeysService.GetCKeyByID(idSystem, idCKey);
        }
    }
}
