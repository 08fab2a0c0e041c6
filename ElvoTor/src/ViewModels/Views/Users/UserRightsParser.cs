/*
 * Converts a user's rights between the UserRightItems tree and a flat byte array, and builds the
 * default tree that the array is applied to. DataToRaw writes one fixed six-byte record per right.
 * RawToData always starts from GetDefaultUserRights and, for the User role only, overlays each
 * stored record onto the default item with the same item type. Because the defaults come first,
 * rights absent from the stored data keep their default state, and a record whose type Get cannot
 * find is skipped. The default tree is six root rights, each with its own child rights.
 */
using ElvoTor.DataModel;
using System;
using System.IO;
using ElvoTor.Types.User;
using ElvoTor.Types.UserRights;
using UserRights = ElvoTor.Types.UserRights;

namespace ElvoTor.ViewModels.Views.Users
{
    public static class UserRightsParser
    {
        #region Functions
        /// <summary>
        /// Returns null both for a null tree and for a tree with no rights, so an empty array is
        /// never returned.
        /// </summary>
        public static byte[] DataToRaw( UserRightItems rights )
        {
            if( rights == null )
            {
                return null;
            }

            MemoryStream memoryStream = new MemoryStream( );
            var userRights = rights.GetList( );
            int count = userRights.Count;

            for( int i = 0; i < count; i++ )
            {
                UserRightItem userRight = userRights[i];

                // Record layout, 6 bytes: Mode at offset 0, ItemType as a 4-byte int at 1 to 4,
                // ValueType at 5; e.g. three rights give 18 bytes. Only the first byte of the
                // converted Mode is written.
                memoryStream.Write( BitConverter.GetBytes( ( byte )userRight.Mode ), 0, 1 );
                // BitConverter uses the machine's byte order, and RawToData reads the value back
                // with BitConverter.ToInt32, so both sides must share the same endianness.
                memoryStream.Write( BitConverter.GetBytes( ( int )userRight.ItemType ), 0, 4 );
                memoryStream.WriteByte( ( byte )userRight.ValueType );
            }

            // Rewinds to the start so the following Read copies the whole stream.
            long length = memoryStream.Seek( 0, SeekOrigin.Begin );

            if( memoryStream.Length == 0 )
            {
                return null;
            }

            byte[] raw = new byte[ memoryStream.Length ];

            // A short read means the buffer does not hold the full stream, which is treated as an
            // error.
            if( memoryStream.Read( raw, 0, raw.Length ) != raw.Length )
            {
                throw new Exception( );
            }

            return raw;
        }

        /// <summary>
        /// rights is replaced, not merged into: whatever the caller passed is discarded for a fresh
        /// default tree. For any role other than User the data is ignored and the defaults are the
        /// result.
        /// </summary>
        public static void RawToData( byte[] data, int idUser, UserRole userRole, ref UserRightItems rights )
        {
            try
            {
                rights = GetDefaultUserRights( idUser, userRole );

                if( userRole == UserRole.User )
                {
                    // Null or empty data leaves the user with the default rights.
                    if( data == null )
                    {
                        return;
                    }

                    if( data.Length == 0 )
                    {
                        return;
                    }

                    // Each pass consumes one 6-byte record: i starts at the Mode byte, is moved
                    // past it and the 4-byte item type, then indexes the value byte, and the
                    // loop's own i++ steps onto the next record. E.g. for the record at 0, the
                    // type comes from bytes 1 to 4, the value from byte 5, and the next pass
                    // starts at 6.
                    for( int i = 0; i < data.Length; i++ )
                    {
                        UserRightItemType storedMode = ( UserRightItemType )data[i];

                        i += 1;

                        // Data whose length is not a multiple of 6 makes this read or the
                        // value-byte read run past the end and throw.
                        UserRightItemType itemType = ( UserRightItemType )BitConverter.ToInt32( data, i );

                        i += 4;

                        // When no item is found the record is skipped; i has already been
                        // advanced, so the next record is still read from the right offset.
                        UserRightItem userRightItem = rights.Get( itemType );

                        if( userRightItem != null )
                        {
                            UserRightTreeViewItemValueType valueType = (UserRightTreeViewItemValueType)data[i];
                            userRightItem.ValueType = valueType;
                            

                            // Only the checked flag matching the stored value is set; any other
                            // value type just updates ValueType.
                            switch( valueType )
                            {
                                case UserRightTreeViewItemValueType.HideNo:
                                {
                                    userRightItem.HideNoChecked = true;

                                    break;
                                }

                                case UserRightTreeViewItemValueType.View:
                                {
                                    userRightItem.ViewChecked = true;

                                    break;
                                }

                                case UserRightTreeViewItemValueType.FullYes:
                                {
                                    userRightItem.FullYesChecked = true;

                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch( Exception exception )
            {
                // Exceptions from malformed data, such as a truncated record, reach the caller.
                throw exception;
            }
        }

        #endregion

        #region Getters, Setters
        /// <summary>
        /// Each call builds and returns a new tree rather than a shared instance.
        /// </summary>
        public static UserRightItems GetDefaultUserRights( int idUser, UserRole userRole )
        {
            return GetDefaultUserRightsInternal( idUser, userRole );
        }

        private static UserRightItems GetDefaultUserRightsInternal( int idUser, UserRole userRole )
        {
            // Always true, so every default right is created enabled.
            bool enabled = true;

            UserRightItems rights = new UserRightItems( idUser, userRole );
            

            // Roots come from CreateUserRightLevel1, and each child is attached to the root that
            // AddUserRight returned. Argument order is type, managerRight, fullYesChecked,
            // viewChecked, enabled, hideNoChecked: roots start with all three value flags set,
            // children with only viewChecked.
            UserRightItem keyListRight = rights.AddUserRight( CreateUserRightLevel1( UserRights.UserRightItemType.KeyList, true, true, true, enabled, true ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.ExportKeyList, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.PrintKeyList, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.PrintKeyReport, true, false, true, enabled, false ) );
            
           
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.SelfCreatedKeys, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.KeyAuditTrail, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.KeyEvent, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.Validity, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.KeyLost, true, false, true, enabled, false ) );
            rights.AddUserRight( keyListRight, CreateUserRightLevel2( UserRights.UserRightItemType.KeyBroken, true, false, true, enabled, false ) );
                     
            UserRightItem cylinderListRight = rights.AddUserRight( CreateUserRightLevel1( UserRights.UserRightItemType.CylinderList, true, true, true, enabled, true ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.ExportCylinderList, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.PrintCylinderList, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.PrintCylinderReport, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.SelfCreatedCylinders, true, false, true, enabled, false ) );            
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.CylinderAuditTrail, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.CylinderEvent, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.ReprogramCylinder, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.CylinderLost, true, false, true, enabled, false ) );
            rights.AddUserRight( cylinderListRight, CreateUserRightLevel2( UserRights.UserRightItemType.CylinderBroken, true, false, true, enabled, false ) );            
            
            UserRightItem lockChartRight = rights.AddUserRight( CreateUserRightLevel1( UserRights.UserRightItemType.LockChart, true, true, true, enabled, true ) );             
            rights.AddUserRight( lockChartRight, CreateUserRightLevel2( UserRights.UserRightItemType.PrintLockChart, true, false, true, enabled, false ) );          
            
            UserRightItem jobListRight = rights.AddUserRight( CreateUserRightLevel1( UserRights.UserRightItemType.JobList, true, true, true, enabled, true ) );             
            rights.AddUserRight( jobListRight, CreateUserRightLevel2( UserRights.UserRightItemType.SendJobsToCKey, true, false, true, enabled, false ) );            

            UserRightItem personsListRight = rights.AddUserRight( CreateUserRightLevel1( UserRights.UserRightItemType.PersonsList, true, true, true, enabled, true ) );             
            rights.AddUserRight( personsListRight, CreateUserRightLevel2( UserRights.UserRightItemType.ImportPerson, true, false, true, enabled, false ) );            
            rights.AddUserRight( personsListRight, CreateUserRightLevel2( UserRights.UserRightItemType.ExportPerson, true, false, true, enabled, false ) );  
          
            // Unlike the other roots, Settings starts without fullYesChecked.
            UserRightItem settingsRight = rights.AddUserRight( CreateUserRightLevel1( UserRights.UserRightItemType.Settings, true, false, true, enabled, true ) );             
            rights.AddUserRight( settingsRight, CreateUserRightLevel2( UserRights.UserRightItemType.ApproverSetting, true, false, true, enabled, false ) );          
            rights.AddUserRight( settingsRight, CreateUserRightLevel2( UserRights.UserRightItemType.CKeyHandInOutListLostBroken, true, false, true, enabled, false ) );
            rights.AddUserRight( settingsRight, CreateUserRightLevel2( UserRights.UserRightItemType.HandInOutUserKey, true, false, true, enabled, false ) );
            rights.AddUserRight( settingsRight, CreateUserRightLevel2( UserRights.UserRightItemType.Maintenance, true, false, true, enabled, false ) );
     
            return rights;
        }

        /// <summary>
        /// Root rights are UserRightRootItem; the display name and description come from
        /// UserRightConversions for the item type.
        /// </summary>
        private static UserRightItem CreateUserRightLevel1( UserRightItemType userRightItemType, bool managerRight, bool fullYesChecked, bool viewChecked, bool enabled, bool hideNoChecked )
        {
            string name = ElvoTor.Conversions.UserRightConversions.UserRightTypeToName( userRightItemType );
            string description = ElvoTor.Conversions.UserRightConversions.UserRightTypeToDescription( userRightItemType );

            return new UserRightRootItem( userRightItemType, name, description, managerRight, fullYesChecked, viewChecked, enabled, hideNoChecked );
        }
        
        /// <summary>
        /// Child rights are UserRightBooleanItem; ResetUserRights in ViewModelSetUserRights casts
        /// each child to this type.
        /// </summary>
        private static UserRightItem CreateUserRightLevel2( UserRightItemType userRightItemType, bool managerRight, bool fullYesChecked, bool viewChecked, bool enabled, bool hideNoChecked )
        {
            string name = ElvoTor.Conversions.UserRightConversions.UserRightTypeToName( userRightItemType );
            string description = ElvoTor.Conversions.UserRightConversions.UserRightTypeToDescription( userRightItemType );

            return new UserRightBooleanItem( userRightItemType, name, description, true, managerRight, fullYesChecked, viewChecked, enabled, hideNoChecked );
        }
        #endregion
    }
}
