/*
 * Nullable-bool attached property that keeps an element's keyboard focus and a bound flag in step:
 * setting IsFocused to true focuses the element, and the element's own GotFocus and LostFocus
 * write true or false back. If the element is still hidden, focusing also waits on
 * IsVisibleChanged and happens once it appears with the flag still true.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WPFInstaller.Utils.UI
{
    public static class FocusExtension
    {
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool?), typeof(FocusExtension),
            new FrameworkPropertyMetadata(OnIsFocusedPropertyChanged));

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible", typeof(bool?), typeof(FocusExtension),
            new FrameworkPropertyMetadata(OnIsVisiblePropertyChanged));

		static Action dispatcherDelegate = delegate () { };

		public static bool? GetIsFocused(DependencyObject element)
		{
			if (element == null) throw new ArgumentNullException("element");
			return (bool?)element.GetValue(IsFocusedProperty);
		}

		public static void SetIsFocused(DependencyObject element, bool? value)
		{
			if (element == null) throw new ArgumentNullException("element");
			element.SetValue(IsFocusedProperty, value);
		}

		private static void OnIsFocusedPropertyChanged(
			  DependencyObject d,
			  DependencyPropertyChangedEventArgs e)
		{
			var element = (FrameworkElement)d;

			// OldValue is null only on the first set from the default, so the focus handlers
			// attach once per element; their own write-backs return here with a non-null old value
			// and skip this block.
			if (e.OldValue == null)
			{
				element.GotFocus += (s, e2) => ((FrameworkElement)s).SetValue(IsFocusedProperty, true);
				element.LostFocus += (s, e2) => ((FrameworkElement)s).SetValue(IsFocusedProperty, false);
			}

			// A WPF element that is not visible cannot take focus, so focus is deferred to the
			// visibility handler below.
			if (!element.IsVisible)
			{
				element.IsVisibleChanged += OnIsVisiblePropertyChanged;
			}

			if ((bool?)e.NewValue == true)
			{
				bool focus = element.Focus();
				IInputElement inputElement = Keyboard.Focus(element);
			}
		}

		/// <summary>
		/// Serves both as the IsVisible property callback and as the IsVisibleChanged handler; it
		/// detaches only after focusing, so a hidden element keeps listening until it shows with
		/// IsFocused true.
		/// </summary>
		private static void OnIsVisiblePropertyChanged(object s, DependencyPropertyChangedEventArgs e)
		{
			var element = (FrameworkElement)s;
			if (element.IsVisible)
			{
				if ((bool?)((FrameworkElement)s).GetValue(IsFocusedProperty) == true)
				{
					element.IsVisibleChanged -= OnIsVisiblePropertyChanged;
					bool focus = element.Focus();
				}
			}
		}
	}
}
