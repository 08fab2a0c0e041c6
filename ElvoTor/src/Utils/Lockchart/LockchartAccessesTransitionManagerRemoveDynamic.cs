/*
 * Strips the leading ON from both access sides: ON_OFF becomes OFF_OFF and ON_ON becomes OFF_ON,
 * while every other value is kept.
 */
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Utils.Lockchart.Base;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesTransitionManagerRemoveDynamic : LockchartAccessesTransitionBase
    {
        public LockchartAccessesTransitionManagerRemoveDynamic()
        {

        }

        /// <summary>
        /// Handles side A on the first pass and side B on the second. For example, (ON_ON, ON_OFF)
        /// returns (OFF_ON, OFF_OFF), and (ON, OFF_ON) is returned unchanged.
        /// </summary>
        public AccessTypes Transition(AccessTypes access)
        {
            AccessType A = access.A;
            AccessType B = access.B;

            for (int i = 1; i <= 2; i++)
            {
                AccessType currentAccessType = A;

                if (i == 2) currentAccessType = B;

                switch (currentAccessType)
                {
                    case AccessType.ON_OFF:
                        currentAccessType = AccessType.OFF_OFF;
                        break;
                    case AccessType.ON_ON:
                        currentAccessType = AccessType.OFF_ON;
                        break;

                    default:
                        break;
                }

                if(i == 1)
                {
                    A = currentAccessType;
                }
                else
                {
                    B = currentAccessType;
                }
            }


            return AccessTypes.Get(A, B);
        }
    }
}
