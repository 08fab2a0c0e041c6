/*
 * Reports a deleted mechanical key as its key-list adapter item, unlike the create and update
 * messages, which carry the DataModel MechanicalKey.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class MechanicalKeyDeletedMessage : MessageBase
    {
        public MechanicalKeyDeletedMessage(KeyListItemMechanicalKeyAdapter mechanicalKey) : base()
        {
            MechanicalKey = mechanicalKey;
        }

        #region Properties

        public KeyListItemMechanicalKeyAdapter MechanicalKey { get; private set; }

        #endregion Properties
    }
}
