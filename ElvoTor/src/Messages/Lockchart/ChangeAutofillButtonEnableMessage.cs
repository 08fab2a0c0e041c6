/*
 * Message carrying one flag for whether the autofill button is enabled, fixed at construction.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class ChangeAutofillButtonEnableMessage : MessageBase
    {
        public ChangeAutofillButtonEnableMessage(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
