/*
 * Persists RemotePD records per system with read-all, create, update and system-wide delete only.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IRemotePDsTransceiver
	{
		ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem);

		void CreateRemotePD(RemotePD remotePD);

		void UpdateRemotePD(RemotePD remotePD);

		void DeleteRemotePDsBySystem(int idSystem);
	}
}
