/*
 * Fetches a visitor as a Person by system ID and visitor ID. The visitors service is resolved from
 * the service locator on first use and cached in a static field shared by every instance.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class VisitorLazyFinder
    {
        private static IVisitorsService visitorsService;

        private static IVisitorsService VisitorsService
        {
            get
            {
                if (visitorsService == null)
                {
                    visitorsService = ServiceLocator.Current.GetService<IVisitorsService>();
                }
                return visitorsService;
            }
        }

        public Person Get(int idSystem, int idVisitor)
        {
            return VisitorsService.GetVisitorByID(idSystem, idVisitor);
        }
    }
}
