/*
 * Declares reading and saving the application Configuration record.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IConfigurationActions : IActionsBase
    {
        Configuration GetConfiguration();
        void UpdateConfiguration(Configuration configuration);
    }
}
