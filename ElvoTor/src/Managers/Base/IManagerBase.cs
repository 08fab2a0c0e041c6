namespace ElvoTor.Managers.Base
{
    /// <summary>
    /// Common contract of the managers registered in the service locator.
    /// </summary>
    public interface IManagerBase
    {
    }
}
