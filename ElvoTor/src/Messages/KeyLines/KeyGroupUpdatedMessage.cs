/*
 * Carries an updated KeyGroup; the constructor fixes the reference through a private setter.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class KeyGroupUpdatedMessage : MessageBase
    {
        public KeyGroupUpdatedMessage(KeyGroup keyGroup) : base()
        {
            KeyGroup = keyGroup;
        }

        #region Properties

        public KeyGroup KeyGroup { get; private set; }

        #endregion Properties
    }
}
