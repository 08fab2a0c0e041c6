using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// The singular and plural names lead to different routines. "HandOutInTextTemplateDelete" and
    /// "HandOutInTextTemplatesDelete" differ only by the "s".
    /// </summary>
    public class HandOutInTextTemplatesStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandOutInTextTemplatesStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        public string GetHandOutInTextTemplates
        {
            get { return Schema + "HandOutInTextTemplatesGet"; }
        }

        public string CreateHandOutInTextTemplate
        {
            get { return Schema + "HandOutInTextTemplateCreate"; }
        }

        /// <summary>
        /// This is a separate routine from the plain create, and both must exist on the server.
        /// </summary>
        public string CreateHandOutInTextTemplateExtended
        {
            get { return Schema + "HandOutInTextTemplateCreateExtended"; }
        }

        public string UpdateHandOutInTextTemplate
        {
            get { return Schema + "HandOutInTextTemplateUpdate"; }
        }

        public string DeleteHandOutInTextTemplate
        {
            get { return Schema + "HandOutInTextTemplateDelete"; }
        }

        /// <summary>
        /// This is the plural delete, distinct from the single delete above.
        /// </summary>
        public string DeleteHandOutInTextTemplates
        {
            get { return Schema + "HandOutInTextTemplatesDelete"; }
        }
    }
}
