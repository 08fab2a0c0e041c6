/*
 * Declares per-system access to ElectronicKey records: getters for all keys, keys held by a
 * person, lost or broken keys, revalidable keys and keys by key group, plus lookups by id, CLIQ
 * identity or external id. Create, update, delete, UpdateEntity and Reset complete the set, along
 * with a bulk revalidation default update.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IElectronicKeysService
    {
        bool DataLoaded { get; }

        ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem);

        /// <summary>
        /// Filters by idSystem and idPerson, both ints, so swapped arguments still compile.
        /// </summary>
        ObservableCollection<ElectronicKey> GetElectronicKeysInPossessionBySystem(int idSystem, int idPerson);

        ObservableCollection<ElectronicKey> GetLostBrokenElectronicKeysBySystem(int idSystem);

        void UpdateElectronicKey(ElectronicKey electronicKey);

        void CreateElectronicKey(ElectronicKey electronicKey);

        ObservableCollection<ElectronicKey> GetElectronicKeysByKeyGroup(KeyGroup keyGroup);

        ElectronicKey GetElectronicKeyByID(int idSystem, int id);

        ElectronicKey GetElectronicKeyByCLIQOIdentity(int idSystem, int group, int uid);

        ElectronicKey GetElectronicKeyByExternalID(int idSystem, string externalID);

        void Reset(int idSystem, bool forceReload);

        void UpdateEntity(ElectronicKey electronicKey);

        void DeleteElectronicKey(ElectronicKey electronicKey);

        ObservableCollection<ElectronicKey> GetRevalidableElectronicKeysBySystem(int idSystem);

        /// <summary>
        /// idSystem sits between revalidable and endRevalidation, unlike the other members here,
        /// which put it first.
        /// </summary>
        void UpdateRevalidationEnabledDefaultValue(bool revalidable, int idSystem, System.DateTime endRevalidation);
    }
}
