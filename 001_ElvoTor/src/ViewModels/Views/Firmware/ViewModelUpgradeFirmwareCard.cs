using ElvoTor.Parameters.Firmwares;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Firmware
{
    /// <summary>
    /// Model of the firmware upgrade card.
    /// </summary>
    public class ViewModelUpgradeFirmwareCard : ViewModelBase
    {
        public ViewModelUpgradeFirmwareCard()
        {
        }

        public UpgradeFirmwareElementType ElementType { get; private set; }

        public override void DeferredConstructor()
        {
            // The setup parameter that the caller added before opening the view.
            ElementType = ParameterManager.GetParameter<UpgradeFirmwareParameter>().ElementType;
        }
    }
}
