using System.Windows;
using System.Windows.Media;

namespace ElvoTor.CustomControls
{
    /// <summary>
    /// Walks the visual tree upwards.
    /// </summary>
    public static class VisualTreeHelperExt
    {
        /// <summary>
        /// The nearest visual above the given one that is of type T, or null.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
