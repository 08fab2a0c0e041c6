/*
 * Person title choices, including Company; None is zero and therefore the default value.
 */
namespace ElvoTor.DataModel.SubModel.Person
{
    public enum PersonTitle
    {
        None,
        Dr,
        Mr,
        Miss,
        Mrs,
        Company
    }
}
