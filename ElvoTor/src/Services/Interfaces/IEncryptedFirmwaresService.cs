/*
 * Declares per-system storage of EncryptedFirmware: a collection getter, create and update, a
 * lookup by firmware type, and a bulk delete by system.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Types.EncryptedFirmwares;

namespace ElvoTor.Services.Interfaces
{
    public interface IEncryptedFirmwaresService
    {
        bool DataLoaded { get; }

        ObservableCollection<EncryptedFirmware> GetEncryptedFirmwaresBySystem(int idSystem);

        void CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware);

        /// <summary>
        /// Returns a single EncryptedFirmware, so each lookup yields at most one item for a given
        /// type and system.
        /// </summary>
        EncryptedFirmware GetEncryptedFirmwareByType(int idSystem, EncryptedFirmwareType type);

        void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware);

        void DeleteEncryptedFirmwaresBySystem(int idSystem);

        void Reset(int idSystem);
    }
}
