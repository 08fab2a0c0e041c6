/*
 * Declares Person data per system. Callers can list all persons, only employees or only visitors,
 * and fetch one by ID or by person number. Persons can be created, updated and deleted, and the
 * interface also offers report filtering and data-mode switching.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IPersonsService
    {
        bool DataLoaded { get; }

        ObservableCollection<Person> GetPersonFilterForReport();

        void SetDataMode(ObservableCollection<Person> baseList, bool filtered);

        ObservableCollection<Person> GetPersonsBySystem(int idSystem);

        ObservableCollection<Person> GetEmployeesBySystem(int idSystem);

        ObservableCollection<Person> GetVisitorsBySystem(int idSystem);

        void UpdatePerson(Person person);

        void CreatePerson(Person person);

        void DeletePerson(Person person);

        Person GetPersonByID(int idSystem, int idPerson);

        bool ExistsPersonNumber(int idSystem, string personNumber);

        /// <summary>
        /// This overload also takes a person ID, beside the two-argument form above.
        /// </summary>
        bool ExistsPersonNumber(int idSystem, string personNumber, int idPerson);

        Person GetPersonByNumber(int idSystem, string personNumber);

        void Reset(int idSystem);
    }
}
