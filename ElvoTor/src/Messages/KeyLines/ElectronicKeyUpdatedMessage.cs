/*
 * Carries the updated ElectronicKey DataModel object; the private setter fixes the reference when
 * the message is built.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class ElectronicKeyUpdatedMessage : MessageBase
    {
        public ElectronicKeyUpdatedMessage(ElectronicKey electronicKey) : base()
        {
            ElectronicKey = electronicKey;
        }

        #region Properties

        public ElectronicKey ElectronicKey { get; private set; }

        #endregion Properties
    }
}
