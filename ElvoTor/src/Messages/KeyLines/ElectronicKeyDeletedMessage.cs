/*
 * Reports a deleted electronic key as its key-list adapter item, not as the DataModel
 * ElectronicKey that the update message carries.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.KeyLines
{
    public class ElectronicKeyDeletedMessage : MessageBase
    {
        public ElectronicKeyDeletedMessage(KeyListItemElectronicKeyAdapter electronicKey) : base()
        {
            ElectronicKey = electronicKey;
        }

        #region Properties

        /// <summary>
        /// The private setter fixes the reference at construction.
        /// </summary>
        public KeyListItemElectronicKeyAdapter ElectronicKey { get; private set; }

        #endregion Properties
    }
}
