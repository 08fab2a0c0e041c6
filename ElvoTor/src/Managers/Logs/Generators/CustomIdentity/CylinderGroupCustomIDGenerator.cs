/*
 * Builds the log identity text for a cylinder group: the localized Name label, a colon and space,
 * then the group's name.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Types;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class CylinderGroupCustomIDGenerator
    {
        public CylinderGroupCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(CylinderGroup cylinderGroup)
        {
            return Resources.Name + ": " + cylinderGroup.Name;
        }
    }
}
