/*
 * Extends the WPF ProgressBar with two string dependency properties, MaxValueText and
 * CurrentValueText, and points the control at a theme style keyed by its own type rather than the
 * ProgressBar style.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElvoTor.CustomControls.Progress
{
    /// <summary>
    /// Control dsplaying progress bar.
    /// </summary>
    public class CustomProgressBar : ProgressBar
    {
        /// <summary>
        /// Both properties are registered in the static constructor without metadata, so each
        /// defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty MaxValueTextProperty;
        public static readonly DependencyProperty CurrentValueTextProperty;

        static CustomProgressBar()
        {
            MaxValueTextProperty = DependencyProperty.Register("MaxValueText", typeof(string), typeof(CustomProgressBar));
            CurrentValueTextProperty = DependencyProperty.Register("CurrentValueText", typeof(string), typeof(CustomProgressBar));

            // Without this override WPF would resolve the inherited ProgressBar style, and a
            // template using the two text properties would not be applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomProgressBar), new FrameworkPropertyMetadata(typeof(CustomProgressBar)));
        }

        public string MaxValueText
        {
            get { return (string)GetValue(MaxValueTextProperty); }
            set { SetValue(MaxValueTextProperty, value); }
        }

        public string CurrentValueText
        {
            get { return (string)GetValue(CurrentValueTextProperty); }
            set { SetValue(CurrentValueTextProperty, value); }
        }
    }
}
