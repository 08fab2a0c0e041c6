/*
 * Parameter object carrying a path string exactly as given, without validation, and replaceable
 * through its public setter.
 */
using WPFInstaller.Managers.Parameters.DataModel;

namespace WPFInstaller.Parameters
{
    public class SelectedPathResultParameter : ParameterBase
    {
        public SelectedPathResultParameter(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }
}
