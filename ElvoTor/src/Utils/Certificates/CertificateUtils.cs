using System;
using System.Security.Cryptography.X509Certificates;

namespace ElvoTor.Utils.Certificates;

/// <summary>
///     Class with utils operations on certificates.
/// </summary>
public static class CertificateUtils
{
    /// <summary>
    ///     Installs a CA certificate into the local machine root store.
    /// </summary>
    /// <param name="caContentBase64">The base64 encoded string of the CA certificate.</param>
    /// <returns>True if the operation was completed successfully. Otherwise False</returns>
    public static bool InstallCAInRootStore(string caContentBase64)
    {
        // Any failure, such as invalid base64, bad certificate data or no rights to write the
        // machine store, returns false instead of throwing.
        try
        {
            // format the content
            var caContent = Convert.FromBase64String(caContentBase64);

            var x509RootStore = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            // Writing to the local machine root store normally needs administrator rights.
            x509RootStore.Open(OpenFlags.ReadWrite);

            var ca = new X509Certificate2(caContent);

            // Adding a certificate already in the store does not fail.
            x509RootStore.Add(ca);
            x509RootStore.Close();

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
