using ElvoTor.Types.Splash;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Splash;

/// <summary>
/// Carries the outcome of the start-up screen.
/// </summary>
public class SplashResultParameter : ParameterBase
{
    public SplashResultParameter(SplashResult result)
    {
        Result = result;
    }

    public SplashResult Result { get; internal set; }
}
