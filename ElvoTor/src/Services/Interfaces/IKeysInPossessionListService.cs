/*
 * Declares queries for keys held by someone. Each query is keyed by system, person and user IDs
 * and returns adapters for the full list or for the keys to mark as lost, alongside a bool
 * existence check.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeysInPossessionListService
    {
        bool DataLoaded { get; }

        ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionListBySystem(int idSystem, int idPerson, int idUser);

        ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionToMarkAsLostBySystem(int idSystem, int idPerson, int idUser);

        /// <summary>
        /// Parameters come in the order person, user, system; the two list queries take the system
        /// ID first.
        /// </summary>
        bool HasKeysInPossession(int idPerson, int idUser, int idSystem);

        void Reset(int idSystem);
    }
}
