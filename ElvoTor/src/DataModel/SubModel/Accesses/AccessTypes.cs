using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.DataModel.SubModel.Accesses
{
    /// <summary>
    /// The access of one key on one lock index: side A and side B. A value type, so a copy read
    /// with GetAccess can be changed and written back with SetAccess. A single access uses side A
    /// only (B is None).
    /// </summary>
    public struct AccessTypes
    {
        public AccessTypes(AccessType a, AccessType b)
        {
            A = a;
            B = b;
        }

        public AccessType A { get; set; }

        public AccessType B { get; set; }

        public static AccessTypes Get(AccessType a)
        {
            return new AccessTypes(a, AccessType.None);
        }

        public static AccessTypes Get(AccessType a, AccessType b)
        {
            return new AccessTypes(a, b);
        }

        /// <summary>
        /// A copy of the given access with the given side (A, B or both) set to the type.
        /// </summary>
        public static AccessTypes Get(AccessTypes access, LockchartAccessSide side, AccessType type)
        {
            if ((side & LockchartAccessSide.A) != 0) { access.A = type; }
            if ((side & LockchartAccessSide.B) != 0) { access.B = type; }
            return access;
        }

        public static AccessTypes GetEmpty()
        {
            return new AccessTypes(AccessType.None, AccessType.None);
        }

        /// <summary>
        /// True only when both sides are None.
        /// </summary>
        public bool IsEmpty()
        {
            return A == AccessType.None && B == AccessType.None;
        }

        /// <summary>
        /// Only side B is checked, so an access with both sides None also counts as single.
        /// </summary>
        public bool IsSingle()
        {
            return B == AccessType.None;
        }

        public static bool operator ==(AccessTypes x, AccessTypes y)
        {
            return x.A == y.A && x.B == y.B;
        }

        public static bool operator !=(AccessTypes x, AccessTypes y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            return obj is AccessTypes other && this == other;
        }

        public override int GetHashCode()
        {
            return ((int)A << 8) | (int)B;
        }
    }
}
