/*
 * Carries an updated MechanicalKey DataModel object; the private setter fixes the reference when
 * the message is built.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class MechanicalKeyUpdatedMessage : MessageBase
    {
        public MechanicalKeyUpdatedMessage(MechanicalKey mechanicalKey) : base()
        {
            MechanicalKey = mechanicalKey;
        }

        #region Properties

        public MechanicalKey MechanicalKey { get; private set; }

        #endregion Properties
    }
}
