using System;

namespace ElvoTor.Services.Base
{
    /// <summary>
    /// Describes a service. The service locator disposes the services it holds when the
    /// application closes.
    /// </summary>
    public interface IServiceBase : IDisposable
    {
    }
}
