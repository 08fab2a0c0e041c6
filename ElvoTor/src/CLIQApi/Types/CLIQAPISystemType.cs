/*
 * CLIQ API system kinds with explicit codes that do not follow source order, e.g. NormalAESV2 = 75
 * is numerically below NormalAES = 78.
 */
namespace ElvoTor.CLIQApi.Types
{
    public enum CLIQAPISystemType
    {
        None = 0,

        HeaderDES = 48,
        HeaderAES = 49,

        NormalDES = 77,
        NormalAES = 78,
        NormalAESV2 = 75,
        NormalDESV2 = 79,

        RemoteDES = 82,
        RemoteAES = 84,
        RemoteDESV2 = 83,
        RemoteAESV2 = 81
    }
}
