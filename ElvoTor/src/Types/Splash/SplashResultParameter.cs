using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Types.Splash
{
    /// <summary>
    /// The outcome of the start-up screen, read by the splash actions once the screen closes.
    /// </summary>
    public class SplashResultParameter : ParameterBase
    {
        public SplashResultParameter(SplashResult result)
        {
            Result = result;
        }

        public SplashResult Result { get; private set; }
    }
}
