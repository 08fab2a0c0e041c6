/*
 * Exposes a single static read-only row height of 60.
 */
namespace ElvoTor.Themes.Utils
{
    public static class ButtonsRowHeight
    {
        public static readonly int RowHeight = 60;
    }
}
