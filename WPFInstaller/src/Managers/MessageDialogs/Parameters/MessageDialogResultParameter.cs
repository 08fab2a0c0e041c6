/*
 * Holds the button that ended a message dialog. The constructor that takes an id passes it to
 * ParameterBase, which lets MessageDialogManager read the result back under the dialog's id.
 */
using WPFInstaller.Managers.MessageDialogs.Types;
using WPFInstaller.Managers.Parameters.DataModel;

namespace WPFInstaller.Managers.MessageDialogs.Parameters
{
    public class MessageDialogResultParameter : ParameterBase
    {
        public MessageDialogResultParameter(MessageDialogButtonType resultButton)
        {
            ResultButton = resultButton;
        }

        public MessageDialogResultParameter(string id, MessageDialogButtonType resultButton) : base(id)
        {
            ResultButton = resultButton;
        }

        public MessageDialogButtonType ResultButton { get; private set; }
    }
}
