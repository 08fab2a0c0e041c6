/*
 * Hands out next IDs per system for fifteen entity kinds, ranging from key lines to cylinder
 * firmware upgrade sessions, plus a cylinder accesses index. Each returns an int for a system ID.
 * DataLoaded and LoadingData are separate flags, and UpdateSystemCounters and Reset take no
 * arguments.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ISystemCountersService
    {
        bool DataLoaded { get; }
        bool LoadingData { get; }

        int GetNextIDKeyLine(int idSystem);
        int GetNextIDMechanicalKey(int idSystem);
        int GetNextIDCylinderGroup(int idSystem);
        int GetNextIDCylinder(int idSystem);
        int GetNextIDElectronicKey(int idSystem);
        int GetNextIDCKey(int idSystem);
        int GetNextIDRemotePD(int idSystem);
        int GetNextIDHandOut(int idSystem);
        int GetNextIDHandIn(int idSystem);
        int GetNextCylinderAccessesIndex(int idSystem);
        int GetNextIDJob(int idSystem);
        int GetNextIDPerson(int idSystem);
        int GetNextIDUser(int idSystem);
        int GetNextIDScheduleTemplate(int idSystem);
        int GetNextIDCylinderFirmwareUpgradeSession(int idSystem);

        /// <summary>
        /// Takes no system ID, unlike every GetNext call above.
        /// </summary>
        void UpdateSystemCounters();
        void Reset();
    }
}
