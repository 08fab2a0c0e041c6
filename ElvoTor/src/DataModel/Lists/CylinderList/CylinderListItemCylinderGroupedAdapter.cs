using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel.Lists.CylinderList
{
    /// <summary>
    /// A cylinder shown under an expanded group. It behaves like a cylinder row but carries the
    /// CylinderGrouped item type, so its ID differs from the same cylinder's standalone row.
    /// </summary>
    public class CylinderListItemCylinderGroupedAdapter : CylinderListItemCylinderAdapter
    {
        #region Constructor

        /// <summary>
        /// Cylinder list item adapter constructor with cylinder as a parameter.
        /// </summary>
        /// <param name="cylinder"></param>
        public CylinderListItemCylinderGroupedAdapter(Cylinder cylinder) : base(cylinder)
        {
            // Replaces the Cylinder-typed ID set by the base constructor. Sorting and lookups then
            // treat it as a separate row.
            ID = new CylinderListItemID(CylinderListItemType.CylinderGrouped, cylinder.ID);
        }

        #endregion
    }
}
