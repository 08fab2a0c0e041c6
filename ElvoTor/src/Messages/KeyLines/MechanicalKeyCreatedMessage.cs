/*
 * Carries one newly created MechanicalKey, fixed at construction;
 * MultipleMechanicalKeyCreatedMessage holds a list for several keys.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class MechanicalKeyCreatedMessage : MessageBase
    {
        public MechanicalKeyCreatedMessage(MechanicalKey mechanicalKey) : base()
        {
            MechanicalKey = mechanicalKey;
        }

        #region Properties

        public MechanicalKey MechanicalKey { get; private set; }

        #endregion Properties
    }
}
