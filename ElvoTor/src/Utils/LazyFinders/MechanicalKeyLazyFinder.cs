/*
 * Fetches a MechanicalKey by system ID and key ID from IMechanicalKeysService, which is resolved
 * through ServiceLocator.Current only when first needed and shared across instances through a
 * static field.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class MechanicalKeyLazyFinder
    {
        private static IMechanicalKeysService _mechanicalKeysService;
        private static IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                // While the field is null, every access asks the locator again.
                if (_mechanicalKeysService == null)
                {
                    _mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }
                return _mechanicalKeysService;
            }
        }

        public MechanicalKeyLazyFinder() { }

        public MechanicalKey Get(int idSystem, int idMechanicalKey)
        {
            return MechanicalKeysService.GetMechanicalKeyByID(idSystem, idMechanicalKey);
        }
    }
}
