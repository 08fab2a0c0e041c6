/*
 * Carries the ElectronicKey detected in the key list; a private setter fixes the reference at
 * construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{

    public class KeyDetectedInKeyListMessage : MessageBase
    {
        public KeyDetectedInKeyListMessage(ElectronicKey key) : base()
        {
            Key = key;
        }

        #region Properties

        public ElectronicKey Key { get; private set; }

        #endregion Properties
    }
}
