/*
 * Persists cylinders per system and, like the cylinder groups contract, shifts positions by
 * idSystem, fromPosition and offset.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICylindersTransceiver
	{
		ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem);

		void CreateCylinder(Cylinder cylinder);

		void UpdateCylinder(Cylinder cylinder);

		void UpdateCylinderExternalID(Cylinder cylinder);

		void DeleteCylindersBySystem(int idSystem);

		void DeleteCylinder(Cylinder cylinder);

		void MoveCylinderPositions(int idSystem, int fromPosition, int offset);

		/// <summary>
		/// Has the same signature as MoveCylinderPositions, so calling the wrong one still
		/// compiles. Choose by the direction the implementation applies.
		/// </summary>
		void MoveCylinderPositionsInversed(int idSystem, int fromPosition, int offset);
	}
}
