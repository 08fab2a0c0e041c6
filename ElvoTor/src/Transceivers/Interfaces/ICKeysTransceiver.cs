/*
 * Declares CKey storage per system. Callers can look one up by cliqGroup and cliqUID or by ID,
 * list them, create and update them, delete all for a system, and check possession by user.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface ICKeysTransceiver
    {
        CKey GetCKeyByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID);

        CKey GetCKeyByID(int idSystem, int idCKey);

        ObservableCollection<CKey> GetCKeysBySystem(int idSystem);

        void CreateCKey(CKey cKey);

        void UpdateCKey(CKey cKey);

        void DeleteCKeysBySystem(int idSystem);

        /// <summary>
        /// The user ID comes before the system ID here, unlike the other members.
        /// </summary>
        bool HasCKeysInPossessionByUser(int idUser, int idSystem);
    }
}
