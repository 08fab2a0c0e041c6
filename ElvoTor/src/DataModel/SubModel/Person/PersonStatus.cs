/*
 * Person status, active or inactive; None is zero and therefore the default value.
 */
namespace ElvoTor.DataModel.SubModel.Person
{
    public enum PersonStatus
    {
        None,
        Active,
        Inactive
    }
}
