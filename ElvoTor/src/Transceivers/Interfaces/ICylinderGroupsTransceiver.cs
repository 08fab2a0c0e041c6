/*
 * CRUD contract for the cylinder groups of a system, plus a bulk shift of their positions.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICylinderGroupsTransceiver
	{
		ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem);

		void CreateCylinderGroup(CylinderGroup cylinderGroup);

		void UpdateCylinderGroup(CylinderGroup cylinderGroup);

		void DeleteCylinderGroupsBySystem(int idSystem);

		void DeleteCylinderGroup(CylinderGroup cylinderGroup);

		/// <summary>
		/// Takes a start position and an offset instead of a CylinderGroup, so it acts on positions
		/// within the idSystem rather than on one group.
		/// </summary>
		void MoveCylinderGroupPositions(int idSystem, int fromPosition, int offset);
	}
}
