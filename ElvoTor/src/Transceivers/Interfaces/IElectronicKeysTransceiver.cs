/*
 * Persists electronic keys per system and answers whether a person holds any key in that system.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IElectronicKeysTransceiver
	{
		ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem);

		void CreateElectronicKey(ElectronicKey electronicKey);

		void UpdateElectronicKey(ElectronicKey electronicKey);

		void DeleteElectronicKeysBySystem(int idSystem);

		void DeleteElectronicKey(ElectronicKey electronicKey);

		bool HasElectronicKeysInPossessionByPerson(int idPerson, int idSystem);

      /// <summary>
      /// Unlike the other members, takes neither an idSystem nor an ElectronicKey, only a flag and
      /// an end date.
      /// </summary>
      void UpdateRevalidationEnabledDefaultValue(bool revalidable, System.DateTime endRevalidation);
   }
}
