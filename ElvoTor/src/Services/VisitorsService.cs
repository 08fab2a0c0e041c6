/*
 * Exposes the visitors of a system and forwards their create, update and delete calls to the
 * persons transceiver and then to the shared persons service, which also serves every read. It
 * follows the same pattern as the employee service, with visitor queries and its own list entity
 * type in place of the employee ones.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Services.Base;
using ElvoTor.Types.UI;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Services
{
    /// <summary>
    /// This class provides the service for loading, displaying and handling the visitors.
    /// </summary>
    public class VisitorsService : DataServiceBase<Person, int>, IVisitorsService
    {
        private IPersonsTransceiver _Transceiver = null;
        /// <summary>
        /// Resolved from the service locator on first access; the persons service below is resolved
        /// the same way.
        /// </summary>
        private IPersonsTransceiver Transceiver
        {
            get
            {
                if (this._Transceiver == null)
                {
                    this._Transceiver = ServiceLocator.Current.GetService<IPersonsTransceiver>();
                }
                return this._Transceiver;
            }
        }

        private IPersonsService _PersonsService = null;
        private IPersonsService PersonsService
        {
            get
            {
                if (this._PersonsService == null)
                {
                    this._PersonsService = ServiceLocator.Current.GetService<IPersonsService>();
                }
                return this._PersonsService;
            }
        }

        public VisitorsService()
            : base(ListEntityType.Visitors)
        {
        }

        public ObservableCollection<Person> GetVisitorsBySystem(int idSystem)
        {
            return this.PersonsService.GetVisitorsBySystem(idSystem);
        }

        /// <summary>
        /// Copies only visitors whose status is Active into a new collection; for example, three
        /// visitors of which one is inactive give a collection of two.
        /// </summary>
        public ObservableCollection<Person> GetVisitorsForHandOut(int idSystem)
        {
            ObservableCollection<Person> visitors = this.GetVisitorsBySystem(idSystem);
            ObservableCollection<Person> activeVisitorList = new ObservableCollection<Person>();
            foreach (Person visitor in visitors)
            {
                if (visitor.Status == PersonStatus.Active)
                {
                    activeVisitorList.Add(visitor);
                }
            }
            return activeVisitorList;
        }

        public void CreateVisitor(Person visitor)
        {
            // If the transceiver call throws, the persons service is not called, so its person
            // data does not get ahead of the stored data.
            this.Transceiver.CreatePerson(visitor);
            this.PersonsService.CreatePerson(visitor);
        }

        public void UpdateVisitor(Person visitor)
        {
            this.Transceiver.UpdatePerson(visitor);
            this.PersonsService.UpdatePerson(visitor);
        }

        public Person GetVisitorByID(int idSystem, int id)
        {
            return this.PersonsService.GetPersonByID(idSystem, id);
        }

        public void DeleteVisitor(Person visitor)
        {
            // Addressed by the visitor's system ID and ID; only after this succeeds is the persons
            // service given the visitor to delete.
            this.Transceiver.DeletePersonByID(visitor.IDSystem, visitor.ID);
            this.PersonsService.DeletePerson(visitor);
        }
    }
}
