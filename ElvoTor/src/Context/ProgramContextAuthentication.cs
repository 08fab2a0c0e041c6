/*
 * Holds the current sign-in state as plain get/set properties over private fields. Nothing here
 * links the user, key, rights and accesses to one another, so whoever assigns one is responsible
 * for keeping the others consistent.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Context
{
    public sealed class ProgramContextAuthentication
    {
        /// <summary>
        /// Leaves every property at its type's default, so nothing counts as authenticated until a
        /// caller assigns it.
        /// </summary>
        public ProgramContextAuthentication()
        {
        }

        private User AuthenticatedUser_;
        public User AuthenticatedUser
        {
            get { return AuthenticatedUser_; }
            set { AuthenticatedUser_ = value; }
        }

        private CKey AuthenticatedCKey_;
        public CKey AuthenticatedCKey
        {
            get { return AuthenticatedCKey_; }
            set { AuthenticatedCKey_ = value; }
        }

        private UserRightItems UserRights_;
        public UserRightItems UserRights
        {
            get { return UserRights_; }
            set { UserRights_ = value; }
        }

        private Accesses CKeyAccesses_;
        public Accesses CKeyAccesses
        {
            get { return CKeyAccesses_; }
            set { CKeyAccesses_ = value; }
        }


    }
}
