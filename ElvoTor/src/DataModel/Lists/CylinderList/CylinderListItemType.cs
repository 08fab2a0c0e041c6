/*
 * Kinds of rows in a cylinder list: cylinder groups, cylinders and grouped cylinders, with None as
 * zero.
 */
namespace ElvoTor.DataModel.Lists.CylinderList
{
    public enum CylinderListItemType
    {
        None,
        CylinderGroup,
        Cylinder,
        CylinderGrouped,
    }
}
