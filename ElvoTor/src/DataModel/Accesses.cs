/*
 * Stores a pair of access values, side A and side B, for each 1-based index in one flat array.
 * FirstIndex names the index held by the first pair, so index i sits at positions (i - FirstIndex)
 * * 2 and the one after it. Reads before anything is stored, or outside the stored range, return
 * empty or None results instead of failing. Writes grow the array on whichever side is needed, so
 * the setters keep the stored range contiguous from the lowest to the highest index written. The
 * three setters share this growth logic and differ only in which halves of the pair they fill.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.DataModel
{
    public class Accesses : SystemIndexedEntity<AccessesID>
    {
        /// <summary>
        /// Value of FirstIndex that means no pair has been stored yet; every getter and setter
        /// checks for it first.
        /// </summary>
        public const int DummyIndex = 999999999;

        public Accesses()
        {
            ID = new AccessesID(AccessesKeyType.None, 0);
        }

        #region Props
        /// <summary>
        /// Starts at the sentinel, so a new instance counts as empty whatever the array holds.
        /// </summary>
        int firstIndexField = DummyIndex;
        /// <summary>
        /// Holds two entries per index, A then B.
        /// </summary>
        private AccessType[] accessesDataField = new AccessType[0];
        /// <summary>
        /// Assigning the array directly does not move FirstIndex, so callers must keep the two
        /// consistent.
        /// </summary>
        public AccessType[] AccessesData
        {
            get => accessesDataField;
            set => accessesDataField = value;
        }
        public int FirstIndex
        {
            get => firstIndexField;
            set => firstIndexField = value;
        }
        #endregion

        /// <summary>
        /// Looks only at its argument, not at this instance's stored data; true only when both
        /// sides are None.
        /// </summary>
        public bool IsEmpty(AccessTypes accessTypes)
        {
            if (accessTypes.A != AccessType.None) return false;
            if (accessTypes.B != AccessType.None) return false;
            return true;
        }
        /// <summary>
        /// True whenever side B is None, whatever side A holds, so an empty pair also counts as
        /// single.
        /// </summary>
        public bool IsSingle(AccessTypes accessTypes)
        {
            if (accessTypes.B != AccessType.None) return false;
            return true;
        }
        public AccessTypes GetAccess(int index1B)
        {
            if (FirstIndex == DummyIndex) return AccessTypes.GetEmpty();
            if (index1B < FirstIndex) return AccessTypes.GetEmpty();
            // Each index takes two entries, so with FirstIndex 5 and 6 entries the last stored
            // index is 5 + 3 - 1 = 7.
            int lastIndex = FirstIndex + accessesDataField.Length / 2 - 1;
            if (index1B > lastIndex) return AccessTypes.GetEmpty();
            return AccessTypes.Get(accessesDataField[(index1B - FirstIndex) * 2], accessesDataField[(index1B - FirstIndex) * 2 + 1]);
        }
        public AccessType GetAccessA(int index1B)
        {
            if (FirstIndex == DummyIndex) return AccessType.None;
            if (index1B < FirstIndex) return AccessType.None;
            int lastIndex = FirstIndex + accessesDataField.Length / 2 - 1;
            if (index1B > lastIndex) return AccessType.None;
            return accessesDataField[(index1B - FirstIndex) * 2];
        }
        public AccessType GetAccessB(int index1B)
        {
            if (FirstIndex == DummyIndex) return AccessType.None;
            if (index1B < FirstIndex) return AccessType.None;
            int lastIndex = FirstIndex + accessesDataField.Length / 2 - 1;
            if (index1B > lastIndex) return AccessType.None;
            return accessesDataField[(index1B - FirstIndex) * 2 + 1];
        }
        /// <summary>
        /// Any side other than B reads side A.
        /// </summary>
        public AccessType GetAccess(int index1B, LockchartAccessSide side)
        {
            if (side == LockchartAccessSide.B) return GetAccessB(index1B);
            return GetAccessA(index1B);
        }

        public void SetAccess(int index1B, AccessTypes accessTypes)
        {
            // The first write fixes FirstIndex at the written index and allocates exactly one
            // pair.
            if (FirstIndex == DummyIndex)
            {
                AccessesData = new AccessType[2];
                FirstIndex = index1B;
                AccessesData[0] = accessTypes.A;
                AccessesData[1] = accessTypes.B;
                return;
            }

            if (index1B >= FirstIndex && index1B <= FirstIndex + accessesDataField.Length / 2 - 1)
            {
                accessesDataField[(index1B - FirstIndex) * 2] = accessTypes.A;
                accessesDataField[(index1B - FirstIndex) * 2 + 1] = accessTypes.B;
            }
            else
            {
                if (index1B < FirstIndex)
                {
                    // Growing downward: with FirstIndex 5 holding indices 5 and 6 (4 entries) and
                    // index1B 3, addCount is 2. The new array has 8 entries and the old data moves
                    // to offset 4, so indices 3 to 6 fit. Indices between index1B and the old
                    // FirstIndex keep the default AccessType value.
                    int addCount = FirstIndex - index1B;
                    AccessType[] newAccessesData = new AccessType[accessesDataField.Length + addCount * 2];
                    System.Array.Copy(accessesDataField, 0, newAccessesData, addCount * 2, accessesDataField.Length);

                    // Going through the property makes accessesDataField point at the new array
                    // before the writes below. FirstIndex then changes, which makes the write
                    // offset 0.
                    AccessesData = newAccessesData;

                    FirstIndex = index1B;

                    accessesDataField[(index1B - FirstIndex) * 2] = accessTypes.A;
                    accessesDataField[(index1B - FirstIndex) * 2 + 1] = accessTypes.B;
                    return;
                }

                // Growing upward: allCount is how far index1B lies past the last stored index.
                // With indices 5 and 6 stored and index1B 9, allCount is 3, and the array grows
                // from 4 to 10 entries, with the write at positions 8 and 9.
                int allCount = index1B - (FirstIndex + accessesDataField.Length / 2 - 1);

                // Array.Resize keeps the existing pairs in place and fills the new slots with the
                // default value, so skipped indices read back as that default.
                System.Array.Resize<AccessType>(ref accessesDataField, accessesDataField.Length + (allCount * 2));

                accessesDataField[(index1B - FirstIndex) * 2] = accessTypes.A;
                accessesDataField[(index1B - FirstIndex) * 2 + 1] = accessTypes.B;
            }
        }

        /// <summary>
        /// Follows the same growth rules as SetAccess. An in-range write leaves side B as it was,
        /// while a write that creates the pair sets side B to None.
        /// </summary>
        public void SetAccessA(int index1B, AccessType accessType)
        {
            if (FirstIndex == DummyIndex)
            {
                AccessesData = new AccessType[2];
                FirstIndex = index1B;
                AccessesData[0] = accessType;
                AccessesData[1] = AccessType.None;
                return;
            }

            if (index1B >= FirstIndex && index1B <= FirstIndex + accessesDataField.Length / 2 - 1)
            {
                accessesDataField[(index1B - FirstIndex) * 2] = accessType;
            }
            else
            {
                if (index1B < FirstIndex)
                {
                    int addCount = FirstIndex - index1B;
                    AccessType[] newAccessesData = new AccessType[accessesDataField.Length + addCount * 2];
                    System.Array.Copy(accessesDataField, 0, newAccessesData, addCount * 2, accessesDataField.Length);

                    AccessesData = newAccessesData;

                    FirstIndex = index1B;

                    accessesDataField[(index1B - FirstIndex) * 2] = accessType;
                    accessesDataField[(index1B - FirstIndex) * 2 + 1] = AccessType.None;
                    return;
                }

                int allCount = index1B - (FirstIndex + accessesDataField.Length / 2 - 1);

                System.Array.Resize<AccessType>(ref accessesDataField, accessesDataField.Length + (allCount * 2));

                accessesDataField[(index1B - FirstIndex) * 2] = accessType;
                accessesDataField[(index1B - FirstIndex) * 2 + 1] = AccessType.None;
            }
        }

        /// <summary>
        /// Mirrors SetAccessA: it writes only side B within range and sets side A to None when the
        /// pair is new.
        /// </summary>
        public void SetAccessB(int index1B, AccessType accessType)
        {
            if (FirstIndex == DummyIndex)
            {
                AccessesData = new AccessType[2];
                FirstIndex = index1B;
                AccessesData[0] = AccessType.None;
                AccessesData[1] = accessType;
                return;
            }

            if (index1B >= FirstIndex && index1B <= FirstIndex + accessesDataField.Length / 2 - 1)
            {
                accessesDataField[(index1B - FirstIndex) * 2 + 1] = accessType;
            }
            else
            {
                if (index1B < FirstIndex)
                {
                    int addCount = FirstIndex - index1B;
                    AccessType[] newAccessesData = new AccessType[accessesDataField.Length + addCount * 2];
                    System.Array.Copy(accessesDataField, 0, newAccessesData, addCount * 2, accessesDataField.Length);

                    AccessesData = newAccessesData;

                    FirstIndex = index1B;

                    accessesDataField[(index1B - FirstIndex) * 2] = AccessType.None;
                    accessesDataField[(index1B - FirstIndex) * 2 + 1] = accessType;
                    return;
                }

                int allCount = index1B - (FirstIndex + accessesDataField.Length / 2 - 1);

                System.Array.Resize<AccessType>(ref accessesDataField, accessesDataField.Length + (allCount * 2));

                accessesDataField[(index1B - FirstIndex) * 2] = AccessType.None;
                accessesDataField[(index1B - FirstIndex) * 2 + 1] = accessType;
            }
        }
    }
}
