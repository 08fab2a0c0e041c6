/*
 * Stores one CLIQ sec info string per idSystem, which is read, created, replaced or deleted by
 * that id alone.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICLIQSecInfoTransceiver
	{
		string GetCLIQSecInfoBySystem(int idSystem);

       void CreateCLIQSecInfo(int idSystem, string cliqSecInfo);

		void UpdateCLIQSecInfo(int idSystem, string newCLIQSecInfo);

		void DeleteCLIQSecInfoBySystem(int idSystem);
	}
}
