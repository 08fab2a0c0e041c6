/*
 * Answers lock-chart questions about keys and cylinders: how a key-list item is identified in
 * access data, and whether a mechanical or electronic key with a given AccessTypes value opens a
 * cylinder, and on which side. The decision methods switch on the cylinder type. On mixed and
 * electronic cylinders, a side marked E counts only for ON or ON_ON, and a side marked M counts
 * for any value other than OFF. Purely mechanical types and None first require a non-empty access.
 * The ForReports variants apply the same tests but also need caller-supplied per-side flags before
 * a side counts.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using System;

namespace ElvoTor.Utils.LockchartAccesses
{
    public class LockchartAccessesUtils
    {
        public LockchartAccessesUtils()
        {
        }

        /// <summary>
        /// KeyGroup and ElectronicKey map to their namesakes; every other item type, mechanical
        /// keys included, falls through to KeyLine.
        /// </summary>
        public AccessesKeyType KeyListItemTypeToAccessesKeyType(KeyListItemType keyType)
        {
            switch (keyType)
            {
                case KeyListItemType.KeyGroup:
                    return AccessesKeyType.KeyGroup;
                case KeyListItemType.ElectronicKey:
                    return AccessesKeyType.ElectronicKey;
            }

            return AccessesKeyType.KeyLine;
        }

        /// <summary>
        /// Pairs with KeyListItemTypeToAccessesKeyType: a mechanical key is identified by the ID of
        /// its key line, which matches the KeyLine type that method gives it, while other items
        /// keep their own ID. The cast requires every adapter whose item type is MechanicalKey to
        /// be a KeyListItemMechanicalKeyAdapter; any other adapter there throws
        /// InvalidCastException.
        /// </summary>
        public int KeyListItemIDToAccessesKeyID(DataModel.Lists.KeyList.KeyListItemAdapter keyAdapter)
        {
            if (keyAdapter.ID.ItemType == KeyListItemType.MechanicalKey)
            {
                return ((KeyListItemMechanicalKeyAdapter)keyAdapter).UnderlyingMechanicalKey.IDKeyLine;
            }
            else
            {
                return keyAdapter.ID.ID;
            }
        }

        /// <summary>
        /// Answers for a mechanical key without per-side flags: an M side counts for any access
        /// value other than OFF, and an E side never counts.
        /// </summary>
        public CanKeyOpenCylinderType CanMechanicalKeyOpenCylinder(Cylinder cylinder, AccessTypes access)
        {
            switch (cylinder.Type)
            {
                // Cylinders with no electronic side, and None, give a side-less Yes whenever
                // access is not empty, without inspecting A or B.
                case CylinderType.None:
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    if (access.IsEmpty())
                    {
                        return CanKeyOpenCylinderType.No;
                    }
                    else
                    {
                        return CanKeyOpenCylinderType.Yes;
                    }
                // A mechanical key never opens a cylinder whose sides are only electronic.
                case CylinderType.EE:
                case CylinderType.E_:
                case CylinderType._E:
                    return CanKeyOpenCylinderType.No;
                // Only the B side of EM is treated as mechanical here, so only access.B is
                // checked; ME mirrors this with A.
                case CylinderType.EM:
                    if (access.B != AccessType.OFF)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                case CylinderType.ME:
                    if (access.A != AccessType.OFF)
                        return CanKeyOpenCylinderType.ASide;
                    else
                        return CanKeyOpenCylinderType.No;
                default:
                    return CanKeyOpenCylinderType.No;
            }
        }

        /// <summary>
        /// Report form of CanMechanicalKeyOpenCylinder: aSide and bSide must also be true for a
        /// side to count, and MM is resolved per side instead of returning a plain Yes.
        /// </summary>
        public CanKeyOpenCylinderType CanMechanicalKeyOpenCylinderForReports(Cylinder cylinder, AccessTypes access, bool aSide, bool bSide)
        {
            // Per-side results are collected in these flags and combined only in the MM case.
            bool aAccess = false;
            bool bAccess = false;

            switch (cylinder.Type)
            {
                // None, M_ and _M give Yes only when access is non-empty and aSide is true.
                case CylinderType.None:
                case CylinderType.M_:
                case CylinderType._M:
                    if (access.IsEmpty())
                        return CanKeyOpenCylinderType.No;
                    else
                    {
                        if (aSide)
                            return CanKeyOpenCylinderType.Yes;
                        else
                            return CanKeyOpenCylinderType.No;
                    }
                // Example: with A = ON, B = OFF and both flags true, aAccess is true and bAccess
                // false, so the result is ASide; with B also not OFF it would be Both.
                case CylinderType.MM:
                    if (access.IsEmpty())
                        return CanKeyOpenCylinderType.No;
                    else
                    {
                        if (access.A != AccessType.OFF)
                        {
                            if (aSide)
                            {
                                aAccess = true;
                            }
                        }
                        if (access.B != AccessType.OFF)
                        {
                            if (bSide)
                            {
                                bAccess = true;
                            }
                        }

                        // The two flags collapse into one of four answers: both sides, A only, B
                        // only or neither.
                        if (aAccess && bAccess)
                            return CanKeyOpenCylinderType.Both;
                        else if (aAccess && !bAccess)
                            return CanKeyOpenCylinderType.ASide;
                        else if (!aAccess && bAccess)
                            return CanKeyOpenCylinderType.BSide;
                        else
                            return CanKeyOpenCylinderType.No;
                    }
                case CylinderType.EE:
                case CylinderType.E_:
                case CylinderType._E:
                    return CanKeyOpenCylinderType.No;
                // Each mixed type returns its one mechanical side only when both the access value
                // and the matching flag allow it; every other path falls to No.
                case CylinderType.EM:
                    if (access.B != AccessType.OFF)
                    {
                        if (bSide)
                        {
                            return CanKeyOpenCylinderType.BSide;
                        }
                    }

                    return CanKeyOpenCylinderType.No;
                case CylinderType.ME:
                    if (access.A != AccessType.OFF)
                    {
                        if (aSide)
                        {
                            return CanKeyOpenCylinderType.ASide;
                        }
                    }
                    return CanKeyOpenCylinderType.No;
                default:
                    return CanKeyOpenCylinderType.No;
            }
        }

        /// <summary>
        /// Electronic keys open purely mechanical cylinders on the same non-empty test as
        /// mechanical keys. On electronic sides only ON or ON_ON counts, while the mechanical side
        /// of a mixed cylinder counts for any value other than OFF.
        /// </summary>
        public CanKeyOpenCylinderType CanElectronicKeyOpenCylinder(Cylinder cylinder, AccessTypes access)
        {
            bool aAccess = false;
            bool bAccess = false;

            switch (cylinder.Type)
            {
                case CylinderType.None:
                case CylinderType.MM:
                case CylinderType.M_:
                case CylinderType._M:
                    if (access.IsEmpty())
                        return CanKeyOpenCylinderType.No;
                    else
                        return CanKeyOpenCylinderType.Yes;
                // Any A value other than ON or ON_ON, including OFF, gives No; _E applies the same
                // test to B and answers BSide.
                case CylinderType.E_:
                    switch (access.A)
                    {
                        case AccessType.ON:
                        case AccessType.ON_ON:
                            return CanKeyOpenCylinderType.ASide;
                        default:
                            return CanKeyOpenCylinderType.No;
                    }
                case CylinderType._E:
                    switch (access.B)
                    {
                        case AccessType.ON:
                        case AccessType.ON_ON:
                            return CanKeyOpenCylinderType.BSide;
                        default:
                            return CanKeyOpenCylinderType.No;
                    }
                // Example: EM with A = ON_ON and B = OFF sets only aAccess and returns ASide; if B
                // is also set to any non-OFF value, the result becomes Both.
                case CylinderType.EM:
                    if (access.A == AccessType.ON || access.A == AccessType.ON_ON)
                    {
                        aAccess = true;
                    }
                    if (access.B != AccessType.OFF)
                    {
                        bAccess = true;
                    }

                    if (aAccess && bAccess)
                        return CanKeyOpenCylinderType.Both;
                    else if (aAccess && !bAccess)
                        return CanKeyOpenCylinderType.ASide;
                    else if (!aAccess && bAccess)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                // ME swaps the roles: A is the side that accepts any non-OFF value, and B needs ON
                // or ON_ON.
                case CylinderType.ME:
                    if (access.A != AccessType.OFF)
                    {
                        aAccess = true;
                    }
                    if (access.B == AccessType.ON || access.B == AccessType.ON_ON)
                    {
                        bAccess = true;
                    }

                    if (aAccess && bAccess)
                        return CanKeyOpenCylinderType.Both;
                    else if (aAccess && !bAccess)
                        return CanKeyOpenCylinderType.ASide;
                    else if (!aAccess && bAccess)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                // Both sides are electronic, so each needs ON or ON_ON; for instance, A = ON with
                // B = OFF gives ASide.
                case CylinderType.EE:
                    if (access.A == AccessType.ON || access.A == AccessType.ON_ON)
                    {
                        aAccess = true;
                    }
                    if (access.B == AccessType.ON || access.B == AccessType.ON_ON)
                    {
                        bAccess = true;
                    }

                    if (aAccess && bAccess)
                        return CanKeyOpenCylinderType.Both;
                    else if (aAccess && !bAccess)
                        return CanKeyOpenCylinderType.ASide;
                    else if (!aAccess && bAccess)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                // Unlisted cylinder types are treated as not openable.
                default:
                    return CanKeyOpenCylinderType.No;
            }
        }

        /// <summary>
        /// Report form of CanElectronicKeyOpenCylinder: aSide and bSide gate the sides tested for
        /// ON or ON_ON, and aSideMechanical and bSideMechanical gate the sides tested with the
        /// not-OFF rule, so a side counts only when both its access value and its flag allow it.
        /// </summary>
        public CanKeyOpenCylinderType CanElectronicKeyOpenCylinderForReports(Cylinder cylinder, AccessTypes access, bool aSide, bool aSideMechanical, bool bSide, bool bSideMechanical)
        {
            bool aAccess = false;
            bool bAccess = false;

            switch (cylinder.Type)
            {
                // None, M_ and _M need a non-empty access and aSideMechanical to return Yes.
                case CylinderType.None:
                case CylinderType.M_:
                case CylinderType._M:
                    if (access.IsEmpty())
                        return CanKeyOpenCylinderType.No;
                    else
                    {
                        if (aSideMechanical)
                            return CanKeyOpenCylinderType.Yes;
                        else
                            return CanKeyOpenCylinderType.No;
                    }
                // MM is decided per side using only the mechanical flags; A = ON with
                // aSideMechanical false contributes nothing even though access is set.
                case CylinderType.MM:
                    if (access.IsEmpty())
                        return CanKeyOpenCylinderType.No;
                    else
                    {
                        if (access.A != AccessType.OFF)
                        {
                            if (aSideMechanical)
                            {
                                aAccess = true;
                            }
                        }
                        if (access.B != AccessType.OFF)
                        {
                            if (bSideMechanical)
                            {
                                bAccess = true;
                            }
                        }

                        if (aAccess && bAccess)
                            return CanKeyOpenCylinderType.Both;
                        else if (aAccess && !bAccess)
                            return CanKeyOpenCylinderType.ASide;
                        else if (!aAccess && bAccess)
                            return CanKeyOpenCylinderType.BSide;
                        else
                            return CanKeyOpenCylinderType.No;
                    }
                // Only ON or ON_ON on A, together with aSide, yields ASide; every other
                // combination gives No.
                case CylinderType.E_:
                    switch (access.A)
                    {
                        case AccessType.ON:
                        case AccessType.ON_ON:
                            if (aSide)
                                return CanKeyOpenCylinderType.ASide;
                            else
                                return CanKeyOpenCylinderType.No;
                        default:
                            return CanKeyOpenCylinderType.No;
                    }
                case CylinderType._E:
                    switch (access.B)
                    {
                        case AccessType.ON:
                        case AccessType.ON_ON:
                            if (aSide)
                                return CanKeyOpenCylinderType.BSide;
                            else
                                return CanKeyOpenCylinderType.No;
                        default:
                            return CanKeyOpenCylinderType.No;
                    }
                // Example: A = ON with aSide true, and B = ON_ON with bSideMechanical false, sets
                // only aAccess and gives ASide; setting bSideMechanical true makes it Both.
                case CylinderType.EM:
                    if (access.A == AccessType.ON || access.A == AccessType.ON_ON)
                    {
                        if (aSide)
                        {
                            aAccess = true;
                        }
                    }
                    if (access.B != AccessType.OFF)
                    {
                        if (bSideMechanical)
                        {
                            bAccess = true;
                        }
                    }

                    if (aAccess && bAccess)
                        return CanKeyOpenCylinderType.Both;
                    else if (aAccess && !bAccess)
                        return CanKeyOpenCylinderType.ASide;
                    else if (!aAccess && bAccess)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                // ME gates its not-OFF A side with aSideMechanical and its ON or ON_ON B side with
                // bSide.
                case CylinderType.ME:
                    if (access.A != AccessType.OFF)
                    {
                        if (aSideMechanical)
                        {
                            aAccess = true;
                        }
                    }
                    if (access.B == AccessType.ON || access.B == AccessType.ON_ON)
                    {
                        if (bSide)
                        {
                            bAccess = true;
                        }
                    }

                    if (aAccess && bAccess)
                        return CanKeyOpenCylinderType.Both;
                    else if (aAccess && !bAccess)
                        return CanKeyOpenCylinderType.ASide;
                    else if (!aAccess && bAccess)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                // Both sides use the ON or ON_ON rule together with the electronic flags aSide and
                // bSide.
                case CylinderType.EE:
                    if (access.A == AccessType.ON || access.A == AccessType.ON_ON)
                    {
                        if (aSide)
                        {
                            aAccess = true;
                        }
                    }
                    if (access.B == AccessType.ON || access.B == AccessType.ON_ON)
                    {
                        if (bSide)
                        {
                            bAccess = true;
                        }
                    }

                    if (aAccess && bAccess)
                        return CanKeyOpenCylinderType.Both;
                    else if (aAccess && !bAccess)
                        return CanKeyOpenCylinderType.ASide;
                    else if (!aAccess && bAccess)
                        return CanKeyOpenCylinderType.BSide;
                    else
                        return CanKeyOpenCylinderType.No;
                // Unlisted cylinder types give No, as in the other decision methods.
                default:
                    return CanKeyOpenCylinderType.No;
            }
        }
    }
}
