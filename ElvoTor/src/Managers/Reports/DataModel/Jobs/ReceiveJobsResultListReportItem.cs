/*
 * Holds one text-only row of a job-result report: a cylinder's names, markings and side, together
 * with a result, a job quantity and a not-completed value. The parameterless constructor sets
 * nothing, so every column starts as the empty string from its field initializer, and a caller
 * fills the row through the property setters. No value is computed, checked or converted here, and
 * counts such as the quantity arrive already formatted as strings.
 */
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Utils.DependencyInjection;


namespace ElvoTor.Managers.Reports.DataModel.Jobs
{
    public class ReceiveJobsResultListReportItem
    {
        private string  _CylinderName           = "";
        private string  _CylinderSecondName     = "";
        private string  _CylinderMarking        = "";
        private string  _CylinderAltMarking     = "";
        private string  _CylinderSide           = "";
        private string  _Result                 = "";
        /// <summary>
        /// The quantity is stored as a string, so any numeric formatting is done by the caller, and
        /// a count of zero must be supplied as text.
        /// </summary>
        private string _JobQty                 = "";
        private string _NotCompleted                 = "";

        /// <summary>
        /// Leaves all eight fields at their empty-string initial values.
        /// </summary>
        public ReceiveJobsResultListReportItem()
        {

            
        }

        #region Props

        /// <summary>
        /// Each setter returns early when the new value equals the stored one. Nothing else is
        /// triggered, so the early return only avoids a redundant write.
        /// </summary>
        public string CylinderName
        {
            get { return _CylinderName; }
            set
            {
                if (_CylinderName == value)
                {
                    return;
                }

                _CylinderName = value;
            }
        }

        public string CylinderSecondName
        {
            get { return _CylinderSecondName; }
            set
            {
                if (_CylinderSecondName == value)
                {
                    return;
                }

                _CylinderSecondName = value;
            }
        }

        public string CylinderMarking
        {
            get { return _CylinderMarking; }
            set
            {
                if (_CylinderMarking == value)
                {
                    return;
                }

                _CylinderMarking = value;
            }
        }

        public string CylinderAltMarking
        {
            get { return _CylinderAltMarking; }
            set
            {
                if (_CylinderAltMarking == value)
                {
                    return;
                }

                _CylinderAltMarking = value;
            }
        }

        public string CylinderSide
        {
            get { return _CylinderSide; }
            set
            {
                if (_CylinderSide == value)
                {
                    return;
                }

                _CylinderSide = value;
            }
        }

        public string Result
        {
            get { return _Result; }
            set
            {
                if (_Result == value)
                {
                    return;
                }

                _Result = value;
            }
        }

        public string JobQty
        {
            get { return _JobQty; }
            set
            {
                if (_JobQty == value)
                {
                    return;
                }

                _JobQty = value;
            }
        }

        /// <summary>
        /// Like JobQty, this holds whatever text the caller supplies, with nothing here tying it to
        /// the quantity.
        /// </summary>
        public string NotCompleted
        {
            get { return _NotCompleted; }
            set
            {
                if (_NotCompleted == value)
                {
                    return;
                }

                _NotCompleted = value;
            }
        }
        #endregion
    }
}
