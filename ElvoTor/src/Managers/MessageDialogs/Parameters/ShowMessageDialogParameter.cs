/*
 * Bundles everything needed to show a message dialog. The view ID is passed to ParameterBase, and
 * the parameter also holds the dialog type, the text, the prepared button set and a hidden
 * shortcut. All values are set once in a constructor and exposed read-only.
 */
using ElvoTor.Managers.MessageDialogs.DataModel;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Others;

namespace ElvoTor.Managers.MessageDialogs.Parameters
{
    public class ShowMessageDialogParameter : ParameterBase
    {
        public ShowMessageDialogParameter(string viewID, MessageDialogType dialogType, string dialogText, MessageDialogButtons buttons) : base(viewID)
        {
            DialogType = dialogType;
            DialogText = dialogText;
            Buttons = buttons;
            // Without an explicit shortcut the parameter carries HiddenShortcut.None, so the
            // shorter constructor needs no extra argument.
            HiddenShortcut = HiddenShortcut.None;
        }

        public ShowMessageDialogParameter(string viewID, MessageDialogType dialogType, string dialogText, MessageDialogButtons buttons, HiddenShortcut hiddenShortcut) : base(viewID)
        {
            DialogType = dialogType;
            DialogText = dialogText;
            Buttons = buttons;
            HiddenShortcut = hiddenShortcut;
        }

        public MessageDialogType DialogType { get; private set; }

        public string DialogText { get; private set; }

        public MessageDialogButtons Buttons { get; private set; }

        public HiddenShortcut HiddenShortcut { get; private set; }
    }
}
