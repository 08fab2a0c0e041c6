/*
 * Code-behind for the hand-out fragment. It creates its view model through the view model manager,
 * sets it as DataContext and destroys it again in Dispose. It also selects a ribbon tab once the
 * view has loaded. Its key handling matches the hand-in fragment: it refuses Ctrl+V image pastes
 * into the rich text box and suppresses the editor's default action for Ctrl+Alt+E.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.HandInOut;
using System.Windows.Controls;
using System;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.RichTextBoxCommands;
using System.Windows.Input;
using Telerik.Windows.Controls.RichTextBoxUI;

namespace ElvoTor.Fragments.HandInOut
{
    public partial class FragmentHandOut : Fragment
    {
        public FragmentHandOut(String fragmentID) : base (fragmentID, FragmentType.HandOut)
        {
            InitializeComponent();
            this.DataContext  = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentHandOut>();
            this.rtb.PreviewKeyDown += FragmentHandOut_PreviewKeyDown1;
            // The tab selection waits for Loaded because the ribbon's visual children are not
            // available inside the constructor.
            this.Loaded += FragmentHandOut_Loaded;
        }

        private void FragmentHandOut_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The as cast gives null when the ribbon content is not a RadRichTextBoxRibbonUI. A
            // RadRibbonTab is then looked up inside it and selected, so the ribbon opens on that
            // tab.
            var control = (this.ribbon.Content as RadRichTextBoxRibbonUI).FindChildByType<RadRibbonTab>();
            control.IsSelected = true;
        }

        private void ToggleBoldCommand_ToggleStateChanged(object sender, Telerik.Windows.Documents.RichTextBoxCommands.StylePropertyChangedEventArgs<bool> e)
        {
           
        }

        private void FragmentHandOut_PreviewKeyDown1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.V)
            {
                // Exact comparison with Control: Ctrl+V with any other modifier is not
                // intercepted.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // With an image on the clipboard, the event is marked handled so the editor
                    // never performs the paste; text pastes continue normally.
                    if (System.Windows.Forms.Clipboard.GetImage() != null)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            var context = this.DataContext;
            // The local copy exists because DestroyViewModel takes its argument by ref;
            // DataContext itself is not passed.
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
        }
        private void RadRichTextBox_PreviewEditorKeyDown(object sender, Telerik.Windows.Documents.PreviewEditorKeyEventArgs e)
        {
            // Both Alt and Ctrl must be held, and further modifiers are tolerated by HasFlag.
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
