/*
 * Persists persons per system. A single person is deleted by idSystem and id rather than by Person
 * object.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IPersonsTransceiver
    {
        ObservableCollection<Person> GetPersonsBySystem(int idSystem);

        void UpdatePerson(Person person);

        void CreatePerson(Person person);

        void DeletePersonByID(int idSystem, int id);

        void DeletePersonsBySystem(int idSystem);
    }
}
