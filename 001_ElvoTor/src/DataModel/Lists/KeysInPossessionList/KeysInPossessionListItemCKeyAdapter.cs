using ElvoTor.Types.CKeys;
using System;

namespace ElvoTor.DataModel.Lists.KeysInPossessionList
{
    /// <summary>
    /// Representation of a C-key in the list of keys a person holds; its item type follows the
    /// C-key's role.
    /// </summary>
    public class KeysInPossessionListItemCKeyAdapter : KeysInPossessionListItemAdapter
    {
        private readonly CKey cKey;

        public KeysInPossessionListItemCKeyAdapter(CKey cKey)
        {
            this.cKey = cKey;
            IDSystem = cKey.IDSystem;
            KeysInPossessionListItemType itemType = KeysInPossessionListItemType.NormalCKey;
            if (cKey.Type == CKeyType.Master) itemType = KeysInPossessionListItemType.MasterCKey;
            if (cKey.Type == CKeyType.SubMaster) itemType = KeysInPossessionListItemType.SubmasterCKey;
            ID = new KeysInPossessionListItemID(itemType, cKey.ID);
        }

        public override string Name => cKey.Name;

        public override string Marking => cKey.Marking;

        public override DateTime HandInDateTime => cKey.HandOut?.HandInDateTime ?? DateTime.MinValue;
    }
}
