/*
 * Declares two load-state flags, int getters for the next employee and visitor numbers, and
 * UpdateCounters.
 */
namespace ElvoTor.Services.Interfaces
{
    public interface ICountersService
    {
        bool DataLoaded { get; }

        bool LoadingData { get; }

        int GetNextEmployeeNumber();

        int GetNextVisitorNumber();

        void UpdateCounters();
    }
}
