/*
 * Declares firmware version handling for an electronic key.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IFirmwareActions
    {
        void UpdateFirmwareVersionIfNeeded(ElectronicKey electronicKey);
        /// <summary>
        /// Returns an ElectronicKey, unlike UpdateFirmwareVersionIfNeeded, which is void.
        /// </summary>
        ElectronicKey UpdateFirmwareVersion(ElectronicKey electronicKey);        
    }
}
