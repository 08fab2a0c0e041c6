using ElvoTor.Types.Accesses;
using System;

namespace ElvoTor.DataModel.SubModel.Accesses
{
    /// <summary>
    /// Identifies the accesses of one key by key type and key ID. Orders by key type first, then
    /// by key ID.
    /// </summary>
    public class AccessesID : IComparable
    {
        public AccessesID(AccessesKeyType keyType, int idKey)
        {
            KeyType = keyType;
            IDKey = idKey;
        }

        public AccessesKeyType KeyType { get; set; }

        public int IDKey { get; set; }

        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            AccessesID other = (AccessesID)obj;

            if (KeyType != other.KeyType) return KeyType < other.KeyType ? -1 : 1;

            return IDKey.CompareTo(other.IDKey);
        }
    }
}
