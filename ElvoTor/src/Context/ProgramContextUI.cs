/*
 * Keeps UI-wide settings. The two taskbar flags notify on change. The language and flow direction
 * are computed from the current cultures on first read, and the low-resolution flag and login
 * window are plain stored values.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace ElvoTor.Context
{
    public class ProgramContextUI : Utils.Base.PropertyChangedNotifier
    {
        public ProgramContextUI()
        {
        }

        private bool _showInTaskBar;
        public bool ShowInTaskBar
        {
            get
            {
                return _showInTaskBar;
            }
            set
            {
                _showInTaskBar = value;
                Changed(() => ShowInTaskBar);
            }
        }

        private bool _showMessageDialogInTaskBar;
        public bool ShowMessageDialogInTaskBar
        {
            get
            {
                return _showMessageDialogInTaskBar;
            }
            set
            {
                _showMessageDialogInTaskBar = value;
                Changed(() => ShowMessageDialogInTaskBar);
            }
        }

        private object _languageProperty;
        public object LanguageProperty
        {
            get
            {
                // Computed on first read and then cached, so a later change of
                // CultureInfo.CurrentCulture is not reflected. It uses CurrentCulture, not
                // CurrentUICulture.
                if (_languageProperty == null)
                {
                    _languageProperty = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
                }
                return _languageProperty;
            }
        }

        private object _flowDirectionProperty;
        public object FlowDirectionProperty
        {
            get
            {
                if (_flowDirectionProperty == null)
                {
                    // Uses CurrentUICulture, unlike the language above. The enum is stored boxed
                    // in an object, so null can act as the not-yet-computed marker, and the first
                    // value read is kept.
                    _flowDirectionProperty = CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                }
                return _flowDirectionProperty;
            }
        }

        private bool _isLowResolution;

        /// <summary>
        /// The setter stores the value without raising a change notification.
        /// </summary>
        public bool IsLowResolution
        {
            get
            {
                return _isLowResolution;
            }
            set
            {
                _isLowResolution = value;
            }
        }

        // Held as object, as the language and flow direction above are.
        private object _loginWindow;

        /// <summary>
        /// The setter takes only a Window, so the cast in the getter cannot fail; if null was
        /// stored, the getter returns null.
        /// </summary>
        public Window LoginWindow
        {
            get
            {
                return (Window)_loginWindow;
            }
            set
            {
                _loginWindow = value;
            }
        }
    }
}
