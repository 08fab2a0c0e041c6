/*
 * Stores the items of cylinder firmware upgrade sessions. Items are read per session within a
 * system but deleted only system-wide.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel.CylinderFirmwareUpgrade;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICylinderFirmwareUpgradeSessionItemsTransceiver
	{
		ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(int idSystem, int idSession);

		/// <summary>
		/// Returns a CylinderFirmwareUpgradeSessionItem rather than void, handing an item back to
		/// the caller after creation.
		/// </summary>
		CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item);

		void DeleteCylinderFirmwareUpgradeSessionItemsBySystem(int idSystem);
	}
}
