/*
 * Persists hand-outs per system. Unlike hand-ins they can be updated, and one is fetched by
 * idSystem plus id.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IHandOutsTransceiver
	{
		ObservableCollection<HandOut> GetHandOutsBySystem(int idSystem);

		void UpdateHandOut(HandOut handOut);

		void CreateHandOut(HandOut handOut);

		void DeleteHandOutsBySystem(int idSystem);

		HandOut GetHandOutByID(int idSystem, int id);
	}
}
