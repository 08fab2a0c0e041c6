/*
 * Keeps two integer counters, the next employee number and the next visitor number, both starting
 * at 0. Nothing here increments them, so a caller must write back each advanced value.
 */
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel
{
    public class Counters : PropertyChangedNotifier
    {
        public Counters()
            :base()
        {

        }

        public int NextEmployeeNumber
        {
            get { return mNextEmployeeNumber; } 
            set
            {
                // Reassigning the current value returns early and skips Changed.
                if (value == mNextEmployeeNumber)
                    return;
                mNextEmployeeNumber = value;
                Changed();
            }
        }

        public int NextVisitorNumber
        {
            get { return mNextVisitorNumber; }
            set
            {
                if (value == mNextVisitorNumber)
                    return;
                mNextVisitorNumber = value;
                Changed();
            }
        }

        private int mNextEmployeeNumber;
        private int mNextVisitorNumber;

    }
}
