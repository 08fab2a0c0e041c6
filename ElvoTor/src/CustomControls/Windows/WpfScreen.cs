using System.Windows;
using System.Windows.Forms;

namespace ElvoTor.CustomControls.Windows
{
    /// <summary>
    /// A display screen, with its working area in WPF units.
    /// </summary>
    public class WpfScreen
    {
        private readonly Screen _Screen;

        public WpfScreen(Screen screen)
        {
            _Screen = screen;
        }

        public Rect DeviceBounds => new Rect(_Screen.Bounds.X, _Screen.Bounds.Y, _Screen.Bounds.Width, _Screen.Bounds.Height);

        public Rect WorkingArea => new Rect(_Screen.WorkingArea.X, _Screen.WorkingArea.Y, _Screen.WorkingArea.Width, _Screen.WorkingArea.Height);
    }
}
