/*
 * Base for entity-ID log blocks: ToString yields an empty string unless a subclass overrides it.
 */
namespace ElvoTor.Managers.Logs.LogBusinessDataModel.Base
{
    public class LogBusinessEntityBaseInformation
    {
        public const string KHeader = "<Entity ID>";


        public LogBusinessEntityBaseInformation() { }
        public override string ToString()
        {
            return "";
        }
    }
}
