// Stand-in for Telerik UI for WPF text inputs: only the members this project calls, on WPF's
// own text and password boxes.
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadWatermarkTextBox : TextBox
    {
    }

    /// <summary>
    /// WPF's password box cannot be derived from, so this control hosts one.
    /// </summary>
    public class RadPasswordBox : ContentControl
    {
        private readonly PasswordBox passwordBox = new PasswordBox();

        public RadPasswordBox()
        {
            Content = passwordBox;
        }

        public string Password
        {
            get { return passwordBox.Password; }
            set { passwordBox.Password = value; }
        }

        public SecureString SecurePassword => passwordBox.SecurePassword;
    }
}
