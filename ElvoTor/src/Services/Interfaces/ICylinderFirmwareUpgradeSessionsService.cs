/*
 * Declares per-system access to cylinder firmware upgrade sessions: a collection getter, a creator
 * that returns nothing, a lookup by system and session id, and Reset by system id.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderFirmwareUpgradeSessionsService
    {
        ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem);

        void CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session);

        CylinderFirmwareUpgradeSession GetCylinderFirmwareUpgradeSessionByID(int idSystem, int idCylinderFirmwareUpgradeSession);

        void Reset(int idSystem);
    }
}
