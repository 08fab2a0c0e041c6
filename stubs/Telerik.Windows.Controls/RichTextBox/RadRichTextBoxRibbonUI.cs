// Stand-in for the Telerik ribbon used with the rich text box: only the members this project
// calls, on WPF's tab control.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class RadRibbonTab : TabItem
    {
    }

    public class RadRibbonComboBox : ComboBox
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(RadRibbonComboBox));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}

namespace Telerik.Windows.Controls.RichTextBoxUI
{
    /// <summary>
    /// One tab of formatting buttons; their editing commands go to the rich text box that has
    /// the keyboard focus.
    /// </summary>
    public class RadRichTextBoxRibbonUI : TabControl
    {
        public RadRichTextBoxRibbonUI()
        {
            var bar = new ToolBar();
            bar.Items.Add(new Button { Content = "B", FontWeight = FontWeights.Bold, Command = EditingCommands.ToggleBold });
            bar.Items.Add(new Button { Content = "I", FontStyle = FontStyles.Italic, Command = EditingCommands.ToggleItalic });
            bar.Items.Add(new Button { Content = new TextBlock(new Run("U")) { TextDecorations = TextDecorations.Underline }, Command = EditingCommands.ToggleUnderline });
            Items.Add(new RadRibbonTab { Content = bar });
        }
    }
}
