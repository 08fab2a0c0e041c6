/*
 * Holds one text-only row of a to-do report that describes a cylinder by its names, markings and
 * side. The constructor leaves every field at its empty-string initializer, and callers fill the
 * row through the property setters, which store values as given.
 */
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Utils.DependencyInjection;


namespace ElvoTor.Managers.Reports.DataModel.Jobs
{
    public class TodoListReportItem
    {
        private string  _CylinderName           = "";
        private string  _CylinderSecondName     = "";
        private string  _CylinderMarking        = "";
        private string  _CylinderAltMarking     = "";
        private string  _CylinderSide           = "";

        /// <summary>
        /// Sets nothing, so all five columns read as empty strings until they are assigned.
        /// </summary>
        public TodoListReportItem()
        {

            
        }

        #region Props

        /// <summary>
        /// Setters compare the new value with the stored one and return early on a match. Since no
        /// notification follows, this only skips a redundant write.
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

        /// <summary>
        /// The side is free text here, and no set of allowed values is enforced.
        /// </summary>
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
        #endregion
    }
}
