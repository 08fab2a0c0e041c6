using Telerik.Windows.Controls;

namespace ElvoTor.CustomControls.Alerts
{
    /// <summary>
    /// Desktop alert with two lines of text under its header, shown by the alert manager.
    /// </summary>
    public class CustomAlert : RadDesktopAlert
    {
        public string FirstLine { get; set; }

        public string SecondLine { get; set; }
    }
}
