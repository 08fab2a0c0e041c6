/*
 * Produces the same identity text as the hand-out CKey generator for the given key and user, so
 * hand-in and hand-out log entries for one key carry matching identities.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System.Security.Policy;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandInCKeyCustomIDGenerator
    {

        public HandInCKeyCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(CKey cKey, User user)
        {
            // A new hand-out generator is created on each call, so any change to its format also
            // changes this output.
            return new HandOutCKeyCustomIDGenerator().GenerateCustomIdentity(cKey, user);
        }
    }
}
