/*
 * Persists mechanical keys per system and, like the electronic keys contract, checks whether a
 * person holds any such key. That check takes idPerson before idSystem.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IMechanicalKeysTransceiver
	{
		ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem);

		void CreateMechanicalKey(MechanicalKey mechanicalKey);

		void UpdateMechanicalKey(MechanicalKey mechanicalKey);

		void DeleteMechanicalKeysBySystem(int idSystem);

		bool HasMechanicalKeysInPossessionByPerson(int idPerson, int idSystem);

		void DeleteMechanicalKey(MechanicalKey mechanicalKey);
	}
}
