/*
 * Carries remote settings as mutable properties: certificate thumbprints with no format checks,
 * plus two fields with explicit starting values.
 */
namespace ElvoTor.Context
{
    public sealed class ProgramContextRemote
    {
        public ProgramContextRemote()
        {
        }

        public string ControllerCertificateThumbprint { get; set; }
        public string CLMCertificateThumbprint { get; set; }
        public string ControllerGenericCertificateThumbprint { get; set; }


        /// <summary>
        /// Starts as true, so this stays on unless a caller turns it off.
        /// </summary>
        private bool showRunAsAdmin = true;
        public bool ShowRunAsAdmin
        {
            get { return showRunAsAdmin; }
            set { showRunAsAdmin = value; }
        }

        //Revalidation Period Info
        private int RevalidationPeriod_ = 0;
        public int RevalidationPeriod
        {
            get { return RevalidationPeriod_; }
            set { RevalidationPeriod_ = value; }
        }

    }
}
