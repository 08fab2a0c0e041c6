/*
 * Declares per-system access to Cylinder records: a collection getter and count, create, update
 * and delete, removal from memory only, position shifting in the DB and in memory, and lookups by
 * id, CLIQ group and UID, or external id. Further members move a cylinder between groups, list
 * cylinders by group or ungrouped, and query past group assignments.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylindersService
    {
        bool DataLoaded { get; }

        ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem);

        int CountCylinders(int idSystem);

        void CreateCylinder(Cylinder cylinder);

        void UpdateCylinder(Cylinder cylinder);

        void DeleteCylinder(Cylinder cylinder);

        void RemoveCylinderFromMemory(Cylinder cylinder);

        void MoveCylinderPositionsInDB(int idSystem, int fromPosition, int offset);

        void MoveCylinderPositionsInMemory(int idSystem, int fromPosition, int offset);

        /// <summary>
        /// Same parameters as MoveCylinderPositionsInDB, so picking the wrong one of the pair still
        /// compiles.
        /// </summary>
        void MoveCylinderPositionsInDBInversed(int idSystem, int fromPosition, int offset);

        Cylinder GetCylinderByID(int idSystem, int idCylinder);

        /// <summary>
        /// cliqGroup and cliqUID are both ints after idSystem, so swapping them still compiles.
        /// </summary>
        Cylinder GetCylinderByCLIQIdentity(int idSystem, int cliqGroup, int cliqUID);

        Cylinder GetCylinderByExternalID(int idSystem, string externalID);

        void ChangeParentCylinderGroup(int idSystem, Cylinder cylinder, int fromIDCylinderGroup, int toIDCylinderGroup);

        ObservableCollection<Cylinder> GetCylindersByCylinderGroup(CylinderGroup cylinderGroup);

        bool WasCylinderAssignedToCylinderGroup(int idSystem, int idCylinder, int idCylinderGroup);

        /// <summary>
        /// Returns a group id as an int rather than a CylinderGroup.
        /// </summary>
        int GetPreviousAssignedCylinderGroup(Cylinder cylinder);

        ObservableCollection<Cylinder> GetUngroupedCylinders(int idSystem);

        void Reset(int idSystem, bool forceReload);
    }
}
