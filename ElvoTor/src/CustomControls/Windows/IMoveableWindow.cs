/*
 * Window abstraction with a data context, show, a modal show returning a nullable bool, close and
 * disposal.
 */
using System;

namespace ElvoTor.CustomControls.Windows
{
    public interface IMoveableWindow : IDisposable
    {
        object DataContext { get; set; }

        void Show();
        Nullable<bool> ShowDialog();
        void Close();
    }
}
