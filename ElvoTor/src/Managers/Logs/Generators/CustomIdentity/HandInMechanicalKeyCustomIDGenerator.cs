/*
 * Produces the same identity text as the hand-out mechanical key generator, so hand-in and
 * hand-out entries for one key match.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class HandInMechanicalKeyCustomIDGenerator
    {

        public HandInMechanicalKeyCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(MechanicalKey mechanicalKey, Person person)
        {
            return new HandOutMechanicalKeyCustomIDGenerator().GenerateCustomIdentity(mechanicalKey, person);
        }
    }
}
