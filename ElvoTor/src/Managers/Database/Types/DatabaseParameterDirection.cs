/*
 * Parameter directions; Input is zero, so an unset direction means input.
 */
namespace ElvoTor.Managers.Database.Types
{
    public enum DatabaseParameterDirection
    {
        Input,
        InputOutput,
        Output
    }
}
