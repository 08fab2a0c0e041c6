using WPFInstaller.Managers.MessageDialogs.DataModel;
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Parameters.DataModel;

namespace WPFInstaller.Managers.MessageDialogs.Parameters
{
    /// <summary>
    /// Describes a dialog to show: its kind, text and button set, all fixed once constructed.
    /// </summary>
    public class ShowMessageDialogParameter : ParameterBase
    {
        public ShowMessageDialogParameter(string viewID, MessageDialogType dialogType, string dialogText, MessageDialogButtons buttons) : base(viewID)
        {
            DialogType = dialogType;
            DialogText = dialogText;
            Buttons = buttons;
        }

        public MessageDialogType DialogType { get; private set; }

        public string DialogText { get; private set; }

        public MessageDialogButtons Buttons { get; private set; }
    }
}
