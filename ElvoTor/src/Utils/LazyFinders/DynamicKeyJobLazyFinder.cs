/*
 * Fetches a dynamic key Job by system ID and job ID from IDynamicKeyJobsService, which is resolved
 * through ServiceLocator.Current once and kept in a static field shared by all instances.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class DynamicKeyJobLazyFinder
    {
        private static IDynamicKeyJobsService _dynamicKeyJobsService;
        private static IDynamicKeyJobsService DynamicKeyJobsService
        {
            get
            {
                // A null resolution is not kept, so the next access tries again.
                if (_dynamicKeyJobsService == null)
                {
                    _dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
                }
                return _dynamicKeyJobsService;
            }
        }

        public DynamicKeyJobLazyFinder() { }

        public Job Get(int idSystem, int idJob)
        {
            return DynamicKeyJobsService.GetDynamicKeyJobByID(idSystem, idJob);
        }
    }
}
