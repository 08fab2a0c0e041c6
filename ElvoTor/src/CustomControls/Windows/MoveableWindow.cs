using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.CustomControls.Windows
{
    /// <summary>
    /// Base window of the views: it can be dragged by any free part of it, and the view manager
    /// disposes of it when it is closed.
    /// </summary>
    public class MoveableWindow : Window, IMoveableWindow
    {
        public MoveableWindow()
        {
            // The view model gets its window, which its window commands act on.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is ViewModelBase viewModel)
                {
                    viewModel.Window = this;
                }
            };
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// The screen that holds the window.
        /// </summary>
        protected WpfScreen CurrentScreen => new WpfScreen(System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(this).Handle));

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Every visual below the given one that is of type T, depth first.
        /// </summary>
        protected static IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found)
                {
                    yield return found;
                }
                foreach (T descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
