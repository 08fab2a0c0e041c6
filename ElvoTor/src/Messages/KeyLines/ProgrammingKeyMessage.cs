/*
 * Carries a single flag about a programming key; the private setter fixes it at construction.
 */
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class ProgrammingKeyMessage : MessageBase
    {
        public ProgrammingKeyMessage(bool programmingKey) : base()
        {
            ProgrammingKey = programmingKey;
        }

        #region Properties

        public bool ProgrammingKey { get; private set; }

        #endregion Properties
    }
}
