using ElvoTor.DataModel;
using ElvoTor.Services.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for the CLIQ CylinderGroup lists
    /// </summary>
    public interface ICLIQCylinderGroupsService
    {
        /// <summary>
        /// False until the groups have been loaded.
        /// </summary>
        bool DataLoaded { get; }

        ObservableCollection<CLIQCylinderGroup> GetCLIQCylinderGroupsBySystem(int idSystem);

        CLIQCylinderGroup GetCLIQCylinderGroupByID(int idSystem, int idCLIQCylinderGroup);
    }
}
