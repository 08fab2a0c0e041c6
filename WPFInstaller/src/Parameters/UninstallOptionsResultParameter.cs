/*
 * Parameter object carrying the UninstallOptionsResultType chosen at construction; the public
 * setter lets receivers change it afterwards.
 */
using WPFInstaller.Managers.Parameters.DataModel;
using WPFInstaller.Types;

namespace WPFInstaller.Parameters
{
    public class UninstallOptionsResultParameter : ParameterBase
    {
        public UninstallOptionsResultParameter(UninstallOptionsResultType mode)
        {
            UninstallMode = mode;
        }

        public UninstallOptionsResultType UninstallMode { get; set; }
    }
}
