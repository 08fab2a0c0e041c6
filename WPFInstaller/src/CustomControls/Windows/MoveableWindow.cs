using System.Windows;
using System.Windows.Input;

namespace WPFInstaller.CustomControls.Windows
{
    /// <summary>
    /// Base window of the views: it can be dragged by any free part of it, and the view manager
    /// disposes of it when it is closed.
    /// </summary>
    public class MoveableWindow : Window, IMoveableWindow
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
