/*
 * Stores encrypted firmwares per system with read-all, create, update and delete of every firmware
 * of an idSystem. There is no single delete.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface IEncryptedFirmwaresTransceiver
	{
		ObservableCollection<EncryptedFirmware> GetEncryptedFirmwaresBySystem(int idSystem);

		void CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware);

		void DeleteEncryptedFirmwaresBySystem(int idSystem);

		void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmware);
	}
}
