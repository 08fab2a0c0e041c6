/*
 * Carries a newly created KeyLine; the private setter fixes the reference at construction.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class KeyLineCreatedMessage : MessageBase
    {
        public KeyLineCreatedMessage(KeyLine keyLine) : base()
        {
            KeyLine = keyLine;
        }

        #region Properties

        public KeyLine KeyLine { get; private set; }

        #endregion Properties
    }
}
