/*
 * Holds a parameter's string ID, which defaults to the runtime type's name.
 */
namespace ElvoTor.Managers.Parameters.DataModel;

public class ParameterBase
{
    public ParameterBase()
    {
        ID = GetType().ToString();
    }

    public ParameterBase(string id)
    {
        ID = id;
    }

    public string ID { get; set; }
}
