/*
 * Parameter carrying the button type that closed a message dialog. One constructor also hands an
 * ID to ParameterBase, while the other relies on the base's parameterless constructor.
 */
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Managers.MessageDialogs.Parameters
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
