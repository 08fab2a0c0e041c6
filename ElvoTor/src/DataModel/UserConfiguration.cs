/*
 * Groups the per-user settings into three section objects, for the lockchart, the CKeys lockchart
 * and the lists.
 */
using ElvoTor.DataModel.SubModel.UserConfiguration;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// This class represents the user configuration
    /// </summary>
    public class UserConfiguration
    {
        #region Attributes
        private UserConfigurationLockchart lockchart;

        private UserConfigurationCKeysLockchart cKeysLockchart;

        private UserConfigurationLists lists;
        #endregion

        #region Constructors

        /// <summary>
        /// Each section is created here and its setter is private, so from outside the three
        /// references are never null and cannot be swapped. Callers change settings inside the
        /// section objects instead.
        /// </summary>
        public UserConfiguration()
        {
            this.Lockchart = new UserConfigurationLockchart();
            this.CKeysLockchart = new UserConfigurationCKeysLockchart();
            this.Lists = new UserConfigurationLists();
        }

        #endregion

        public UserConfigurationLockchart Lockchart
        {
            get
            {
                return this.lockchart;
            }
                        
            private set
            {
                this.lockchart = value;
            }
        }

        public UserConfigurationCKeysLockchart CKeysLockchart
        {
            get
            {
                return this.cKeysLockchart;
            }

            private set
            {
                this.cKeysLockchart = value;
            }
        }

        public UserConfigurationLists Lists
        {
            get
            {
                return this.lists;
            }

            private set
            {
                this.lists = value;
            }
        }
    }
}
