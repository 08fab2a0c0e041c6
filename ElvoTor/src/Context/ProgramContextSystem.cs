/*
 * Holds the currently loaded system and raises a change notification whenever it is assigned.
 * Commands read its SystemNumber and ID.
 */
namespace ElvoTor.Context
{
    public class ProgramContextSystem : Utils.Base.PropertyChangedNotifier
    {
        public ProgramContextSystem()
        {
        }

        private DataModel.SystemData _system;

        public DataModel.SystemData CurrentSystem
        {
            get
            {
                return _system;
            }
            set
            {
                _system = value;
                // Raised on every assignment, even when the same object is assigned again.
                Changed(() => CurrentSystem);
            }
        }
    }
}
