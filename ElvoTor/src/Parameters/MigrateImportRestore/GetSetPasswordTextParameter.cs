/*
 * Carries one text string in a ParameterBase. The setter is public, so any holder of the object
 * can replace Text after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.MigrateImportRestore
{
    public class GetSetPasswordTextParameter : ParameterBase
    {
        private string _Text = string.Empty;

        public GetSetPasswordTextParameter(string text)
        {
            Text = text;
        }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
    }
}
