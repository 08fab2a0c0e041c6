/*
 * Person type, employee or visitor; None is zero and therefore the default value.
 */
namespace ElvoTor.DataModel.SubModel.Person
{
    public enum PersonType
    {
        None,
        Employee,
        Visitor
    }
}
