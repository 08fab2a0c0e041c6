/*
 * Wraps one SystemData; the property is get-only, so it can be set only in the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Authentication
{
    public class ShowUserLoginViewParameter : ParameterBase
    {
        public ShowUserLoginViewParameter(SystemData system)
        {
            System = system;
        }

        public SystemData System { get; }
    }
}
