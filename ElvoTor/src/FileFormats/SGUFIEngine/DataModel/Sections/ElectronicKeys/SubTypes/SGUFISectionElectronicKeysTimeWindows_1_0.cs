/*
 * Wraps the list of time windows for an electronic key.
 */
using System.Collections.Generic;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys.SubTypes
{
    /// <summary>
    /// ElectronicKeys section (Level 2) - Time Windows v1.0
    /// </summary>
    public class SGUFISectionElectronicKeysTimeWindows_1_0
    {
        #region Fields

        private List<SGUFISectionElectronicKeysTimeWindow_1_0> _timeWindows;

        #endregion
        public SGUFISectionElectronicKeysTimeWindows_1_0 ()
        {
            // Creating the list here means a new instance returns an empty list rather than null,
            // so callers can add windows at once.
            TimeWindows = new List<SGUFISectionElectronicKeysTimeWindow_1_0>();
        }
        #region Properties

        /// <summary>
        /// The public setter can replace the list, including with null.
        /// </summary>
        public List<SGUFISectionElectronicKeysTimeWindow_1_0> TimeWindows
        {
            get { return _timeWindows; }
            set { _timeWindows = value; }
        }

        #endregion
    }
}
