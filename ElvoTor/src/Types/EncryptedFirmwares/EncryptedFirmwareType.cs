/*
 * Kinds of encrypted firmware image by target device; None is 0.
 */
namespace ElvoTor.Types.EncryptedFirmwares
{
  public enum EncryptedFirmwareType
  {
    None        = 0,
    Key         = 1,
    Cylinder    = 2,
    CKey        = 3,
    Downloader  = 4
  }
}
