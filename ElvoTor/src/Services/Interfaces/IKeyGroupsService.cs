/*
 * Declares per-system access to KeyGroup records: a collection getter, create and update, a getter
 * by KeyLine, and lookups by id, external id or CLIQ group, plus Reset with forceReload.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyGroupsService
    {
        bool DataLoaded { get; }

        ObservableCollection<KeyGroup> GetKeyGroupsBySystem(int idSystem);

        void CreateKeyGroup(KeyGroup keyGroup);

        void UpdateKeyGroup(KeyGroup keyGroup);

        ObservableCollection<KeyGroup> GetKeyGroupsByKeyLine(KeyLine keyLine);

        KeyGroup GetKeyGroupByID(int idSystem, int id);

        KeyGroup GetKeyGroupByExternalID(int idSystem, string externalID);

        /// <summary>
        /// Looks up by a single int CLIQ group and returns one KeyGroup, not a collection.
        /// </summary>
        KeyGroup GetKeyGroupByCLIQGroup(int idSystem, int cliqGroup);

        void Reset(int idSystem, bool forceReload);
    }
}
