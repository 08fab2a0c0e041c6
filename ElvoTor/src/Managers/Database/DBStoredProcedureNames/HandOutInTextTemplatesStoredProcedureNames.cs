/*
 * Supplies the qualified names of the hand-out text template routines in one schema. Each property
 * appends a fixed routine name to Schema, which already ends in a dot, and builds a new string on
 * each read.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames.Base;

namespace ElvoTor.Managers.Database.DBStoredProcedureNames
{
    /// <summary>
    /// The singular and plural names lead to different routines. "DeleteHandOutTextTemplate" and
    /// "DeleteHandOutTextTemplates" differ only by the "s".
    /// </summary>
    public class HandOutInTextTemplatesStoredProcedureNames : StoredProcedureNamesBase
    {
        public HandOutInTextTemplatesStoredProcedureNames(string schema)
            : base(schema)
        {
        }

        /// <summary>
        /// The property names contain "HandOutIn" but the routine names drop the "In": with schema
        /// "dbo" this returns "dbo.GetHandOutTextTemplates".
        /// </summary>
        public string GetHandOutInTextTemplates
        {
            get { return Schema + "GetHandOutTextTemplates"; }
        }

        public string CreateHandOutInTextTemplate
        {
            get { return Schema + "CreateHandOutTextTemplate"; }
        }

        /// <summary>
        /// A separate routine from CreateHandOutTextTemplate, so the two names change
        /// independently.
        /// </summary>
        public string CreateHandOutInTextTemplateExtended
        {
            get { return Schema + "CreateHandOutTextTemplateExtended"; }
        }

        public string UpdateHandOutInTextTemplate
        {
            get { return Schema + "UpdateHandOutTextTemplate"; }
        }

        public string DeleteHandOutInTextTemplate
        {
            get { return Schema + "DeleteHandOutTextTemplate"; }
        }

        public string DeleteHandOutInTextTemplates
        {
            get { return Schema + "DeleteHandOutTextTemplates"; }
        }
    }
}
