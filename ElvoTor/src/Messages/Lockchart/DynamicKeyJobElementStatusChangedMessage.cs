/*
 * Carries the ElectronicKey whose dynamic key job element status changed; the reference is fixed
 * at construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class DynamicKeyJobElementStatusChangedMessage : MessageBase
    {
        public DynamicKeyJobElementStatusChangedMessage(ElectronicKey dynamicKey) : base()
        {
            DynamicKey = dynamicKey;
        }

        #region Properties

        public ElectronicKey DynamicKey { get; private set; }

        #endregion Properties
    }
}
