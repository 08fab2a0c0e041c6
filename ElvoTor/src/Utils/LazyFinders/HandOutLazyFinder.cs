/*
 * Looks up a hand-out by system ID and hand-out ID. When the system is the current one it asks the
 * local hand-outs service, and for any other system it asks the hand-outs transceiver. Both are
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
    public class HandOutLazyFinder
    {
        private static IHandOutsService handOutService;
        private static IHandOutsTransceiver handOutTransceiver;

        private static IHandOutsService HandOutService
        {
            get
            {
                if (handOutService == null)
                {
                    handOutService = ServiceLocator.Current.GetService<IHandOutsService>();
                }
                return handOutService;
            }
        }

        private static IHandOutsTransceiver HandOutTransceiver
        {
            get
            {
                if (handOutTransceiver == null)
                {
                    handOutTransceiver = ServiceLocator.Current.GetService<IHandOutsTransceiver>();
                }
                return handOutTransceiver;
            }
        }

        public HandOut Get(int idSystem, int id)
        {
            // The current system is read on every call, so switching systems changes which source
            // answers.
            if (idSystem == ProgramContext.Current.System.CurrentSystem.ID)
            {
                return HandOutService.GetHandOutByID(idSystem, id);
            }
            else
            {
                return HandOutTransceiver.GetHandOutByID(idSystem, id);
            }
        }
    }
}
