using System.ComponentModel;

namespace ElvoTor.DataModel.Interfaces
{
    /// <summary>
    /// Base interface for every entity of the data model: entities validate their fields by
    /// property name.
    /// </summary>
    public interface IEntity : IDataErrorInfo
    {
    }
}
