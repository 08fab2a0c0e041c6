using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for the CKey lists
    /// <para>
    /// Contains a list of ckeys indexed by an ckey set id and ckey id.
    /// </para>
    /// </summary>
    public interface ICKeysService
    {
        /// <summary>
        /// Shows whether the cached CKey list for a system has been filled from the database.
        /// </summary>
        bool DataLoaded { get; }

        /// <summary>
        /// Looks the key up in the database; the method at the end of this interface does the same
        /// lookup in memory.
        /// </summary>
        CKey GetCKeyInDatabaseByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID);

        /// <summary>Get all the ckeys of the specified system.</summary>
        /// <param name="idSystem">The specified system's  id.</param>
        /// <returns>A list with all the system's ckeys.</returns>
        ObservableCollection<CKey> GetCKeysBySystem(int idSystem);

        /// <summary>Get list of CKeys to select for a new hand out</summary>
        /// <param name="idSystem">System id</param>
        ObservableCollection<CKey> GetCKeysForHandOut(int idSystem);

        /// <summary>Get list of CKeys to select for a new hand in</summary>
        /// <param name="idSystem">System id</param>
        ObservableCollection<CKey> GetCKeysForHandIn(int idSystem);

        /// <summary>Gets the CKeys the person has in possession</summary>
        /// <param name="idSystem">System id</param>
        /// <param name="idPerson">person id</param>
        ObservableCollection<CKey> GetCKeysForHandIn(int idSystem, int idPerson);

        /// <summary>Get list of CKeys that are unlocked in the specified system for showing the person's hand out</summary>
        /// <param name="idSystem">The specified system's ID</param>
        /// <param name="idPerson">person ID</param>
        ObservableCollection<CKey> GetCKeysInPossessionBySystem(int idSystem, int idPerson);

        /// <summary>Creates an CKey in the specified system with the specified properties.</summary>
        void CreateCKey(CKey cKey);

        /// <summary>Updates the specified CKey.</summary>
        /// <param name="cKey">The CKey to be updated.</param>
        void UpdateCKey(CKey cKey);

        /// <summary>Gets the CKey of the specified system and CKey with the specified ID.</summary>
        /// <param name="idSystem">The specified system's ID</param>
        /// <param name="idCKey">CKey ID</param>
        /// <returns>
        /// The CKey with the specified properties.
        /// </returns>
        CKey GetCKeyByID(int idSystem, int idCKey);

        /// <summary>Gets the CKey of the specified system with the specified External ID</summary>
        /// <param name="idSystem">The specified system's ID</param>
        /// <param name="externalIDCKey">CKey External ID</param>
        /// <returns> The CKey with the specified properties.</returns>
        CKey GetCKeyByExternalID(int idSystem, string externalIDCKey);

        /// <summary>Changes the status of the CKey as Locked</summary>
        /// <param name="cKey">The CKey which will change the status in database and in memory.</param>
        void LockCKey(CKey cKey);

        /// <summary>Changes the status of the CKey as Unlocked</summary>
        /// <param name="cKey">The CKey which will change the status in database and in memory.</param>
        void UnlockCKey(CKey cKey);

        /// <summary>Changes the status of the CKey as Disabled</summary>
        /// <param name="cKey">The CKey which will change the status in database and in memory.</param>
        void DisableCKey(CKey cKey);

        /// <summary>Clears the current list of systems and reloads it from the database if forced.</summary>
        /// <param name="idSystem">The id system.</param>
        void Reset(int idSystem);

        /// <summary>Loads the CKeylist from the Database.</summary>
        /// <param name="idSystem">The id system.</param>
        void LoadAllCKeys(int idSystem);

        /// <summary>
        /// Looks the key up by its group and uid in the loaded list, so LoadAllCKeys must have run
        /// first.
        /// </summary>
        CKey GetCKeyByCLIQOIdentity(int idSystem, int group, int uid);
    }
}
