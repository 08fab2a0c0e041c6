/*
 * Carries an updated KeyLine DataModel object; the private setter fixes it at construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class KeyLineUpdatedMessage : MessageBase
    {
        public KeyLineUpdatedMessage(KeyLine keyLine) : base()
        {
            KeyLine = keyLine;
        }

        #region Properties

        public KeyLine KeyLine { get; private set; }

        #endregion Properties
    }
}
