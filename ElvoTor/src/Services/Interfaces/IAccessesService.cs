using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using ElvoTor.Types.Accesses;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for the access list of keys.
    /// <para>
    /// It contains the list of accesses of each key indexed by id of a key line, mechanical key or cylinder.
    /// </para>
    /// </summary>
    public interface IAccessesService
    {
        /// <summary>
        /// False until the accesses have been loaded; the other members depend on that load.
        /// </summary>
        bool DataLoaded { get; }
        /// <summary>Gets the access list for a system</summary>
        /// <param name="idSystem">The id system.</param>
        /// <returns></returns>
        ObservableCollection<Accesses> GetAccessesBySystem(int idSystem);

        /// <summary>Creates the accesses for the specified key of the specified system.</summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="keyType">Type of the key.</param>
        /// <param name="idKey">The id key.</param>
        /// <returns></returns>
        Accesses CreateAccesses(int idSystem, AccessesKeyType keyType, int idKey);

        /// <summary>Updates the specified accesses.</summary>
        /// <param name="accesses">The accesses to update.</param>
        void UpdateAccesses(Accesses accesses);

        /// <summary>Gets the accesses of the specified key.</summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="keyType">Type of the key.</param>
        /// <param name="idKey">The id key.</param>
        /// <returns></returns>
        Accesses GetAccessesByID(int idSystem, AccessesKeyType keyType, int idKey);

        /// <summary>Removes the specified accesses.</summary>
        /// <param name="accesses">The accesses to remove.</param>
        void DeleteAccesses(Accesses accesses);

        /// <summary>Clears the current list of access points of the system and reloads it from the database if forced.</summary>
        /// <param name="idSystem">The id system.</param>
        /// <param name="forceReload">it forces to reload information from the database.</param>
        void Reset(int idSystem, bool forceReload);
    }
}
