/*
 * Returns a Cylinder for a system ID and cylinder ID by delegating to ICylindersService, which is
 * resolved through ServiceLocator.Current the first time it is needed.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class CylinderLazyFinder
    {
        private static ICylindersService _cylindersService;
        private static ICylindersService CylindersService
        {
            get
            {
                if (_cylindersService == null)
                {
                    _cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }
                return _cylindersService;
            }
        }

        public CylinderLazyFinder() { }

        /// <summary>
        /// Each call goes to the service; only the service reference is cached, not the cylinder.
        /// </summary>
        public Cylinder Get(int idSystem, int idCylinder)
        {
            return CylindersService.GetCylinderByID(idSystem, idCylinder);
        }
    }
}
