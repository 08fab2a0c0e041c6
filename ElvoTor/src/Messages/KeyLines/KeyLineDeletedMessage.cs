/*
 * Reports a deleted key line as its key-list adapter item, unlike the create and update messages,
 * which carry a DataModel KeyLine.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class KeyLineDeletedMessage : MessageBase
    {
        public KeyLineDeletedMessage(KeyListItemKeyLineAdapter keyLine) : base()
        {
            KeyLine = keyLine;
        }

        #region Properties

        public KeyListItemKeyLineAdapter KeyLine { get; private set; }

        #endregion Properties
    }
}
