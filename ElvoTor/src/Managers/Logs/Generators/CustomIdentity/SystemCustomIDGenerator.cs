/*
 * Formats a system's log identity as the localized System label, a colon and space, and the system
 * number. This is the same number the key and schedule template generators fetch through
 * ISystemsService.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class SystemCustomIDGenerator
    {
        public SystemCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(SystemData system)
        {
            return Resources.System + ": " + system.SystemNumber;
        }
    }
}
