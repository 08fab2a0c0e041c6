/*
 * Extends the Telerik watermark text box with two ICommand dependency properties for search and
 * clear actions and a string search text. The static constructor registers all three properties
 * and sets the default style key to this type. SearchText is backed by a property registered as
 * attached, so besides the instance property, the static GetTextBoxText and SetTextBoxText
 * accessors can read and write it on any DependencyObject. Its default is an empty string, and its
 * change callback has no body.
 */
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace ElvoTor.CustomControls.TextBoxes
{
    /// <summary>
    /// Textbox for searching text in datagrid.
    /// </summary>
    public class SearchTextbox : RadWatermarkTextBox
    {

        #region Dependancy Properties
        public static readonly DependencyProperty SearchButtonCommandProperty;
        public static readonly DependencyProperty ClearTextButtonCommandProperty;
        /// <summary>
        /// Registered as attached under the name "SearchText"; the SearchText instance property and
        /// the GetTextBoxText/SetTextBoxText accessors all read and write this same property.
        /// </summary>
        public static readonly DependencyProperty TextBoxTextProperty;
        #endregion //Dependancy Properties

        #region Constructor
        static SearchTextbox()
        {
            SearchButtonCommandProperty =
            DependencyProperty.Register("SearchButtonCommand", typeof(ICommand), typeof(SearchTextbox));
            ClearTextButtonCommandProperty =
            DependencyProperty.Register("ClearTextButtonCommand", typeof(ICommand), typeof(SearchTextbox));
            // The string.Empty default means SearchText reads as an empty string, not null, until
            // a value is set.
            TextBoxTextProperty =
            DependencyProperty.RegisterAttached("SearchText", typeof(string), typeof(SearchTextbox),
            new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(TextBoxTextChangedCallback)));
            
            // This makes the theme style keyed by SearchTextbox apply instead of the
            // RadWatermarkTextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextbox),
            new FrameworkPropertyMetadata(typeof(SearchTextbox)));
        }
        #endregion //Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the command for filtering text.
        /// </summary>
        [System.ComponentModel.Category("Commands")]
        [System.ComponentModel.Description("Gets or sets the command to filter text")]
        public ICommand SearchButtonCommand
        {
            // Returns null while no command has been assigned.
            get { return GetValue(SearchButtonCommandProperty) as ICommand; }
            set { SetValue(SearchButtonCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command for clearing the filtered text.
        /// </summary>
        [System.ComponentModel.Category("Commands")]
        [System.ComponentModel.Description("Gets or sets the command to clear the filtered text")]
        public ICommand ClearTextButtonCommand
        {
            get { return GetValue(ClearTextButtonCommandProperty) as ICommand; }
            set { SetValue(ClearTextButtonCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the filtered text.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the filtered text text")]
        [System.ComponentModel.Category("Texts")]
        public string SearchText
        {
            get { return GetValue(TextBoxTextProperty) as string; }
            set { SetValue(TextBoxTextProperty, value); }
        }
        #endregion //Properties

        /// <summary>
        /// Works on any DependencyObject, not only a SearchTextbox; a null obj throws a
        /// NullReferenceException.
        /// </summary>
        public static string GetTextBoxText(DependencyObject obj)
        {
            return (string)obj.GetValue(TextBoxTextProperty);
        }

        #region Event Handlers

        /// <summary>
        /// Sets the textbox text.
        /// </summary>
        public static void SetTextBoxText(DependencyObject obj, string value)
        {
            // Setting a value that differs from the current one makes WPF call
            // TextBoxTextChangedCallback.
            obj.SetValue(TextBoxTextProperty, value);
        }

        /// <summary>
        /// Receives the changed object and the old and new values, but the body is empty, so a
        /// change has no further effect here.
        /// </summary>
        private static void TextBoxTextChangedCallback(
        DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion // Event Handlers
    }
}
