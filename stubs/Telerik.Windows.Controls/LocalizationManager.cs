// Stand-in for Telerik UI for WPF's localization: only the members this project calls.
namespace Telerik.Windows.Controls
{
    public class LocalizationManager
    {
        public static LocalizationManager Manager { get; set; } = new LocalizationManager();

        /// <summary>
        /// The text for a key; null when there is none, so the control keeps its own text.
        /// </summary>
        public virtual string GetStringOverride(string key)
        {
            return null;
        }
    }
}
