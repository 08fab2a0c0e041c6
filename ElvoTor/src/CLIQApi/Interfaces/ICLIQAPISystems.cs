using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// System records in the local database. The common update key methods look only at the
    /// database, not at the devices.
    /// </summary>
    public interface ICLIQAPISystems
    {
        /// <summary>
        /// Get the system information from database.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <returns>System information</returns>
        CLIQAPISystemInformation GetSystemInformation(int idSystem);

        /// <summary>
        /// Update system information in database.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="KCommonUpdateKey">ProtectedBytes</param>
        void UpdateSystemInformation(int idSystem, ProtectedBytes KCommonUpdateKey);

        /// <summary>
        /// Delete system in the database.
        /// </summary>
        /// <param name="idsystem">System ID</param>
        void DeleteSystem(int idsystem);

        /// <summary>
        /// Returns the idSystem by the MKS.
        /// </summary>
        /// <param name="mks">MKS</param>
        /// <returns>ID of system</returns>
        int GetIDSystemByMKS(string mks);

        /// <summary>
        /// The common update key currently set in the database for the given system.
        /// Please note that this method only checks what currenty is set in the database, not what is set on the system.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <returns>True if the common update key for the given system is set, otherwise False</returns>
        bool IsRemoteCommonUpdateKeySet(int idSystem);

        /// <summary>
        /// Updates the current remote common update key in the database.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="kCommonUpdateKey">New remote common update key</param>
        /// <returns>True if the operation succeeds or nothing changed</returns>
        bool SetCommonUpdateKey(int idSystem, ProtectedBytes kCommonUpdateKey);

        /// <summary>
        /// Get the common update key currently set in the database for the given system.
        /// Please note that this method only checks what currenty is set in the database, not what is set on the system.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <returns>Empty array or the remote common update key</returns>
        ProtectedBytes GetCommonUpdateKey(int idSystem);
    }
}
