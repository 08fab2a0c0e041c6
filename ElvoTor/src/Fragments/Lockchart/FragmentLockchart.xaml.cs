/*
 * Code-behind for the lockchart fragment. It creates its view model, subscribes to scroll messages
 * that move the lockchart control to a given index, and maps F8 with a modifier to view model
 * commands. Shift+F8 toggles the key nodes and Ctrl+F8 toggles the cylinder nodes. Dispose
 * destroys the view model and clears DataContext.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Fragments;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Lockchart;

namespace ElvoTor.Fragments.Lockchart
{
    public partial class FragmentLockchart : Fragment
    {
        public FragmentLockchart(String fragmentID) : base(fragmentID, FragmentType.Lockchart)
        {
            InitializeComponent();
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentLockchart>();
            this.PreviewKeyDown += FragmentLockchart_PreviewKeyDown;
            // Each ScrollLockchartToElementMessage scrolls the lockchart control to
            // msg.IndexToSelect.
            ServiceLocator.Current.GetService<IMessageManager>().Subscribe<ScrollLockchartToElementMessage>((msg) =>
            {
                lockchart.ScrollToItem(msg.IndexToSelect);
            }, false);
        }

        /// <summary>
        /// Both checks test exact modifier equality, so Shift and Ctrl are mutually exclusive: at
        /// most one command runs per key press, and Ctrl+Shift+F8 runs neither.
        /// </summary>
        private void FragmentLockchart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F8)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    ((ViewModelFragmentLockchart)this.DataContext).OpenCloseKeyNodesCommand.Execute(null);
                    // Marking the event handled keeps F8 from reaching the focused child control
                    // once the command has run.
                    e.Handled = true;
                }
            }

            if (e.Key == Key.F8)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    ((ViewModelFragmentLockchart)this.DataContext).OpenCloseCylinderNodesCommand.Execute(null);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// The view model is destroyed through a local copy because DestroyViewModel takes a ref;
        /// DataContext is then cleared so bindings release it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            var context = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            context = null;
            this.DataContext = null;
        }
    }
}
