/*
 * Looks up a hand-in by system ID and hand-in ID. When the system is the current one it asks the
 * local hand-ins service, and for any other system it asks the hand-ins transceiver. Both are
 * resolved from the service locator on first use and cached in static fields shared by all
 * instances.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class HandInLazyFinder
    {
        private static IHandInsService handInService;
        private static IHandInsTransceiver handInTransceiver;

        private static IHandInsService HandInService
        {
            get
            {
                if (handInService == null)
                {
                    handInService = ServiceLocator.Current.GetService<IHandInsService>();
                }
                return handInService;
            }
        }

        private static IHandInsTransceiver HandInTransceiver
        {
            get
            {
                if (handInTransceiver == null)
                {
                    handInTransceiver = ServiceLocator.Current.GetService<IHandInsTransceiver>();
                }
                return handInTransceiver;
            }
        }

        public HandIn Get(int idSystem, int id)
        {
            // The current system is read on every call, so switching systems changes which source
            // answers.
            if (idSystem == ProgramContext.Current.System.CurrentSystem.ID)
            {
                return HandInService.GetHandInByID(idSystem, id);
            }
            else
            {
                return HandInTransceiver.GetHandInByID(idSystem, id);
            }
        }
    }
}
