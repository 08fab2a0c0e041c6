/*
 * Persists key groups per system. No member deletes a single KeyGroup, only all groups of an
 * idSystem.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IKeyGroupsTransceiver
    {
        ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem);

        void CreateKeyGroup(KeyGroup keyGroup);

        void UpdateKeyGroup(KeyGroup keyGroup);

        void DeleteKeyGroupsBySystem(int idSystem);
    }
}
