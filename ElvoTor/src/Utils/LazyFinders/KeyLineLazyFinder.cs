/*
 * Looks up a KeyLine by system ID and key line ID through IKeyLinesService, which
 * ServiceLocator.Current supplies the first time the property is read.
 */
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.LazyFinders
{
    public class KeyLineLazyFinder
    {
        private static IKeyLinesService _keyLinesService;
        private static IKeyLinesService KeyLinesService
        {
            get
            {
                if (_keyLinesService == null)
                {
                    _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                }
                return _keyLinesService;
            }
        }

        public KeyLineLazyFinder() { }

        /// <summary>
        /// Instances hold no state, so every instance reaches the same cached service.
        /// </summary>
        public KeyLine Get(int idSystem, int idKeyLine)
        {
            return KeyLinesService.GetKeyLineByID(idSystem, idKeyLine);
        }
    }
}
