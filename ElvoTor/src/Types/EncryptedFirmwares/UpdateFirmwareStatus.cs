/*
 * Status values of a firmware update. The insert, updating and remove states come as Key and CKey
 * pairs, such as 1 and 2 or 6 and 7. Value 5 covers loading cylinder firmware into a CKey, and 10
 * covers reading results.
 */
namespace ElvoTor.Types.EncryptedFirmwares
{
  public enum UpdateFirmwareStatus
  {
    None                              =  0,
    InsertKey                         =  1,
    InsertCKey                        =  2,
    UpdatingKey                       =  3,
    UpdatingCKey                      =  4,
    DownloadingCylinderFirmwareIntoCKey = 5,
    RemoveKey                         =  6,
    RemoveCKey                        =  7,
    RemoveWrongKey                    =  8,
    RemoveWrongCKey                   =  9,
    ReadResults                       = 10
  }
}
