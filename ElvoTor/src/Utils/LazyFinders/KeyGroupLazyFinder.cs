/*
 * Returns a KeyGroup for a system ID and key group ID using IKeyGroupsService, which is resolved
 * lazily from ServiceLocator.Current into a static field.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class KeyGroupLazyFinder
    {
        private static IKeyGroupsService _keyGroupsService;
        private static IKeyGroupsService KeyGroupsService
        {
            get
            {
                // Resolution happens on the first Get across all instances and is repeated only
                // while the field is still null.
                if (_keyGroupsService == null)
                {
                    _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }
                return _keyGroupsService;
            }
        }

        public KeyGroupLazyFinder() { }

        public KeyGroup Get(int idSystem, int idKeyGroup)
        {
            return KeyGroupsService.GetKeyGroupByID(idSystem, idKeyGroup);
        }
    }
}
