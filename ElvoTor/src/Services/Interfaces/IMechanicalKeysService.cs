/*
 * Declares MechanicalKey data operations. Callers can list a system's keys, the keys held by one
 * person, or the keys under a KeyLine, and fetch one by numeric or external ID. Keys can be
 * created, updated and deleted, and a key's current and earlier key line assignment can be
 * tracked.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IMechanicalKeysService
    {
        bool DataLoaded { get; }

        ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem);

        ObservableCollection<MechanicalKey> GetMechanicalKeysInPossessionBySystem(int idSystem, int idPerson);

        void UpdateMechanicalKey(MechanicalKey mechanicalKey);

        ObservableCollection<MechanicalKey> GetMechanicalKeysByKeyLine(KeyLine keyLine);

        MechanicalKey GetMechanicalKeyByID(int idSystem, int id);

        MechanicalKey GetMechanicalKeyByExternalID(int idSystem, string externalID);

        void CreateMechanicalKey(MechanicalKey mechanicalKey);

        bool WasMechanicalAssignedToKeyLine(int idSystem, int idMechanicalKey, int idKeyLine);

        /// <summary>
        /// Gives back a key line ID as an int for the key passed in.
        /// </summary>
        int GetPreviousAssignedKeyLine(MechanicalKey mechanicalKey);

        /// <summary>
        /// The caller supplies both the from and the to key line IDs along with the system ID.
        /// </summary>
        void ChangeParentKeyLine(int idSystem, MechanicalKey mechanicalKey, int fromIDKeyLine, int toIDKeyLine);

        void RemoveMechanicalKeyFromMemory(MechanicalKey mechanicalKey);

        void DeleteMechanicalKey(MechanicalKey mechanicalKey);

        void Reset(int idSystem, bool forceReload);
    }
}
