/*
 * Archival service lifecycle that has only a start call and a stop call.
 */
namespace ElvoTor.Managers.Archival.Interface
{
    public interface IArchivalManager
    {
        void Start();
        void Stop();
    }
}
