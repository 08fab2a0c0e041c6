/*
 * Carries an updated MechanicalKey with the IDs of its old and new key lines, in the same shape as
 * CylinderUpdatedForLockchartMessage.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Lockchart
{
    public class MechanicalKeyUpdatedForLockchartMessage : MessageBase
    {
        public MechanicalKeyUpdatedForLockchartMessage(MechanicalKey mechanicalKey, int idOldKeyLine, int idNewKeyLine) : base()
        {
            MechanicalKey = mechanicalKey;
            IDOldKeyLine = idOldKeyLine;
            IDNewKeyLine = idNewKeyLine;
        }

        #region Properties

        /// <summary>
        /// Internal setters limit later changes to same-assembly code; the constructor stores both
        /// IDs as given, even when they are equal.
        /// </summary>
        public MechanicalKey MechanicalKey { get; internal set; }
        public int IDOldKeyLine { get; internal set; }
        public int IDNewKeyLine { get; internal set; }

        #endregion Properties
    }
}
