/*
 * Declares hand-in records: a per-system getter, create, a lookup by id, a bulk delete by system,
 * and Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IHandInsService
    {
        bool DataLoaded { get; }

        ObservableCollection<HandIn> GetHandIns(int idSystem);

        void CreateHandIn(HandIn handIn);

        HandIn GetHandInByID(int idSystem, int id);

        void DeleteHandInsBySystem(int idSystem);

        void Reset(int idSystem);
    }
}
