/*
 * Bundles five values for a login view: four strings (user name, system number, project and C-key
 * mark) and a CLIQAPIElementIdentity for the C-key.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    public class ShowLoginViewParameter : ParameterBase
    {
        public ShowLoginViewParameter(string userName, string systemNumber, string project, string cKeyMark, CLIQAPIElementIdentity cKeyIdentity)
        {
            UserName = userName;
            SystemNumber = systemNumber;
            Project = project;
            CKeyMark = cKeyMark;
            CKeyIdentity = cKeyIdentity;
        }

        /// <summary>
        /// These four strings have private setters, so they are fixed once the constructor has run.
        /// </summary>
        public string UserName { get; private set; }
        public string SystemNumber { get; private set; }
        public string Project { get; private set; }
        public string CKeyMark { get; private set; }
        /// <summary>
        /// Unlike the strings above, CKeyIdentity has a public setter, so any caller can replace it
        /// after construction.
        /// </summary>
        public CLIQAPIElementIdentity CKeyIdentity { get; set; }
    }
}
