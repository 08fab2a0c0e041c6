/*
 * Declares Accesses storage per system: listing, create, update, and delete of one entry or of all
 * entries for a system.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IAccessesTransceiver
    {
        ObservableCollection<Accesses> GetAccessesBySystem(int idSystem);

        void CreateAccesses(Accesses accesses);

        void UpdateAccesses(Accesses accesses);

        void DeleteAccessesBySystem(int idSystem);

        void DeleteAccesses(Accesses accesses);
    }
}
