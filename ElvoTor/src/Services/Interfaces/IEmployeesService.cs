/*
 * Declares employee access as Person records: per-system getters, one restricted to hand-out use,
 * a lookup by id, and create, update and delete. Unlike most services here it has no Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IEmployeesService
    {
        bool DataLoaded { get; }

        ObservableCollection<Person> GetEmployeesBySystem(int idSystem);

        ObservableCollection<Person> GetEmployeesForHandOut(int idSystem);

        void UpdateEmployee(Person person);

        Person GetEmployeeByID(int idSystem, int id);

        void CreateEmployee(Person employee);

        void DeleteEmployee(Person employee);
    }
}
