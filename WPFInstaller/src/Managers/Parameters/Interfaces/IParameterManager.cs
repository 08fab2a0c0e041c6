using System;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Parameters.DataModel;

namespace WPFInstaller.Managers.Parameters.Interfaces
{
    /// <summary>
    /// Interface that defines the parameter manager behaviour.
    /// </summary>
    public interface IParameterManager : IManagerBase, IDisposable
    {
        #region Methods        

        /// <summary>
        /// Method that adds a parameter to a dictionary.
        /// </summary>
        void AddParameter(ParameterBase param);

        /// <summary>
        /// Method that gets a parameter from a dictionary.
        /// </summary>
        T GetParameter<T>() where T : ParameterBase;

        /// <summary>
        /// Method that gets a parameter from a dictionary.
        /// </summary>
        T GetParameter<T>(string id) where T : ParameterBase;

        /// <summary>
        /// Method that checks if a parameter exists in the dictionary.
        /// </summary>
        bool ExistsParameter<T>() where T : ParameterBase;

        #endregion
    }
}
