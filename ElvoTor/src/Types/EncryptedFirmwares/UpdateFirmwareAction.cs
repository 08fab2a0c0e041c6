/*
 * Steps reported while updating key and CKey firmware and while using a CKey to upgrade cylinders.
 * Values 1 to 8 come in Key and CKey pairs, odd for Key and even for CKey, so UpdatedInsertNextKey
 * is 3 and UpdatedInsertNextCKey is 4. Values 9 to 17 name the cylinder upgrade steps, from
 * inserting the CKey to downloading firmware into it. The last two, 16 and 17, give the two
 * outcomes of reading the results.
 */
namespace ElvoTor.Types.EncryptedFirmwares
{
  public enum UpdateFirmwareAction
  {
    None                                                        =  0,
    InsertKey                                                   =  1,
    InsertCKey                                                  =  2,
    UpdatedInsertNextKey                                        =  3,
    UpdatedInsertNextCKey                                       =  4,
    NotUpdatedInsertNextKey                                     =  5,
    NotUpdatedInsertNextCKey                                    =  6,
    UpdatingKey                                                 =  7,
    UpdatingCKey                                                =  8,
    InsertCKeyToUpgradeCylinders                                =  9,
    NotUpdatedInsertNextCKeyToUpgradeCylinders                  = 10,
    NotUpdatedBecauseOfBatteryInsertNextCKeyToUpgradeCylinders  = 11,
    UpdatingCKeyToUpgradeCylinders                              = 12,
    UpdatedInsertNextCKeyToUpgradeCylinders                     = 13,
    DownloadingCylinderFirmwareIntoCKey                         = 14,
    FirmwareAndTaskDownloadedReadResults                        = 15,
    ResultsNotReadOK                                            = 16,
    ResultsReadOK                                               = 17
  }
}
