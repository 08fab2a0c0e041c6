/*
 * Records hand-ins per system with no update or single delete. One hand-in is fetched by idSystem
 * plus id.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IHandInsTransceiver
	{
		ObservableCollection<HandIn> GetHandInsBySystem(int idSystem);

		void CreateHandIn(HandIn handIn);

		void DeleteHandInsBySystem(int idSystem);

		HandIn GetHandInByID(int idSystem, int id);
	}
}
