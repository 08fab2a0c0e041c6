using ElvoTor.ViewModels.Bases;
using System.Reflection;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// About dialog: shows the program's version.
    /// </summary>
    public class ViewModelAbout : ViewModelBase
    {
        public string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public override void DeferredConstructor()
        {
            CloseVisible = true;
        }
    }
}
