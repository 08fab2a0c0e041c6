/*
 * Produces the same identity text as the hand-out electronic key generator for the given key and
 * person, so the hand-in and hand-out log entries for one key and person carry matching
 * identities.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System.Security.Policy;
using System.Text.Json;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandInElectronicKeyCustomIDGenerator
    {
        public HandInElectronicKeyCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(ElectronicKey electronicKey, Person person)
        {
            // Delegates to a new hand-out generator on each call; the two outputs change together.
            return new HandOutElectronicKeyCustomIDGenerator().GenerateCustomIdentity(electronicKey, person);
        }
    }
}
