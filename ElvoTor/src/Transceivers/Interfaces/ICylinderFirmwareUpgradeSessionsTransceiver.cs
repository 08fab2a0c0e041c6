/*
 * Stores the cylinder firmware upgrade sessions of a system. A single session is read by idSystem
 * plus its id, the same pair the session items contract uses to read that session's items.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICylinderFirmwareUpgradeSessionsTransceiver
	{
		CylinderFirmwareUpgradeSession GetCylinderFirmwareUpgradeSessionByID(int idSystem, int idCylinderFirmwareUpgradeSession);

		ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem);

		void CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session);

		void DeleteCylinderFirmwareUpgradeSessionsBySystem(int idSystem);
	}
}
