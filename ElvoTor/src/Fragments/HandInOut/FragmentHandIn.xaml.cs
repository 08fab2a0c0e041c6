/*
 * Code-behind for the hand-in fragment. The constructor gets a view model from the view model
 * manager held by the service locator and sets it as DataContext, and Dispose hands it back to the
 * same manager. The key handlers block Ctrl+V while the clipboard holds an image and suppress the
 * editor's default action for Ctrl+Alt+E.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.HandInOut;

using System;
using System.Windows.Input;
using System.Windows.Controls;
using ElvoTor.CustomControls.Utils;
using ElvoTor.Types.UI;
using ElvoTor.CustomControls.TextBoxes;
using ElvoTor.Types.Lists;

namespace ElvoTor.Fragments.HandInOut
{
    public partial class FragmentHandIn : Fragment
    {
        public FragmentHandIn(String fragmentID) : base(fragmentID, FragmentType.HandIn)
        {
            InitializeComponent();
            // A view model is created for each fragment instance and must be released in Dispose.
            this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentHandIn>();
            this.rtb.PreviewKeyDown += RadRichTextBox_PreviewKeyDown;
        }
        public override void Dispose()
        {
            base.Dispose();
            // DestroyViewModel takes its argument by ref, so DataContext is copied into a local
            // first.
            var context = this.DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
        }
        /// <summary>
        /// PreviewKeyDown tunnels, so this runs before the rich text box handles the paste itself.
        /// </summary>
        private void RadRichTextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
           if(e.Key == System.Windows.Input.Key.V)
            {
                // The equality test matches only plain Ctrl, so Ctrl+Shift+V is not intercepted
                // here.
                if(Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // Only image content is blocked; marking the event handled stops the paste,
                    // while text pastes go through unchanged.
                    if (System.Windows.Forms.Clipboard.GetImage() != null)
                    {
                        e.Handled = true;
                        return;
                    }
                 }               
            }
           
        }

        private void RadRichTextBox_PreviewEditorKeyDown(object sender, Telerik.Windows.Documents.PreviewEditorKeyEventArgs e)
        {
            // HasFlag lets extra modifiers through, so Ctrl+Alt+Shift+E is also suppressed, unlike
            // the exact Ctrl test above.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    if (e.Key == Key.E)
                    {
                        
                        e.SuppressDefaultAction = true;
                       
                    }
                }
            }
        }
    }
}
