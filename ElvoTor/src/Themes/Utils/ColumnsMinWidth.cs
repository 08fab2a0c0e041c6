/*
 * Groups four static read-only minimum width values, ranging from 25 to 80.
 */
namespace ElvoTor.Themes.Utils
{
    public static class ColumnsMinWidth
    {
        public static readonly int MinWidth = 25;
        public static readonly int KeyTypeMinWidth = 80;
        public static readonly int LockchartKeyTypeMinWidth = 70;
        public static readonly int LockchartCylinderTypeMinWidth = 60;
    }
}
