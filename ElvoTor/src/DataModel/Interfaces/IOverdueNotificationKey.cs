namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// Marks the key kinds (C-Keys, electronic and mechanical keys) that overdue notifications can
    /// refer to.
    /// </summary>
    public interface IOverdueNotificationKey
    {
    }
}
