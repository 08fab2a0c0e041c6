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
            ID = new KeysInPossessionListItemID(ItemType(cKey), cKey.ID);
        }

        /// <summary>
        /// The item type of a C-key, which follows its role.
        /// </summary>
        public static KeysInPossessionListItemType ItemType(CKey cKey)
        {
            if (cKey.Type == CKeyType.Master) return KeysInPossessionListItemType.MasterCKey;
            if (cKey.Type == CKeyType.SubMaster) return KeysInPossessionListItemType.SubmasterCKey;
            return KeysInPossessionListItemType.NormalCKey;
        }

        public override string Name => cKey.Name;

        public override string Marking => cKey.Marking;

        public override DateTime HandInDateTime => cKey.HandOut?.HandInDateTime ?? DateTime.MinValue;
    }
}
