/*
 * Element kinds a selection shows; All is 3, the last value.
 */
namespace ElvoTor.Types.Lockchart
{
    public enum SelectionKeyCylinderType
    {
        Key         = 0,
        Cylinder    = 1,
        CKey        = 2,
        All         = 3
    }
}
