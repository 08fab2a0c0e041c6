/*
 * Counts the keys of one system by adding the sizes of its mechanical-key list and its
 * electronic-key list, with both services resolved from the service locator on every call.
 */
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Keys
{
    public class KeyAccounter
    {
        public int AccountRealKeys(int idSystem)
        {
            IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();

            return mechanicalKeysService.GetMechanicalKeysBySystem(idSystem).Count + electronicKeysService.GetElectronicKeysBySystem(idSystem).Count;
        }


    }
}
