using System;

namespace ElvoTor.Actions.Base
{
    /// <summary>
    /// Common contract of every action class; the shared services live in ActionsBase.
    /// </summary>
    public interface IActionsBase : IDisposable
    {
    }
}
