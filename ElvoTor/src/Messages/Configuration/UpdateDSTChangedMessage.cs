/*
 * Carries the new DST-update flag as the only payload of this MessageBase subclass.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Configuration
{
    public class UpdateDSTChangedMessage : MessageBase
    {
        public UpdateDSTChangedMessage(bool updateDSTEnabled) : base()
        {
            UpdateDSTEnabled = updateDSTEnabled;
        }

        #region Properties

        /// <summary>
        /// The constructor sets it; the internal setter lets only code in the same assembly change
        /// it afterwards.
        /// </summary>
        public bool UpdateDSTEnabled { get; internal set; }

        #endregion Properties
    }
}
