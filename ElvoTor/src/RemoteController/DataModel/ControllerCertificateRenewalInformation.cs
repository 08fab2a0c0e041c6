/*
 * Holds a new controller certificate's thumbprint and expiration as plain settable properties,
 * starting as an empty string and DateTime.MinValue, with no check that the two agree.
 */
using System;

namespace ElvoTor.RemoteController.DataModel
{
    public class ControllerCertificateRenewalInformation
    {
        private string _thumbprint;
        private DateTime _expiration;

        public ControllerCertificateRenewalInformation()
        {
            NewControllerCertificateThumbprint = "";
            // MinValue here stands for an expiration that has not yet been assigned.
            NewControllerCertificateExpiration = DateTime.MinValue;
        }
        public string NewControllerCertificateThumbprint
        {
            get => _thumbprint;
            set => _thumbprint = value;
        }

        public DateTime NewControllerCertificateExpiration
        {
            get => _expiration;
            set => _expiration = value;
        }



    }
}
