/*
 * Declares showing the splash screen, which returns a SplashResult. Implementations are
 * disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Types.Splash;
using System;

namespace ElvoTor.Actions.Interfaces
{
    public interface ISplashActions:IActionsBase, IDisposable
    {
        SplashResult ShowSplashScreen();
    }
}
