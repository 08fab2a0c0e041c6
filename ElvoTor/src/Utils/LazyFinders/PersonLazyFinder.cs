/*
 * Fetches a person by system ID and person ID. The persons service is resolved from the service
 * locator on first use and cached in a static field shared by every instance.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class PersonLazyFinder
    {
        private static IPersonsService personService;

        private static IPersonsService PersonService
        {
            get
            {
                if (personService == null)
                {
                    personService = ServiceLocator.Current.GetService<IPersonsService>();
                }
                return personService;
            }
        }

        public Person Get(int idSystem, int idPerson)
        {
            return PersonService.GetPersonByID(idSystem, idPerson);
        }
    }
}
