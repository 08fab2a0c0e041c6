/*
 * Declares parameters fetched by ParameterBase subtype; one GetParameter overload also takes a
 * string id.
 */
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Managers.Parameters.Interfaces
{
    public interface IParameterManager: IManagerBase
    {
        void AddParameter(ParameterBase param);
        T GetParameter<T>() where T: ParameterBase;
        T GetParameter<T>(string id) where T: ParameterBase;
        bool ExistsParameter<T>() where T: ParameterBase;
    }
}
