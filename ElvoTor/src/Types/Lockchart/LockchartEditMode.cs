/*
 * What the lock chart edits; 0, Cylinders, is the default.
 */
namespace ElvoTor.Types.Lockchart
{
    public enum LockchartEditMode
    {
        Cylinders = 0,
        DynamicKeys = 1
    }
}
