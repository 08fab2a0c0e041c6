/*
 * Exposes the employees of a system and passes each create, update and delete on to two places:
 * the persons transceiver first, then the shared persons service. Reads come only from the persons
 * service, so this class works on the same person data that the persons service holds.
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
    /// This class provides the service for loading, displaying and handling the employees.
    /// </summary>
    public class EmployeesService : DataServiceBase<Person, int>, IEmployeesService
    {
        private IPersonsTransceiver _Transceiver = null;
        /// <summary>
        /// Resolved from the service locator on first access and kept for later calls; the persons
        /// service below is resolved the same way.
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

        public EmployeesService()
            : base(ListEntityType.Employees)
        {
        }

        public ObservableCollection<Person> GetEmployeesBySystem(int idSystem)
        {
            return this.PersonsService.GetEmployeesBySystem(idSystem);
        }

        /// <summary>
        /// Returns a new collection holding only employees whose status is Active; the collection
        /// from GetEmployeesBySystem is left unchanged, and an empty input gives an empty result.
        /// </summary>
        public ObservableCollection<Person> GetEmployeesForHandOut(int idSystem)
        {
            ObservableCollection<Person> employees = this.GetEmployeesBySystem(idSystem);
            ObservableCollection<Person> activeEmployeeList = new ObservableCollection<Person>();
            foreach (Person employee in employees)
            {
                if (employee.Status == PersonStatus.Active)
                {
                    activeEmployeeList.Add(employee);
                }
            }
            return activeEmployeeList;
        }

        public void CreateEmployee(Person employee)
        {
            // The transceiver is called before the persons service, so if it throws, the persons
            // service is never told about the change.
            this.Transceiver.CreatePerson(employee);
            this.PersonsService.CreatePerson(employee);
        }

        public void UpdateEmployee(Person employee)
        {
            this.Transceiver.UpdatePerson(employee);
            this.PersonsService.UpdatePerson(employee);
        }

        public Person GetEmployeeByID(int idSystem, int id)
        {
            return this.PersonsService.GetPersonByID(idSystem, id);
        }

        public void DeleteEmployee(Person employee)
        {
            // Deletion is addressed by the employee's system ID and ID rather than by passing the
            // object to the transceiver.
            this.Transceiver.DeletePersonByID(employee.IDSystem, employee.ID);
            this.PersonsService.DeletePerson(employee);
        }
    }
}
