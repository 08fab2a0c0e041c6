using ElvoTor.Types.Keys;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Representation of a ElectronicKey in the list of keys a person holds.
    /// </summary>
    public class KeysInPossessionListItemElectronicKeyAdapter : KeysInPossessionListItemAdapter
    {
        private readonly ElectronicKey key;

        public KeysInPossessionListItemElectronicKeyAdapter(ElectronicKey key)
        {
            this.key = key;
            IDSystem = key.IDSystem;
            ID = new KeysInPossessionListItemID(KeysInPossessionListItemType.ElectronicKey, key.ID);
        }

        public override string Name => key.Name;

        public override string Marking => key.Marking;

        public override KeyStatus Status => key.Status;

        public override DateTime HandInDateTime => key.HandOut?.HandInDateTime ?? DateTime.MinValue;
    }
}
