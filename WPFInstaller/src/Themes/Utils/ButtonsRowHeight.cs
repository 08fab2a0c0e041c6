/*
 * Exposes one shared integer row height as a static readonly field.
 */
namespace WPFInstaller.Themes.Utils
{
    public static class ButtonsRowHeight
    {
        public static readonly int RowHeight = 60;
    }
}
