/*
 * Returns logo image bytes for an AA code, in a normal variant and a white variant.
 */
using ElvoTor.CLIQ.CLIQObjects;

namespace ElvoTor.Managers.Branding.Interfaces
{
    public interface IBrandingManager
    {
        byte[] GetAACompanyLogo(AACode aaCode);
        byte[] GetAACompanyLogoWhite(AACode aaCode);
    }
}
