/*
 * Persistence contract for CLIQ cylinder groups: read all groups of one idSystem as an
 * ObservableCollection, create, update or delete one group, or delete every group of a system.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICLIQCylinderGroupsTransceiver
	{
		ObservableCollection<CLIQCylinderGroup> GetCLIQCylinderGroupsBySystem(int idSystem);

		void CreateCLIQCylinderGroup(CLIQCylinderGroup cylinderGroup);

		void UpdateCLIQCylinderGroup(CLIQCylinderGroup cylinderGroup);

		void DeleteCLIQCylinderGroupsBySystem(int idSystem);

		void DeleteCLIQCylinderGroup(CLIQCylinderGroup cylinderGroup);
	}
}
