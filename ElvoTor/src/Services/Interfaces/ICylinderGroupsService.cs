/*
 * Declares per-system management of CylinderGroup records: an ObservableCollection getter, a
 * count, create, update, delete, a lookup by id, name-existence checks and position shifting.
 * Reset takes a forceReload flag alongside the system id.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{
    public interface ICylinderGroupsService
    {
        bool DataLoaded { get; }

        ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem);

        int CountCylinderGroups(int idSystem);

        void CreateCylinderGroup(CylinderGroup cylinderGroup);

        void UpdateCylinderGroup(CylinderGroup cylinderGroup);

        CylinderGroup GetCylinderGroupByID(int idSystem, int idCylinderGroup);

        void DeleteCylinderGroup(CylinderGroup cylinderGroup);

        bool ExistsCylinderGroupName(int idSystem, string nameToCheck);

        /// <summary>
        /// Overload keyed by a CylinderGroup instead of a system id; since int cannot be null, a
        /// null first argument binds to this overload.
        /// </summary>
        bool ExistsCylinderGroupName(CylinderGroup cylinderGroup, string nameToCheck);

        /// <summary>
        /// The DB and in-memory variants take the same idSystem, fromPosition and offset and are
        /// separate calls; neither signature runs the other.
        /// </summary>
        void MoveCylinderGroupPositionsInDB(int idSystem, int fromPosition, int offset);

        void MoveCylinderGroupPositionsInMemory(int idSystem, int fromPosition, int offset);

        void Reset(int idSystem, bool forceReload);
    }
}
