/*
 * Returns the SystemData for one system ID from ISystemsService, which is resolved from
 * ServiceLocator.Current on first access and then reused by all instances.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class SystemDataLazyFinder
    {
        private static ISystemsService _systemsService;
        private static ISystemsService SystemsService
        {
            get
            {
                if (_systemsService == null)
                {
                    _systemsService = ServiceLocator.Current.GetService<ISystemsService>();
                }
                return _systemsService;
            }
        }

        public SystemDataLazyFinder() { }

        /// <summary>
        /// Unlike the other finders, this one needs only the system ID.
        /// </summary>
        public SystemData Get(int idSystem)
        {
            return SystemsService.GetSystemByID(idSystem);
        }
    }
}
