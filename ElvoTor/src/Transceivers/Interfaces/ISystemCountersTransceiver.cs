/*
 * Holds one SystemCounters record per idSystem, fetched and deleted by that id, while create and
 * update take just the object.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface ISystemCountersTransceiver
    {
        void CreateSystemCounters(SystemCounters systemCounters);

        void UpdateSystemCounters(SystemCounters systemCounters);

        SystemCounters GetSystemCountersBySystem(int idSystem);

        void DeleteSystemCountersBySystem(int idSystem);
    }
}
