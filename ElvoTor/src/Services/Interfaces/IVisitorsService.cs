/*
 * Declares visitor operations that work on Person objects: listing a system's visitors or those
 * for hand-out, lookup by ID, and create, update and delete.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IVisitorsService
    {
        bool DataLoaded { get; }

        ObservableCollection<Person> GetVisitorsBySystem(int idSystem);

        ObservableCollection<Person> GetVisitorsForHandOut(int idSystem);

        void CreateVisitor(Person visitor);

        void UpdateVisitor(Person person);

        Person GetVisitorByID(int idSystem, int id);

        void DeleteVisitor(Person visitor);
    }
}
