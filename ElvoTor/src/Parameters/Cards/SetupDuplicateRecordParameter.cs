/*
 * Wraps one Person as a parameter object. The reference is stored as given, null included, and an
 * internal setter allows later replacement.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    public class SetupDuplicateRecordParameter : ParameterBase
    {
        public SetupDuplicateRecordParameter(Person person)
        {
            Person = person;
        }

        public Person Person { get; internal set; }
    }
}
