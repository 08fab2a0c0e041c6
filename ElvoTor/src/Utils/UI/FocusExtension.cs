/*
 * Attached properties that let a bound bool? drive keyboard focus on a FrameworkElement and report
 * focus back. Setting IsFocused the first time hooks GotFocus and LostFocus, which write true or
 * false back into the property, and setting it to true calls Focus. If the element is still
 * hidden, an IsVisibleChanged handler focuses it once it becomes visible and then unhooks itself.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.Utils.UI
{
    public static class FocusExtension
    {
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool?), typeof(FocusExtension),
                new FrameworkPropertyMetadata(OnIsFocusedPropertyChanged));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible", typeof(bool?), typeof(FocusExtension),
                new FrameworkPropertyMetadata(OnIsVisiblePropertyChanged));

        public static bool? GetIsFocused(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            return (bool?)element.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject element, bool? value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            element.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)d;

            // The property defaults to null, so this runs only on the first assignment; later true
            // or false changes reuse the same handlers.
            if (e.OldValue == null)
            {
                element.GotFocus += Element_GotFocus;
                element.LostFocus += Element_LostFocus;
            }

            // Focus returns false on a hidden element, so focusing waits for the visibility
            // handler.
            if (!element.IsVisible)
            {
                element.IsVisibleChanged += OnIsVisiblePropertyChanged;
            }

            // Setting false does not move focus away; only true acts.
            if ((bool?)e.NewValue == true)
            {
                bool res = element.Focus();
                var abc = Keyboard.Focus(element);
            }
        }

        private static void OnIsVisiblePropertyChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            if (element.IsVisible)
            {
                if ((bool?)((FrameworkElement)sender).GetValue(IsFocusedProperty) == true)
                {
                    element.IsVisibleChanged -= OnIsVisiblePropertyChanged;
                    var f = element.Focus();
                }
            }
        }

        /// <summary>
        /// GotFocus bubbles, so focus on a child element also sets this element's property to true.
        /// </summary>
        private static void Element_GotFocus(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).SetValue(IsFocusedProperty, true);
        }

        private static void Element_LostFocus(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).SetValue(IsFocusedProperty, false);
        }
    }
}
