using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Database access to system keys, their PIN and PUK, and setting a new PIN on a device.
    /// </summary>
    public interface ICLIQAPISystemKeys
    {
        /// <summary>
        /// Get the system key information from database.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="group">System Key group</param>
        /// <param name="uid">System Key UID</param>
        /// <returns>System Key information</returns>
        CLIQAPISystemKeyInformation GetSystemKey(int idSystem, int group, int uid);
        
        /// <summary>
        /// Get the system key PUK from database.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="group">System Key group</param>
        /// <param name="uid">System Key UID</param>
        /// <returns>PUK of the System Key information</returns>
        ProtectedString GetSystemKeyPUK(int idSystem, int group, int uid);

        /// <summary>
        /// Get the system key PIN from database.
        /// </summary>
        /// <param name="idSystem">System ID</param>
        /// <param name="group">System Key group</param>
        /// <param name="uid">System Key UID</param>
        /// <returns>PIN of the System Key information</returns>
        ProtectedString GetSystemKeyPIN(int idSystem, int group, int uid);

        /// <summary>
        /// Set the system key PIN in the device
        /// </summary>
        /// <param name="pdPort">Device port to set the PIN</param>
        /// <param name="newPIN">New PIN to set</param>
        void SetPIN(CLIQAPIPDPort pdPort, ProtectedString newPIN);

        /// <summary>
        /// Disables the system key identified by system, group and uid.
        /// </summary>
        void DisableSystemKey(int idSystem, int group, int uid);
    }
}
