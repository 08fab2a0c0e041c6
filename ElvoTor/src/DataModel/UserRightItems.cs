/*
 * Keeps a user's rights both as a tree and as a flat lookup. Top-level items live in the
 * observable Items collection, and every item, nested or not, is also indexed by its right type in
 * a dictionary. AddUserRight places a new item at the root or under a parent and then registers it
 * in the dictionary, so Get and GetList also see nested items.
 */
using System;

using System.Collections.Generic;


using System.Linq;



using System.Collections.ObjectModel;

using System.Xml.Serialization;

using ElvoTor.Types.UserRights;

using ElvoTor.Types.User;



namespace ElvoTor.DataModel

{
    public class UserRightItems

    {

        int _idUser;

        ObservableCollection<UserRightItem> _items;

        /// <summary>
        /// Flat index of every added item; keyed by ItemType, so each right type can be registered
        /// only once per instance.
        /// </summary>
        Dictionary<UserRightItemType, UserRightItem> _itemsDictionary;

        UserRole _userRole;



        public UserRightItems()

        {

            _items = new ObservableCollection<UserRightItem>();

            _itemsDictionary = new Dictionary<UserRightItemType, UserRightItem>();

        }



        public UserRightItems(int idUser, UserRole userRole)

        {

            _idUser = idUser;

            _userRole = userRole;



            _itemsDictionary = new Dictionary<UserRightItemType, UserRightItem>();

            _items = new ObservableCollection<UserRightItem>();

        }



        public int IDUser { get => _idUser; set => _idUser = value; }

        public UserRole UserRole { get => _userRole; set => _userRole = value; }

        public ObservableCollection<UserRightItem> Items => _items;



        public UserRightItem AddUserRight(UserRightItem newItem)

        {

            return AddUserRight(null, newItem);

        }

        /// <summary>
        /// IDUserRight is taken from the enum's numeric value, so a type with value 7 gets ID 7.
        /// With a parent, the item goes to the parent's own AddUserRight and not into Items. A
        /// repeated ItemType makes Dictionary.Add throw ArgumentException, which is rethrown.
        /// </summary>
        public UserRightItem AddUserRight(UserRightItem parentItem, UserRightItem newItem)

        {

            try

            {

                newItem.IDUserRight = (int) newItem.ItemType;



                if (parentItem != null)

                {

                    UserRightItem ni = parentItem.AddUserRight(newItem);

                }

                else

                {

                    _items.Add(newItem);

                }



                _itemsDictionary.Add(newItem.ItemType, newItem);



                return newItem;

            }

            catch (Exception exc)

            {

                throw exc;

            }

        }

        public List<UserRightItem> GetList()

        {

            // Reads the dictionary rather than Items, so nested rights are included; the order of
            // Dictionary values is not defined.
            return _itemsDictionary.Values.ToList();

        }

        public UserRightItem Get(UserRightItemType itemType)

        {

            UserRightItem ret;

            // Returns null instead of throwing when that right type was never added.
            if(!_itemsDictionary.TryGetValue(itemType, out ret))

            {

                return null;

            }



            return ret;

        }



    }

}
