/*
 * Reads the firmware version of the key on the key port and saves it on the ElectronicKey through
 * the electronic keys service. UpdateFirmwareVersionIfNeeded reads the device only when no version
 * is stored yet, and it logs failures instead of throwing. UpdateFirmwareVersion always reads the
 * device, also derives the ASIC version, and lets any exception reach the caller.
 */
using ElvoTor.Utils;
using System;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Logs;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;

namespace ElvoTor.Actions
{
    public class FirmwareActions : ActionsBase, IFirmwareActions
    {

        public void UpdateFirmwareVersionIfNeeded(ElectronicKey electronicKey)
        {
            CLIQFirmwareUtils firmwareUtils = new CLIQFirmwareUtils();
            // A key that already has a version returns here, so the device is read only for keys
            // without one.
            if (!firmwareUtils.IsFirmwareVersionEmpty(electronicKey.FirmwareVersion)) return;

            IElectronicKeysService ekService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            try
            {
                // If the read throws, the key keeps its empty version and is not saved, and the
                // exception is only logged.
                FirmwareVersion firmwareVersion = cliqApi.Information.ReadFirmwareVersion(CLIQAPIPDPort.Key);
                electronicKey.FirmwareVersion = firmwareVersion;
                ekService.UpdateElectronicKey(electronicKey);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
            }
        }

        public ElectronicKey UpdateFirmwareVersion(ElectronicKey electronicKey)
        {
            IElectronicKeysService ekService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICLIQAPI cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
            FirmwareVersion firmwareVersion = cliqApi.Information.ReadFirmwareVersion(CLIQAPIPDPort.Key);
            electronicKey.FirmwareVersion = firmwareVersion;
            // A major version below 10 gives ASIC 1, and any other gives 2; for example, major 9
            // gives 1 and major 12 gives 2.
            electronicKey.ASICVersion = (byte)(firmwareVersion.Major < 10 ? 1 : 2);
            ekService.UpdateElectronicKey(electronicKey);
            return electronicKey;
        }
    }
}
